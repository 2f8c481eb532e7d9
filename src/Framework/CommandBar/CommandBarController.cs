using LanleVan.Extensions;
using LanleVan.Framework.Input;
using LanleVan.Framework.Input.GUIControls;
using LanleVan.Framework.DebugConsole;
using UnityEngine;

namespace LanleVan.Framework.CommandBar
{
    public delegate bool CommandBarInfoVisibilityCallback();
}
