using System;

namespace LanleVan.OrionTrail.Inventory.Data
{
    /// <summary>
    /// What a gravestone says: whose it is, and the words on it.
    /// </summary>
    [Serializable]
    public struct GraveStoneMessage
    {
        public string name;
        public string message;
    }
}
