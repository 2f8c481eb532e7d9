using System.Collections.Generic;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// The random events met while travelling, and the fuel encounters met while drifting without fuel.
    /// </summary>
    public class EncounterEventInventory : BaseInventory<OTEncounter>
    {
        const string RESOURCES_PATH = "Encounters/Events";
        const string FUEL_RESOURCES_PATH = "Encounters/Fuel";

        private List<OTEncounter> _fuelEncounters;

        protected override void Load()
        {
            _masterList = new List<OTEncounter>(Resources.LoadAll<OTEncounter>(RESOURCES_PATH));
            _fuelEncounters = new List<OTEncounter>(Resources.LoadAll<OTEncounter>(FUEL_RESOURCES_PATH));
        }

        /// <summary>
        /// The fuel encounter at index, which then moves on to the next one, wrapping round.
        /// </summary>
        public OTEncounter GetFuelEncounter(ref int index)
        {
            if (_fuelEncounters.Count == 0)
            {
                return null;
            }
            index %= _fuelEncounters.Count;
            OTEncounter encounter = _fuelEncounters[index];
            index = (index + 1) % _fuelEncounters.Count;
            return encounter;
        }
    }
}
