/*
 * Serializable record pairing a role string with two stat types.
 */
using System;

namespace LanleVan.OrionTrail.Game
{
    [Serializable]
    public struct GameOverScreenTitleRole
    {
        public string role;
        public Inventory.StatType choiceA;
        public Inventory.StatType choiceB;
    }
}
