using LanleVan.OrionTrail.Inventory;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// A card showing an officer: name, description and bust.
    /// </summary>
    public class OfficerCard : BaseCard<Officer>
    {
    }
}
