/*
 * Loads every Officer asset under the Captains resources folder into the master list, resetting
 * each one and flagging it as a captain.
 */
using System.Collections.Generic;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    public class CaptainInventory : BaseInventory<Officer>
    {
        const string RESOURCES_PATH = "Captains";

        protected override void Load()
        {
            _masterList = new List<Officer>(Resources.LoadAll<Officer>(RESOURCES_PATH));
            for (int i = 0; i < _masterList.Count; i++)
            {
                _masterList[i].Reset();
                _masterList[i].isCaptainCurrently = true;
            }
        }

        /// <summary>
        /// Returns the raw assets, without the reset or captain flag that Load applies.
        /// </summary>
        public static Officer[] EditorGetAllCaptains()
        {
            return Resources.LoadAll<Officer>(RESOURCES_PATH);
        }
    }
}
