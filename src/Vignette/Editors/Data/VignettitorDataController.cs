namespace LanleVan.Vignette.Editors.Data
{
    /// <summary>
    /// The graph editor's view of the graph being edited.
    /// </summary>
    public class VignettitorDataController
    {
    }
}
