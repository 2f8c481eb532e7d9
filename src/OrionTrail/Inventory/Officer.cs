using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// A captain or officer: stats, the equipment they bring, and how they look on the bridge.
    /// </summary>
    public class Officer : StatItem
    {
        [NonSerialized]
        public bool isCaptainCurrently;

        [NonSerialized]
        public int bridgeOfficerIndex = -1;

        public VisualOfficerRace visualOfficerRace;
        public Texture officerPalette;
        public RuntimeAnimatorController animatorOverrideController;
        public List<string> officerAccessories = new List<string>();
        public List<Equipment> equipment = new List<Equipment>();
    }
}
