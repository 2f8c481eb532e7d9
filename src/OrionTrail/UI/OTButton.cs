using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// A button that carries what it stands for and reports its clicks to the Menu it sits in.
    /// </summary>
    public class OTButton : Button
    {
        public object data { get; set; }

        /// <summary>
        /// The button's label.
        /// </summary>
        public string Text
        {
            get
            {
                Text label = GetComponentInChildren<Text>();
                return label != null ? label.text : null;
            }
            set
            {
                Text label = GetComponentInChildren<Text>();
                if (label != null)
                {
                    label.text = value ?? string.Empty;
                }
            }
        }

        protected virtual void Awake()
        {
            onClick.AddListener(ReportClick);
        }

        private void ReportClick()
        {
            Menu menu = GetComponentInParent<Menu>();
            if (menu != null)
            {
                menu.OnButtonClicked(this);
            }
        }
    }
}
