using System.Collections.Generic;
using LanleVan.Framework.Managers;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// Loads the game's inventories: captains, officers, ships, planet encounters, travel events and redshirt names.
    /// </summary>
    public class InventoryManager : BaseSingletonManager<InventoryManager>
    {
        public const string RED_SHIRTS_PATH = "RedShirts";

        public CaptainInventory Captains { get; private set; }
        public OfficerInventory Officers { get; private set; }
        public ShipInventory Ships { get; private set; }
        public PlanetEncounterInventory PlanetEncounters { get; private set; }
        public EncounterEventInventory EncounterEvents { get; private set; }
        public RedShirtInventory RedShirt { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            Captains = new CaptainInventory();
            Officers = new OfficerInventory();
            Ships = new ShipInventory();
            PlanetEncounters = new PlanetEncounterInventory();
            EncounterEvents = new EncounterEventInventory();
            RedShirt = Resources.Load<RedShirtInventory>(RED_SHIRTS_PATH);
            IsReady = true;
        }

        /// <summary>
        /// Shuffles the list in place and returns it.
        /// </summary>
        public static List<T> RandomizeList<T>(ref List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
            return list;
        }
    }
}
