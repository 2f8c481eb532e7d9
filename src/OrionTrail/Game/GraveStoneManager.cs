/*
 * Hands out gravestone messages from two pools: messages from a GraveStoneSet asset loaded from
 * Resources, and gravestones returned by SaveLoadManager. Initialize loads the asset and fills
 * both pools, shuffled, before any GetGraveStone call. Each draw removes a random message from one
 * pool and switches pools for the next draw, refilling both once they are empty.
 */
using LanleVan.Framework.Managers;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.Inventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanleVan.OrionTrail.Game
{
    public class GraveStoneManager : BaseSingletonManager<GraveStoneManager>
    {
        public const string GRAVE_STONE_SO_PATH = "GraveStones";

        private List<GraveStoneMessage> graveStones;
        private List<GraveStoneMessage> loadedGraveStones;

        private GraveStoneSet set;

        /// <summary>
        /// Selects the pool for the next draw and is flipped after every successful draw.
        /// </summary>
        private bool useLoadedGravestone = false;
        
        public override void Initialize()
        {
            base.Initialize();

            graveStones = new List<GraveStoneMessage>();

            set = Resources.Load<GraveStoneSet>(GRAVE_STONE_SO_PATH);
            ResetGraveMessages();
            
            IsReady = true;
        }

        private void ResetGraveMessages()
        {
            graveStones = new List<GraveStoneMessage>(set.graveStoneMessages);
            loadedGraveStones = new List<GraveStoneMessage>(SaveLoadManager.GetGravestones());

            graveStones = InventoryManager.RandomizeList(ref graveStones);
            loadedGraveStones = InventoryManager.RandomizeList(ref loadedGraveStones);
        }

        public GraveStoneMessage GetGraveStone()
        {
            // Both pools are drained, so they are rebuilt and reshuffled before drawing again.
            if(loadedGraveStones.Count == 0 && graveStones.Count == 0)
            {
                ResetGraveMessages();
                return GetGraveStone();
            }

            // The current pool is empty while the other still holds messages, so the draw switches
            // to it.
            if (useLoadedGravestone && loadedGraveStones.Count <= 0)
            {
                useLoadedGravestone = false;
                return GetGraveStone();
            }

            if (!useLoadedGravestone && graveStones.Count <= 0)
            {
                useLoadedGravestone = true;
                return GetGraveStone();
            }

            List<GraveStoneMessage> listToUse = useLoadedGravestone ? loadedGraveStones : graveStones;

            // The integer overload excludes the maximum, so index runs from 0 to Count-1.
            int index = Random.Range(0, listToUse.Count);

            GraveStoneMessage msg = listToUse[index];

            listToUse.RemoveAt(index);

            useLoadedGravestone = !useLoadedGravestone;

            return msg;
        }
    }
}
