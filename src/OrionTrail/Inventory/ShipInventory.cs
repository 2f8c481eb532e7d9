using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    public class ShipInventory : BaseInventory<StatItem>
    {
        const string RESOURCES_PATH = "Ships";

        protected override void Load()
        {
            _masterList = new List<StatItem>(Resources.LoadAll<StatItem>(RESOURCES_PATH));
            for (int i = 0; i < _masterList.Count; i++)
            {
                _masterList[i].Reset();
            }
        }
    }
}
