/*
 * Stores Quaternion values for tagged prefab fields.
 */
using UnityEngine;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(UnityEngine.Quaternion))]
    public class PrefabLocatorPropertyQuaternion : PrefabLocatorPropertyGeneric<UnityEngine.Quaternion>
    {}
}
