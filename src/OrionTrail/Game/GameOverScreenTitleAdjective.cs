/*
 * Serializable record pairing an adjective string with two encounter outcome types, outcomeA and
 * outcomeB.
 */
using System;

namespace LanleVan.OrionTrail.Game
{
    [Serializable]
    public struct GameOverScreenTitleAdjective
    {
        public string adjective;
        public Inventory.Data.OTEncounterOutcomeType outcomeA;
        public Inventory.Data.OTEncounterOutcomeType outcomeB;
    }
}
