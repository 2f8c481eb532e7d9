/*
 * Encounter results numbered from None 0 through CriticalSuccess 4, plus
 * AwayMissionRedShirtSuccess at 5.
 */
namespace LanleVan.OrionTrail.Inventory.Data
{
    public enum OTEncounterOutcomeType
    {
        None = 0,
        CriticalFailure = 1,
        Failure = 2,
        Success = 3,
        CriticalSuccess = 4,
        AwayMissionRedShirtSuccess = 5
    }
}
