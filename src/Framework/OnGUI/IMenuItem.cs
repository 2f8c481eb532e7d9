/*
 * Contract for anything shown in a menu through its display text.
 */
using UnityEngine;

namespace LanleVan.Framework.OnGUI
{
    public interface IMenuItem
    {
        string DisplayText { get; }
    }
}
