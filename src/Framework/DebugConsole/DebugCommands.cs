/*
 * Generic callback signature that takes any number of arguments of one type T through params.
 */
using LanleVan.Extensions;
using LanleVan.Framework.Managers;
using LanleVan.Framework.GameDebug;
using LanleVan.Framework.Log;
using UnityEngine;

namespace LanleVan.Framework.DebugConsole
{
    public delegate void VariableParamHandler<T>(params T[] args);
}
