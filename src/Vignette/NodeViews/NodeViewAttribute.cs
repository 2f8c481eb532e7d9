using System;

namespace LanleVan.Vignette.NodeViews
{
    /// <summary>
    /// Marks the view the graph editor draws a node type with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeViewAttribute : Attribute
    {
        public NodeViewAttribute(Type nodeType)
        {
            NodeType = nodeType;
        }

        public Type NodeType { get; private set; }
    }
}
