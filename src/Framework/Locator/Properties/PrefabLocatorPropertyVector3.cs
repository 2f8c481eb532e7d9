/*
 * Stores Vector3 values for tagged prefab fields.
 */
using UnityEngine;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(UnityEngine.Vector3))]
    public class PrefabLocatorPropertyVector3 : PrefabLocatorPropertyGeneric<UnityEngine.Vector3>
    {}
}
