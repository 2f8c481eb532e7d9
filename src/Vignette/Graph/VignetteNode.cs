using UnityEngine;

namespace LanleVan.Vignette.Graph
{
    /// <summary>
    /// A node of a vignette graph: an asset whose outputs lead to its children.
    /// </summary>
    public abstract class VignetteNode : ScriptableObject
    {
        public VignetteNode[] Children = new VignetteNode[0];

        /// <summary>
        /// How many outputs the node has; by default a fixed set.
        /// </summary>
        public virtual OutputRule OutputRule
        {
            get { return OutputRule.Fixed(); }
        }

        /// <summary>
        /// The node's id in its graph: its asset name.
        /// </summary>
        public string NodeID
        {
            get { return name; }
        }
    }
}
