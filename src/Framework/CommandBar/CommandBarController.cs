/*
 * Callback signature that returns whether command bar info should be visible.
 */
using LanleVan.Extensions;
using LanleVan.Framework.DebugConsole;
using UnityEngine;

namespace LanleVan.Framework.CommandBar
{
    public delegate bool CommandBarInfoVisibilityCallback();
}
