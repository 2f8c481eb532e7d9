using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    public class OfficerInventory : BaseInventory<Officer>
    {
        const string RESOURCES_PATH = "Officers";

        protected override void Load()
        {
            _masterList = new List<Officer>(Resources.LoadAll<Officer>(RESOURCES_PATH));
            for (int i = 0; i < _masterList.Count; i++)
            {
                _masterList[i].Reset();
            }
        }
    }
}
