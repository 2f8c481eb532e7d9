namespace LanleVan.Vignette.Utility
{
    /// <summary>
    /// What a paste into the graph editor produced.
    /// </summary>
    public class VignettePasteResult
    {
    }
}
