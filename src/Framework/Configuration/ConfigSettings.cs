using UnityEngine;

namespace LanleVan.Framework.Configuration
{
    /// <summary>
    /// A settings asset that Config serves, one asset per type in Resources/Config.
    /// </summary>
    public abstract class ConfigSettings : ScriptableObject
    {
    }
}
