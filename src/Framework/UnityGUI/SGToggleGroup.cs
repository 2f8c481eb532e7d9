using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanleVan.Framework.UnityGUI
{
    /// <summary>
    /// A toggle group that reports which of its SGToggles is selected, and selects one (or none) on request.
    /// </summary>
    public class SGToggleGroup : ToggleGroup
    {
        [Serializable]
        public class SelectionChangedEvent : UnityEvent<SGToggle>
        {
        }

        public SelectionChangedEvent onSelectionChanged = new SelectionChangedEvent();

        public SGToggle SelectedToggle
        {
            get { return ActiveToggles().OfType<SGToggle>().FirstOrDefault(); }
            set
            {
                if (value == null)
                {
                    SetAllTogglesOff();
                    onSelectionChanged.Invoke(null);
                }
                else if (value.isOn)
                {
                    onSelectionChanged.Invoke(value);
                }
                else
                {
                    value.isOn = true;
                }
            }
        }

        internal void OnToggleSelected(SGToggle toggle)
        {
            onSelectionChanged.Invoke(toggle);
        }
    }
}
