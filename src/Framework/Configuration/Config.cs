using UnityEngine;

namespace LanleVan.Framework.Configuration
{
    /// <summary>
    /// Serves each settings asset from Resources "Config/{type name}".
    /// </summary>
    public static class Config
    {
        public const string ResourcesFolder = "Config/";

        public static T Get<T>() where T : ConfigSettings
        {
            T settings = Resources.Load<T>(ResourcesFolder + typeof(T).Name);
            if (settings == null)
            {
                Debug.LogError("No settings asset at Resources/" + ResourcesFolder + typeof(T).Name);
            }
            return settings;
        }
    }
}
