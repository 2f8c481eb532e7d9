/*
 * Stores Vector2 values for tagged prefab fields.
 */
using UnityEngine;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(UnityEngine.Vector2))]
    public class PrefabLocatorPropertyVector2 : PrefabLocatorPropertyGeneric<UnityEngine.Vector2>
    {}
}
