using System;

namespace LanleVan.Vignette.Graph
{
    /// <summary>
    /// Where a node type is listed in the graph editor's menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeMenuAttribute : Attribute
    {
        public NodeMenuAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
