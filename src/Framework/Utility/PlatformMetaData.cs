using UnityEngine;

namespace LanleVan.Framework.Utility
{
    /// <summary>
    /// What a bug report says about the machine: its operating system, and the platform's name as one word.
    /// </summary>
    public class PlatformMetaData
    {
        public string OperatingSystem
        {
            get { return SystemInfo.operatingSystem; }
        }

        public string Name
        {
            get { return Application.platform.ToString(); }
        }
    }
}
