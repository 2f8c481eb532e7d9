/*
 * Stores string values for tagged prefab fields.
 */
using System;

namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(string))]
    public class PrefabLocatorPropertyString : PrefabLocatorPropertyGeneric<String>
    { }
}
