using UnityEngine.UI;

namespace LanleVan.Framework.UnityGUI
{
    /// <summary>
    /// A toggle that tells its SGToggleGroup when it is switched on.
    /// </summary>
    public class SGToggle : Toggle
    {
        protected virtual void Awake()
        {
            onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool on)
        {
            SGToggleGroup sgGroup = group as SGToggleGroup;
            if (on && sgGroup != null)
            {
                sgGroup.OnToggleSelected(this);
            }
        }
    }
}
