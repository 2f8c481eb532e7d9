using UnityEngine;

namespace LanleVan.Framework.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Makes child a child of parent, keeping its local position, rotation and scale.
        /// </summary>
        public static void ReparentTo(this GameObject child, GameObject parent)
        {
            child.transform.SetParent(parent == null ? null : parent.transform, false);
        }

        /// <summary>
        /// The object's path in the hierarchy, "Root/Child/Object".
        /// </summary>
        public static string GetNodePath(this GameObject go)
        {
            if (go == null)
            {
                return "null";
            }
            string path = go.name;
            for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }
    }
}
