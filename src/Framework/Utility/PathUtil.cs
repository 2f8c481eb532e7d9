using System.Linq;

namespace LanleVan.Framework.Utility
{
    public static class PathUtil
    {
        /// <summary>
        /// Joins asset (Resources) paths with '/', whatever the platform's separator.
        /// </summary>
        public static string CombineAssetPaths(params string[] parts)
        {
            return string.Join("/", parts.Where(p => !string.IsNullOrEmpty(p)).Select(p => p.Replace('\\', '/').Trim('/')).ToArray());
        }
    }
}
