/*
 * Stores float values for tagged prefab fields.
 */
namespace LanleVan.Framework.Locator.Properties
{
    [PrefabLocatorPropertyDataType(typeof(float))]
    public class PrefabLocatorPropertyFloat : PrefabLocatorPropertyGeneric<float>
    { }
}
