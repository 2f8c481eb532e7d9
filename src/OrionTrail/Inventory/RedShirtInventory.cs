using LanleVan.OrionTrail.Inventory.RedShirtSet;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// The names that redshirts are drawn from.
    /// </summary>
    public class RedShirtInventory : ScriptableObject
    {
        public string[] names = new string[0];

        public RedShirt GetRedShirt()
        {
            return new RedShirt { name = names[Random.Range(0, names.Length)], index = -1 };
        }
    }
}
