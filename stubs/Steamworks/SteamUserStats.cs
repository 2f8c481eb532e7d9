// Stand-in for the Steam stats API (Steamworks.SteamUserStats): stats and achievements kept in a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        class Store
        {
            public Dictionary<string, int> Stats { get; set; } = new Dictionary<string, int>();
            public List<string> Achievements { get; set; } = new List<string>();
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "steam_stats.json"); } }

        static Store Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
        }

        static Store _pending;

        static Store Pending { get { return _pending ?? (_pending = Read()); } }

        public static bool GetStat(string name, out int data)
        {
            return Pending.Stats.TryGetValue(name, out data);
        }

        public static bool SetStat(string name, int data)
        {
            Pending.Stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = Pending.Achievements.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (!Pending.Achievements.Contains(name)) Pending.Achievements.Add(name);
            return true;
        }

        // Writes what was set since the last store to the file.
        public static bool StoreStats()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Pending, new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }

        // Forgets what is held in memory, so that the file is read again.
        public static void Reload()
        {
            _pending = null;
        }
    }
}
