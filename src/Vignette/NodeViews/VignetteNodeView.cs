using LanleVan.Vignette.Graph;
using UnityEngine;

namespace LanleVan.Vignette.NodeViews
{
    /// <summary>
    /// How the graph editor draws a node: a box in the node's colour with its id.
    /// </summary>
    public class VignetteNodeView
    {
        public VignetteNode Node { get; set; }

        protected virtual Color DefaultColor
        {
            get { return Color.gray; }
        }

        public virtual void Draw(Rect rect)
        {
            Color previous = GUI.color;
            GUI.color = DefaultColor;
            GUI.Box(rect, Node != null ? Node.NodeID : string.Empty);
            GUI.color = previous;
        }
    }
}
