using System.Collections.Generic;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// A list of items loaded once from the game's data. Callers get copies of the list, never the list itself.
    /// </summary>
    public abstract class BaseInventory<T> where T : InventoryItem
    {
        protected List<T> _masterList = new List<T>();

        protected BaseInventory()
        {
            Load();
        }

        protected abstract void Load();

        public List<T> GetNewMasterList(bool randomize)
        {
            List<T> list = new List<T>(_masterList);
            return randomize ? InventoryManager.RandomizeList(ref list) : list;
        }

        public T GetItem(int index)
        {
            return _masterList[index];
        }
    }
}
