/*
 * Lists the game's levels from a ScriptableObject asset loaded lazily from Resources under
 * LEVEL_LISTING_PATH. On first access, Initialize builds a name-to-level table and a name array
 * from the enabled entries. GetFilteredNames narrows the names with a category's wildcard patterns
 * and caches the result on that category. ValidPath rejects any path that matches an ignore
 * pattern.
 */
#region Using Statements

using System.Collections.Generic;
using LanleVan.Framework.IO;
using LanleVan.Framework.Utility;
using System;
using System.IO;
using UnityEngine;

#endregion

namespace LanleVan.Framework.Level
{
    [Serializable]
    public class Level
    {
        public string Path;
        public string LevelID;
        public bool Enabled;

        public Level(string path)
        {
            Enabled = true;
            Path    = path;
            // The ID is the file name without its extension; for example, "Levels/Forest.unity"
            // gives "Forest".
            LevelID = System.IO.Path.GetFileNameWithoutExtension(Path);
        }

        public override string ToString()
        {
            return string.Format("'{0}' from path '{1}'", LevelID, Path);
        }
    }

    public class LevelListing : ScriptableObject
    {
        [Serializable]
        public class CategoryFilter
        {
            public string Name;
            public string[] Patterns;
            /// <summary>
            /// This cache is filled by GetFilteredNames. It is not serialized into the asset, and
            /// the copy constructor does not copy it, so a copy builds its own.
            /// </summary>
            [NonSerialized]
            internal string[] FilteredNames;

            public CategoryFilter(CategoryFilter other)
            {
                Name = other.Name;
                // Patterns is copied into a new array, so edits to the copy leave the source
                // filter unchanged.
                Patterns = new string[other.Patterns.Length];
                for (int i = 0; i < Patterns.Length; i++)
                {
                    Patterns[i] = other.Patterns[i];
                }
            }
        }

        public const string LEVEL_LISTING_PATH = "Levels";

        static LevelListing instance;

        public Level[] Levels;
        public string[] PathIgnorePatterns = new string[0];
        public CategoryFilter[] CategoryFilters = new CategoryFilter[0];

        public string[] LevelNames { get; private set; }
        public Dictionary<string, Level> LevelTable { get; private set; }

        public static LevelListing Instance
        {
            get
            {
                // The first access loads and initializes the asset; later accesses reuse the
                // static instance.
                if (instance == null)
                {
                    instance = Resources.Load(LEVEL_LISTING_PATH, typeof(LevelListing)) as LevelListing;
                    instance.Initialize();
                }
                
                return instance;
            }
        }

        /// <summary>
        /// Only enabled levels are kept, keyed by file name without extension. When two share a
        /// name, the earlier entry wins and later ones are left out of both LevelTable and
        /// LevelNames.
        /// </summary>
        void Initialize()
        {
            LevelTable = new Dictionary<string, Level>();
            var names = new List<string>();
            for (int i = 0; i < Levels.Length; i++)
            {
                if (Levels[i].Enabled)
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(Levels[i].Path);
                    if (!LevelTable.ContainsKey(name))
                    {
                        names.Add(name);
                        LevelTable.Add(name, Levels[i]);
                    }
                }
            }

            LevelNames = names.ToArray();
        }

        public string[] GetFilteredNames(int filterIndex)
        {
            // An index of -1 or any index past the last filter returns the full LevelNames array.
            if (filterIndex == -1 || filterIndex >= CategoryFilters.Length)
            {
                return LevelNames;
            }

            CategoryFilter filter = CategoryFilters[filterIndex];
            if (filter.FilteredNames == null)
            {
                var filteredLevelNames = new List<string>();
                for (int i = 0; i < Levels.Length; i++)
                {
                    var levelPath = Levels[i].Path;
                    bool include = false;
                    for (int j = 0; j < filter.Patterns.Length; j++)
                    {
                        string pattern = filter.Patterns[j];
                        // A level is kept if it is enabled and any of the filter's patterns
                        // matches its path. Names here are LevelIDs, and duplicates are not
                        // removed.
                        if (pattern.MatchWildcardString(levelPath))
                        {
                            include = true;
                            break;
                        }
                    }

                    if (include && Levels[i].Enabled)
                    {
                        filteredLevelNames.Add(Levels[i].LevelID);
                    }
                }

                // The array is built on first use and returned unchanged afterwards, so later
                // edits to Levels or Patterns are not reflected.
                filter.FilteredNames = filteredLevelNames.ToArray();
            }

            return filter.FilteredNames;
        }

        public bool ValidPath(string path)
        {
            // With no ignore patterns, every path is valid.
            for (int i = 0; i < PathIgnorePatterns.Length; i++)
            {
                if (PathIgnorePatterns[i].MatchWildcardString(path)) return false; // Matches an ignore pattern.
            }

            return true;
        }

        public bool LevelExists(string levelName)
        {
            return LevelTable.ContainsKey(levelName);
        }

        public Level GetLevel(string levelName)
        {
            // Returns null for an unknown name instead of throwing.
            if (LevelExists(levelName))
            {
                return LevelTable[levelName];
            }

            return null;
        }
    }
}
