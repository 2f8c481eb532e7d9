using System;

namespace LanleVan.Framework.Locator.Propertiess
{
    [PrefabLocatorPropertyDataType(typeof(Int32))]
    public class PrefabLocatorPropertyInt32 : PrefabLocatorPropertyGeneric<Int32>
    { }
}
