/*
 * Keeps a single, scene-persistent registry of named debug info groups, each holding ordered
 * name/value pairs that it can render into one block of text. Callers fetch groups through the
 * lazily created Instance and GetGroup, fill NamesToValues, then call Refresh to rebuild the
 * group's GUIContent text. The component also sets up a translucent box style in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Specialized;

using LanleVan.Framework.Extensions;

namespace LanleVan.Framework.Utility
{
    public class DebugInfo : MonoBehaviour
    {
        static private DebugInfo _instance;

        public float updateInterval = 0.2f;

        /// <summary>
        /// Sorted by name, so iterating the groups yields them in key order rather than creation
        /// order.
        /// </summary>
        public readonly SortedDictionary<string, DebugInfoGroup> namesToGroups = new SortedDictionary<string, DebugInfoGroup>();

        private GUIStyle _style = new GUIStyle();
        private List<DebugInfoGroup> enabledGroups = new List<DebugInfoGroup>();

        #region Accessors
        static public DebugInfo Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed component as null, so a destroyed
                // instance is recreated here on the next access.
                if (_instance == null)
                {
                    _instance = new GameObject("_debugInfo").AddComponent<DebugInfo>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }
        #endregion

        #region Public methods
        public DebugInfoGroup GetGroup(string name)
        {
            return GetGroup(name, false);
        }
        /// <summary>
        /// Creates the group on the first request only. initiallyEnabled matters just then, and
        /// later calls return the existing group with its enabled flag untouched.
        /// </summary>
        public DebugInfoGroup GetGroup(string name, bool initiallyEnabled)
        {
            if (!namesToGroups.ContainsKey(name))
            {
                namesToGroups.Add(name, new DebugInfoGroup(name, initiallyEnabled));
            }

            return namesToGroups[name];
        }
        #endregion

        #region Unity methods
        void Awake()
        {
            _style.padding = new RectOffset(4, 4, 4, 4);
            _style.normal.textColor = Color.white;
            _style.normal.background = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            _style.normal.background.Fill(new Color(0.3f, 0.3f, 0.3f, 0.5f));
        }
        #endregion
    }

    public class DebugInfoGroup
    {
        public bool enabled;

        public string GroupName { get; private set; }
        /// <summary>
        /// OrderedDictionary keeps insertion order, so Refresh lists entries in the order they were
        /// first added, and setting an existing key keeps its place.
        /// </summary>
        public OrderedDictionary NamesToValues { get; private set; }
        public GUIContent GUIContent { get; private set; }

        public DebugInfoGroup(string name, bool initallyEnabled)
        {
            enabled = initallyEnabled;

            GroupName = name;
            NamesToValues = new OrderedDictionary();
            GUIContent = new GUIContent();
        }

        /// <summary>
        /// Example: a group "Player" with hp=10 then speed=3 yields "&lt;Player&gt;\nhp: 10\nspeed:
        /// 3". Call it after values change, since GUIContent.text is not updated any other way.
        /// </summary>
        public void Refresh()
        {
            List<string> gText = new List<string>();
            gText.Add(string.Format("<{0}>", GroupName));

            foreach (object key in NamesToValues.Keys)
            {
                gText.Add(string.Format("{0}: {1}", key, NamesToValues[key]));
            }

            GUIContent.text = string.Join("\n", gText.ToArray());
        }
    }
}
