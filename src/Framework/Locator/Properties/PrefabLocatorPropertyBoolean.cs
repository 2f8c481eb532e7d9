/*
 * Stores bool values for tagged prefab fields.
 */
using UnityEngine;

namespace LanleVan.Framework.Locator.Properties {
    [PrefabLocatorPropertyDataType(typeof(bool))]
    public class PrefabLocatorPropertyBoolean : PrefabLocatorPropertyGeneric<bool>
    {}
}
