using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// Puts the ship the game has at the player's disposal.
    /// </summary>
    public class ShipPickerUI : Menu
    {
        public override void Show()
        {
            base.Show();
            PlayerManager.Instance.SetCurrentShip(InventoryManager.Instance.Ships.GetItem(0));
            Hide();
        }
    }
}
