using System;
using LanleVan.Framework.Messenger;
using UnityEngine;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// A screen of the game: shown and hidden as a whole, told of its buttons' clicks and of the game's end.
    /// </summary>
    public class Menu : MonoBehaviour
    {
        public bool IsDisplayed { get; protected set; }

        /// <summary>
        /// Called once when the displayed menu is hidden.
        /// </summary>
        public Action OnHideCallback { get; set; }

        protected virtual void Awake()
        {
            Messenger.Accept<string, bool>("GameOver", OnGameOver);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            IsDisplayed = true;
        }

        public void Hide()
        {
            bool wasDisplayed = IsDisplayed;
            IsDisplayed = false;
            gameObject.SetActive(false);
            if (wasDisplayed && OnHideCallback != null)
            {
                OnHideCallback();
            }
        }

        public virtual void OnButtonClicked(OTButton button)
        {
        }

        public virtual void OnGameOver(string reason, bool goodOutcome)
        {
        }

        public virtual void OnDestroy()
        {
            Messenger.Ignore<string, bool>("GameOver", OnGameOver);
        }
    }
}
