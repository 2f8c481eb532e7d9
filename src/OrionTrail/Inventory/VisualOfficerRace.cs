/*
 * Appearance choices for officers, implicitly numbered from Male at zero.
 */
namespace LanleVan.OrionTrail.Inventory
{
    public enum VisualOfficerRace
    {
        Male,
        Female,
        Urzan,
        Brick,
        CaptainForever
    }
}
