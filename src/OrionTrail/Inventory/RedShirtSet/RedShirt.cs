namespace LanleVan.OrionTrail.Inventory.RedShirtSet
{
    /// <summary>
    /// A crew member taken on an away mission: a name, and the place in the away team.
    /// </summary>
    public struct RedShirt
    {
        public string name;
        public int index;
    }
}
