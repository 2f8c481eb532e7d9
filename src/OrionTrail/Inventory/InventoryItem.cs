using System.Collections.Generic;
using LanleVan.Vignette.Graph;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// Anything the game draws from its inventories or graphs: a named, described node with an image and the
    /// sound its card plays when pressed.
    /// </summary>
    public class InventoryItem : VignetteNode
    {
        public enum InventoryRandomization
        {
            None,
            Force,
            Hide
        }

        [SerializeField]
        private string displayName;
        [SerializeField]
        [Multiline]
        private string description;
        [SerializeField]
        private Sprite image;

        public AudioClip pressedSfx;

        [Tooltip("Force: always among a random draw. Hide: never drawn.")]
        public InventoryRandomization randomization;

        public string Name
        {
            get { return string.IsNullOrEmpty(displayName) ? name : displayName; }
        }

        public string Description
        {
            get { return description; }
        }

        public Sprite Image
        {
            get { return image; }
        }

        /// <summary>
        /// The name the player gave this item during a run.
        /// </summary>
        public string CustomName { get; set; }

        public bool HasChildren()
        {
            return Children != null && Children.Length > 0;
        }

        /// <summary>
        /// Every node of type T below this one, depth first, each once.
        /// </summary>
        public List<T> GetAllChildrenOfTypeRecursively<T>() where T : VignetteNode
        {
            List<T> found = new List<T>();
            Collect(this, found, new HashSet<VignetteNode>());
            return found;
        }

        private static void Collect<T>(VignetteNode node, List<T> found, HashSet<VignetteNode> visited) where T : VignetteNode
        {
            if (node.Children == null)
            {
                return;
            }
            foreach (VignetteNode child in node.Children)
            {
                if (child == null || !visited.Add(child))
                {
                    continue;
                }
                if (child is T)
                {
                    found.Add((T)child);
                }
                Collect(child, found, visited);
            }
        }
    }
}
