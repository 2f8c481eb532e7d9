/*
 * Stores Int32 values for tagged prefab fields.
 */
using System;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(Int32))]
    public class PrefabLocatorPropertyInt32 : PrefabLocatorPropertyGeneric<Int32>
    { }
}
