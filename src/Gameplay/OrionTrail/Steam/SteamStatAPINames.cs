/*
 * Holds the string keys under which the game's Steam stats are named, and builds a dictionary with
 * each of those keys starting at zero. Code that counts a stat can look up its entry with one of
 * the constants, so the key used in the dictionary and the key sent to Steam stay the same text.
 */
namespace LanleVan.Gameplay.OrionTrail.Steam
{
    using System.Collections.Generic;

    public static class SteamStatAPINames
    {
        #region Achievements & Leaderboards
        // Keep track of deadshirts
        public const string DEADSHIRTS = "deadshirts";
        public const string GRAVESTONES = "gravestones";
        // The total amount of each stat the player has has selected during their playthrough.
        public const string ATK_CHOSEN = "total_atk";
        public const string TAC_CHOSEN = "total_tac";
        public const string DIP_CHOSEN = "total_dip";
        public const string SCI_CHOSEN = "total_sci";
        public const string BRA_CHOSEN = "total_bra";
        // How many times the player gains each resource.
        public const string GAINED_FOOD = "gained_food";
        public const string GAINED_CREW = "gained_crew";
        public const string GAINED_FUEL = "gained_fuel";
        public const string GAINED_HULL = "gained_hull";
        public const string MAX_STAT_SINGLE = "max_stat_single";
        public const string MAX_STAT_TEAM = "max_stat_team";
        // Keep track of how many times a player experiences an event.
        public const string EVENTS_EXPERIENCED = "total_eve";
        public const string DESTINATION_VISITED = "total_des";
        public const string AWAY_MISSIONS_VISITED = "total_away";
        public const string VICTORIES = "total_victories";
        #endregion

        /// <summary>
        /// Returns a fresh dictionary on each call, so counts kept in one are never shared with
        /// another. All seventeen constants are added once each. Dictionary.Add throws
        /// ArgumentException on a key it already holds, so two constants given the same string
        /// would make this method throw.
        /// </summary>
        public static Dictionary<string, int> CreateSteamStatDict()
        {
            // Order does not matter
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            dictionary.Add(DEADSHIRTS, 0);
            dictionary.Add(GRAVESTONES, 0);
            dictionary.Add(ATK_CHOSEN, 0);
            dictionary.Add(TAC_CHOSEN, 0);
            dictionary.Add(DIP_CHOSEN, 0);
            dictionary.Add(SCI_CHOSEN, 0);
            dictionary.Add(BRA_CHOSEN, 0);
            dictionary.Add(GAINED_CREW, 0);
            dictionary.Add(GAINED_FOOD, 0);
            dictionary.Add(GAINED_FUEL, 0);
            dictionary.Add(GAINED_HULL, 0);
            dictionary.Add(MAX_STAT_SINGLE, 0);
            dictionary.Add(MAX_STAT_TEAM, 0);
            dictionary.Add(EVENTS_EXPERIENCED, 0);
            dictionary.Add(DESTINATION_VISITED, 0);
            dictionary.Add(AWAY_MISSIONS_VISITED, 0);
            dictionary.Add(VICTORIES, 0);
            return dictionary;
        }
    }
}
