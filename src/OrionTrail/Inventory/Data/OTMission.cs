namespace LanleVan.OrionTrail.Inventory.Data
{
    /// <summary>
    /// A mission: the first destination of its star map, the rank that unlocks it, its music and its budget.
    /// </summary>
    public class OTMission : OTMissionDestination
    {
        public int Rank;
        public string[] musicCollection = new string[0];
        public int startingCredits;
        public float mapScale = 1f;
    }
}
