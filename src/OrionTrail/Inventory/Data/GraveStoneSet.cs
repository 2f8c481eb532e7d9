using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory.Data
{
    /// <summary>
    /// The gravestones the star map shows before any of the player's own.
    /// </summary>
    public class GraveStoneSet : ScriptableObject
    {
        public List<GraveStoneMessage> graveStoneMessages = new List<GraveStoneMessage>();
    }
}
