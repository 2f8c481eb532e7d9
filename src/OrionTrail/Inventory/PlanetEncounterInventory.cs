using System.Collections.Generic;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// The encounters the star map draws for planets that have none of their own.
    /// </summary>
    public class PlanetEncounterInventory : BaseInventory<OTEncounter>
    {
        const string RESOURCES_PATH = "Encounters/Planets";

        protected override void Load()
        {
            _masterList = new List<OTEncounter>(Resources.LoadAll<OTEncounter>(RESOURCES_PATH));
        }
    }
}
