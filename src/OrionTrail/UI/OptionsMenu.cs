/*
 * Runs the options screen. Show copies the saved volumes, fullscreen flag, resolution and
 * probability-drive speed into the controls, the handlers edit them, and OnRequestHide writes them
 * back and saves. Volume and speed changes reach SaveLoadManager at once. Resolution and
 * fullscreen choices only set a flag and are applied when the menu hides. Show builds the
 * resolution list and index that the next and previous handlers step through, so it must run
 * before them.
 */
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.SO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
    public class OptionsMenu : Menu
    {

        public Slider sfxSlider;
        public Slider bgmSlider;
        public Toggle fullScreenToggle;
        public CanvasGroup resetDataConfirmationGroup;
        public CanvasGroup confirmationGroup;
        private string yesMessage;

        public GameObject Instructions;
        public Button mainMenuBtn;
        public Button resetSaveDataBtn;

        [SerializeField]
        public AudioClip fullScreenOpenSFX;
        [SerializeField]
        public AudioClip fullScreenCloseSFX;
        [SerializeField]
        public AudioClip windowOpenSFX;
        [SerializeField]
        public AudioClip windowCloseSFX;
        [SerializeField]
        private Text resolutionText;
        /// <summary>
        /// Position in resolutionList of the size shown in the label; stays -1 until Show finds or
        /// inserts the current screen size.
        /// </summary>
        private int resolutionIndex = -1;
        private List<Resolution> resolutionList;
        /// <summary>
        /// Set by the fullscreen toggle and the resolution arrows; OnRequestHide applies a
        /// resolution only when this is true.
        /// </summary>
        private bool changedResolution;

        public override void OnButtonClicked(OTButton button)
        {
        }

        /// <summary>
        /// Flattens the instructions panel to zero width while activating it, so the panel is
        /// invisible but ready for the scale transitions in OnInstructions.
        /// </summary>
        private void Start()
        {
            Vector3 newScale = new Vector3(0, 1, 1);
            Instructions.gameObject.transform.localScale = newScale;
            Instructions.SetActive(true);
        }

        public override void Show()
        {
            changedResolution = false;
            fullScreenToggle.isOn = SaveLoadManager.InFullScreen;
            sfxSlider.value = SaveLoadManager.SFXVolume;
            bgmSlider.value = SaveLoadManager.MusicVolume;
            // The main-menu button is hidden on the title screen, and the reset-save button is
            // shown exactly when the main-menu button is hidden.
            mainMenuBtn.gameObject.SetActive(GameManager.Instance.FSM.CurrentState != GameManager.GameState.ShowingTitleScreen);
            resetSaveDataBtn.gameObject.SetActive(!mainMenuBtn.gameObject.activeSelf);

            resolutionList = new List<Resolution>(Screen.resolutions);

            Resolution currentRes = new Resolution();
            currentRes.width = Screen.width;
            currentRes.height = Screen.height;
            currentRes.refreshRate = Screen.currentResolution.refreshRate;

            // Matches on width and height and ignores refresh rate. If the window size is not a
            // listed mode, for example a 1000 x 700 window, it is added and the list is re-sorted
            // by width, so the arrows still step through the sizes in width order.
            resolutionIndex = resolutionList.FindIndex(x => currentRes.width == x.width && currentRes.height == x.height);
            if (resolutionIndex < 0)
            {
                resolutionList.Add(currentRes);
                resolutionList.Sort((x, y) => x.width - y.width);
                resolutionIndex = resolutionList.IndexOf(currentRes);
            }

            // Reapplies the current size with the saved fullscreen flag each time the menu opens.
            SaveLoadManager.SetResolution(currentRes.width, currentRes.height, fullScreenToggle.isOn);

            resolutionText.text = currentRes.width + " x " + currentRes.height;

            pdSpeedIndex = SaveLoadManager.PDSpeedIndex;
            pdSpeedTextComponent.text = pdSpeedLabels[pdSpeedIndex];

            // Minus is disabled on the first label and plus on the last.
            pdBtnMinus.interactable = pdSpeedIndex > 0;
            pdBtnPlus.interactable = pdSpeedIndex < pdSpeedLabels.Length - 1;

            base.Show();
        }

        public void OnToggleFullscreen()
        {
            changedResolution = true;
            SoundManager.Play2DClip(fullScreenToggle.isOn ? fullScreenOpenSFX : fullScreenCloseSFX, null, SaveLoadManager.SFXVolume);
        }

        /// <summary>
        /// The slider handlers write the volume straight to SaveLoadManager; OnRequestHide copies
        /// both values again before saving.
        /// </summary>
        public void AdjustSFXVolume(Slider slider)
        {
            SaveLoadManager.SFXVolume = slider.value;
        }

        public void AdjustBGMVolume(Slider slider)
        {
            SaveLoadManager.MusicVolume = slider.value;
        }

        public void OnRequestHide()
        {
            SaveLoadManager.SFXVolume = sfxSlider.value;
            SaveLoadManager.MusicVolume = bgmSlider.value;

            if (changedResolution)
            {
                // A negative index passes -1 for both sizes along with the fullscreen flag.
                if (resolutionIndex >= 0)
                {
                    SaveLoadManager.SetResolution(resolutionList[resolutionIndex].width, resolutionList[resolutionIndex].height, fullScreenToggle.isOn);
                }
                else
                {
                    SaveLoadManager.SetResolution(-1, -1, fullScreenToggle.isOn);
                }
            }

            SaveLoadManager.Save();
            Hide();
        }

        public string[] pdSpeedLabels = new string[3];
        public int pdSpeedIndex;
        public Text pdSpeedTextComponent;
        public OTButton pdBtnMinus;
        public OTButton pdBtnPlus;

        public void AdjustProbabilityDriveSpeed(int step)
        {
            // Adding the label count keeps the sum non-negative before the modulo. With three
            // labels, a step of -1 from index 0 gives (3 + 0 - 1) % 3 = 2, and a step of +1 from
            // index 2 gives 0.
            this.pdSpeedIndex = (pdSpeedLabels.Length + pdSpeedIndex + step) % pdSpeedLabels.Length;
            pdSpeedTextComponent.text = pdSpeedLabels[pdSpeedIndex];
            SaveLoadManager.PDSpeedIndex = pdSpeedIndex;

            pdBtnMinus.interactable = pdSpeedIndex > 0;
            pdBtnPlus.interactable = pdSpeedIndex < pdSpeedLabels.Length - 1;
        }

        public void NextResolution()
        {
            changedResolution = true;
            // Wraps from the last entry to the first; only the label and the index change until
            // OnRequestHide applies them.
            if (++resolutionIndex >= resolutionList.Count)
            {
                resolutionIndex = 0;
            }

            resolutionText.text = resolutionList[resolutionIndex].width + " x " + resolutionList[resolutionIndex].height;
            
        }

        public void PreviousResolution()
        {
            changedResolution = true;
            if (--resolutionIndex < 0)
            {
                resolutionIndex = resolutionList.Count - 1;
            }
            resolutionText.text = resolutionList[resolutionIndex].width + " x " + resolutionList[resolutionIndex].height;
        }

        public void ShowResetDataConfirmation()
        {
            resetDataConfirmationGroup.gameObject.SetActive(true);
        }

        public void OnResetDataConfirm()
        {
            // After default save data is rebuilt, Show reloads the controls from it, and then the
            // confirmation panel closes.
            SaveLoadManager.createAndStoreDefault();
            Show();
            resetDataConfirmationGroup.gameObject.SetActive(false);
        }

        public void ShowConfirmationWindow(string yesMessage)
        {
            this.yesMessage = yesMessage;
            confirmationGroup.gameObject.SetActive(true);
        }

        public void OnConfirmationWindowConfirm()
        {
            // SendMessage calls the stored method name on each component of this GameObject that
            // has such a method; DontRequireReceiver makes a name with no receiver do nothing.
            this.SendMessage(yesMessage, SendMessageOptions.DontRequireReceiver);
        }
        public void OnConfirmationWindowCancel()
        {
            confirmationGroup.gameObject.SetActive(false);
        }

        public void OnReturnToMainMenu()
        {
            MainApplication.ReloadMainScene();
        }

        public void OnExitGame()
        {
            Application.Quit();
        }

        public void OnInstructions()
        {
            // Reactivates the panel and its first child, then runs a scale transition involving
            // the flattened (0,1,1) scale that Start applies.
            Instructions.SetActive(true);
            Instructions.transform.GetChild(0).gameObject.SetActive(true);
            TransitionManager.ScaleTransition(Instructions.transform, new Vector3(0, 1, 1), 0.02f, 0.2f, false, null);
        }

        public void OnCloseInstructions()
        {
            // Transitions the panel's scale between Vector3.one and the flattened (0,1,1) scale;
            // the panel object is not deactivated here.
            TransitionManager.ScaleTransition(Instructions.transform, Vector3.one, new Vector3(0, 1, 1), 0.02f, 0.2f, false, null);
        }
    }
}
