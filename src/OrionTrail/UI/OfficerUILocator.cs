namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// A locator for an officer's body, its prefabs in VisualOfficerRace order.
    /// </summary>
    public class OfficerUILocator : UILocator
    {
    }
}
