using LanleVan.OrionTrail.Game;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// The title screen: any key shows its menu, and play starts a new game.
    /// </summary>
    public class TitleMenuUI : Menu
    {
        public Text pressAnyKeyText;
        public Button playButton;

        private bool _waitingForKey = true;

        public override void Show()
        {
            base.Show();
            pressAnyKeyText.text = "Press any key";
            pressAnyKeyText.gameObject.SetActive(_waitingForKey);
            playButton.gameObject.SetActive(!_waitingForKey && !GameManager.InstanceExists || !_waitingForKey && GameManager.Instance.FSM.NextState == GameManager.GameState.ShowingTitleScreen);
            playButton.onClick.RemoveListener(OnPlayClicked);
            playButton.onClick.AddListener(OnPlayClicked);
        }

        private void Update()
        {
            if (_waitingForKey && UnityEngine.Input.anyKeyDown)
            {
                OnAnyKey(true);
            }
        }

        /// <summary>
        /// Leaves the "press any key" prompt for the menu.
        /// </summary>
        public void OnAnyKey(bool animate)
        {
            _waitingForKey = false;
            pressAnyKeyText.gameObject.SetActive(false);
            playButton.gameObject.SetActive(true);
        }

        private void OnPlayClicked()
        {
            OnPlay(true);
        }

        /// <summary>
        /// Starts a new game: the mission picker comes next.
        /// </summary>
        public void OnPlay(bool animate)
        {
            playButton.gameObject.SetActive(false);
            GameManager.Instance.StartNewGame();
        }
    }
}
