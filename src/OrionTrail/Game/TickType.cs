namespace LanleVan.OrionTrail.Game
{
    /// <summary>
    /// The state a travel route's tick marker shows (the Animator's "tickState").
    /// </summary>
    public enum TickType
    {
        Unflown = 0,
        Flown = 1,
        Deactivated = 2
    }
}
