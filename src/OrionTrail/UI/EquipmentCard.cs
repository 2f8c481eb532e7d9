namespace LanleVan.OrionTrail.UI {
    using System;
    using LanleVan.OrionTrail.Inventory;
    using UnityEngine;
    using UnityEngine.UI;
    public class EquipmentCard : BaseCard<Equipment> {
        /// <summary>
        ///   <para>Reference to the rule text component of the equipment.</para>
        /// </summary>
        public Text ruleText;
        /// <summary>
        ///   <para>Sets the data for the equipment card using a callback.  Callback is unused.</para>
        /// </summary>
        /// <param name="data">The data for the card.</param>
        /// <param name="Callback">Callback called when the card is pressed.  Never used.</param>
        public override void SetData(Equipment data, Action<Equipment> Callback) {
            base.SetData(data, Callback);
            this.ruleText.text = data.ruleDescription;
        }
    }
}
