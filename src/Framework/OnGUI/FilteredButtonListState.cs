/*
 * Per-list state that holds a filter string and a 2D scroll position.
 */
using LanleVan.Framework.DebugConsole;
using UnityEngine;

namespace LanleVan.Framework.OnGUI
{
    public struct FilteredButtonListState
    {
        public string filterText;
        public UnityEngine.Vector2 scroll;
    }
}
