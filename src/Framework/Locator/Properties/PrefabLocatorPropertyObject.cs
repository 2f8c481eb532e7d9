/*
 * Stores Unity object references for tagged prefab fields.
 */
using System;
using UnityEngine;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(UnityEngine.Object))]
    public class PrefabLocatorPropertyObject : PrefabLocatorPropertyGeneric<UnityEngine.Object>
    {
    }
}
