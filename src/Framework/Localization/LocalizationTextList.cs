using UnityEngine;

namespace LanleVan.Framework.Localization {
    /// <summary>A sorted collection of <see cref="LocalizedText"/> instances.</summary>
    public class LocalizationTextList : ScriptableObject {

        /// <summary>The items in this list. The list is to be treated as read only.</summary>
        public LocalizedText[] Items;
    }    
}
