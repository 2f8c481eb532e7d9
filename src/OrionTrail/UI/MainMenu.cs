namespace LanleVan.OrionTrail.UI {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Inventory;
    using Inventory.Data;
    using LanleVan.Framework.Managers;
    using LanleVan.Framework.Messenger;
    using LanleVan.Framework.Sound;
    using LanleVan.OrionTrail.Game;
    using LanleVan.OrionTrail.SaveLoad;
    using LanleVan.OrionTrail.SO;
    using UnityEngine;
    using UnityEngine.UI;
    using Random = UnityEngine.Random;
    /// <summary>
    /// Holds the portrait and health image for each officer portrait.
    /// </summary>
    [Serializable]
    public class OfficerPortraitHealth {
        /// <summary>
        /// Reference to the officer Image component.
        /// </summary>
        [Tooltip ("Reference to the officer Image component.")]
        public Image officerImage;
        /// <summary>
        /// Array of the officer's heart Image components.
        /// </summary>
        [Tooltip ("Array of the officer's heart Image components.")]
        public Image[] health;
    }

    /// <summary>
    /// Manages the Main Menu UI screen.
    /// </summary>
    public class MainMenu : Menu {
        [SerializeField,
        Tooltip ("Reference to the UI Locators for the officer cards.")]
        UILocator[] cardLocators;
        List<OfficerCard> OfficersCardList;
        /// <summary>
        /// Reference to the portrait images and their health images.
        /// </summary>
        [Tooltip ("Reference to the portrait images and their health images.")]
        public OfficerPortraitHealth[] officerPortraits;
        [SerializeField,
        Tooltip ("Reference to the UI Locators for Equipment.  Unused until equipment is added back.")]
        UILocator[] equipmentCardLocators;
        List<EquipmentCard> equipmentCardList;
        /// <summary>
        /// Reference to the equipment portraiots.  Unused until equipment is added back.
        /// </summary>
        [Tooltip ("Reference to the equipment portraiots.  Unused until equipment is added back.")]
        public Image[] equipmentPortraits;
        /// <summary>
        /// Shows stats for the ship's resources.
        /// </summary>
        [Tooltip ("Shows stats for the ship's resources.")]
        public StatPanel statPanel;
        /// <summary>
        /// Stat panel that shows stats when on an encounter.
        /// </summary>
        [Tooltip ("Stat panel that shows stats when on an encounter.")]
        public StatPanel encounterStatPanel;
        /// <summary>
        /// The animation clip that brings in the officer and equipment panels
        /// </summary>
        [Tooltip ("The animation clip that brings in the officer and equipment panels")]
        public AnimationClip OfficerCardBringInAnimation;
        /// <summary>
        /// The animation clip that dismisses in the officer and equipment panels
        /// </summary>
        [Tooltip ("The animation clip that dismisses in the officer and equipment panels")]
        public AnimationClip OfficerCardDismissAnimation;
        /// <summary>
        /// Manages the display of the away mission.
        /// </summary>
        [Tooltip ("Manages the display of the away mission.")]
        public AwayMissionDisplay awayMissionDisplay;

        [SerializeField,
        Tooltip ("Reference to the transform that handles the static noise that comes up when entering away mission.")]
        Transform staticTransform;
        Officer _currentlySelectedOfficer;
        Dictionary<Officer, OfficerCard> _idToOfficerCard;
        /// <summary>
        /// Animator references to the crew and equipment.
        /// </summary>
        [Tooltip ("Animator references to the crew and equipment.")]
        public Animator crewPanelAnimator;
        /// <summary>
        /// Animator references to the crew and equipment.
        /// </summary>
        [Tooltip ("Animator references to the crew and equipment.")]
        public Animator equipmentPanelAnimator;

        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip panelOpenSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip panelCloseSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip resourceGainSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip resourceLossSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip statGainSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip statLossSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip healthGainSFX;
        [SerializeField,
        Tooltip ("References to various sound effects used in the main game menus.")]
        AudioClip healthLossSFX;

        /// <summary>
        /// Unity's start method.  Notably, when the main menu has finished loading.
        /// </summary>
        public void Start () {
            Messenger.Accept<int> ("OnAwayMissionRedShirtDeath", awayMissionDisplay.OnRedShirtDeath);
            PopulateData ();
        }

        /// <summary>
        /// Unity's OnDestroy that cleans up any messages that still exist in the messenger.
        /// </summary>
        public override void OnDestroy () {
            Messenger.Ignore<int> ("OnAwayMissionRedShirtDeath", awayMissionDisplay.OnRedShirtDeath);
            base.OnDestroy ();
        }

        /// <summary>
        /// Shows the main menu UI.
        /// </summary>
        public override void Show () {
            base.Show ();
        }

        /// <summary>
        /// Sets the data for any stat panels.
        /// </summary>
        void PopulateData () {
            statPanel.Define (null);
            encounterStatPanel.Define (null);
        }

        /// <summary>
        /// Coroutine that shows the static noise effect as the ship is destroyed.
        /// </summary>
        /// <param name="delaysBetweenChange">Length of time to show the noise.</param>
        /// <param name="initalDelay">Initial delay between the call of <see cref = "StaticNoiseGameOver"/>
        /// and the displaying of the noise.</param>
        public IEnumerator StaticNoiseGameOver (float delaysBetweenChange = 0.01666667f, float initalDelay = -1f) {
            if (initalDelay > 0f) {
                yield return new WaitForSeconds (initalDelay);
            }
            SoundManager.Play2DClip (this.awayMissionDisplay.sfxAwayMissionStatic, null, SaveLoadManager.SFXVolume);
            staticTransform.transform.parent.gameObject.SetActive (true);
            while (true) {
                staticTransform.localPosition = new Vector3 (Random.Range (-512, 512), Random.Range (-512, 512), 0f);
                yield return new WaitForSeconds (delaysBetweenChange);
            }
        }

        /// <summary>
        /// Coroutine that shows the static noise effect as the game is switching between contexts.
        /// </summary>
        /// <param name="callback">Callback called once the static noise has played.</param>
        /// <param name="count">Number of times to run the <see cref = "delaysBetweenChange"/> duration of static noise.</param>
        /// <param name="delaysBetweenChange">Length of time to show the noise.</param>
        /// <param name="initialDelay">Initial delay between the call of <see cref = "StaticNoiseTransition"/>
        /// and the displaying of the noise.</param>
        public IEnumerator StaticNoiseTransition (Action callback,
            int count = 10, float delaysBetweenChange = 0.01666667f, float initialDelay = -1f) {
            if (initialDelay > 0f) {
                yield return new WaitForSeconds (initialDelay);
            }
            while (TransitionManager.ShowingResults) {
                yield return 0;
            }
            SoundManager.Play2DClip (this.awayMissionDisplay.sfxAwayMissionStatic, null, SaveLoadManager.SFXVolume);
            this.staticTransform.transform.parent.gameObject.SetActive (true);
            while (count-- > 0) {
                this.staticTransform.localPosition = new Vector3 (Random.Range (-512, 512), Random.Range (-512, 512), 0f);
                yield return new WaitForSeconds (delaysBetweenChange);
            }
            if (callback != null) {
                callback ();
            }
            this.staticTransform.transform.parent.gameObject.SetActive (false);

            UIManager.Instance.StarMap.travelFreeze = float.NegativeInfinity;

            while(UIManager.Instance.EncounterUI.gravestoneGameObject.activeInHierarchy) {
                yield return new WaitForEndOfFrame();
            }

            UIManager.Instance.StarMap.travelFreeze = -1;
        }

        /// <summary>
        /// Updates the Head UI display to the current Starmap Context.
        /// </summary>
        public void UpdateHUD () {
            //one time bit of caching 
            if (this.OfficersCardList == null) {
                this.OfficersCardList = new List<OfficerCard>();
                for (int i = 0; i < this.cardLocators.Length; ++i) {
                    OfficersCardList.Add (cardLocators[i].GetInstance<OfficerCard> ());
                }
                this._idToOfficerCard = new Dictionary<Officer, OfficerCard> ();
                this.equipmentCardList = new List<EquipmentCard>();
                for (int i = 0; i < this.equipmentCardLocators.Length; ++i) {
                    equipmentCardList.Add (equipmentCardLocators[i].GetInstance<EquipmentCard> ());
                }

            }
            UpdateOfficerUI (PlayerManager.Instance.CurrentCaptain, 0);
            for (int i = 1; i < OfficersCardList.Count; ++i) {
                if (PlayerManager.Instance.CurrentOfficers != null
                    && i - 1 < PlayerManager.Instance.CurrentOfficers.Count) {
                    UpdateOfficerUI (PlayerManager.Instance.CurrentOfficers[i - 1], i);
                }
                else {
                    UpdateOfficerUI (null, i);
                }
            }
            for (int i = 0; i < this.equipmentCardList.Count; ++i) {
                if (PlayerManager.Instance.CurrentEquipment != null
                    && i < PlayerManager.Instance.CurrentEquipment.Count) {
                    this.equipmentCardList[i].SetData(PlayerManager.Instance.CurrentEquipment[i], null);
                    this.equipmentCardList[i].gameObject.SetActive(true);
                    this.equipmentPortraits[i].sprite = PlayerManager.Instance.CurrentEquipment[i].Image;
                    this.equipmentPortraits[i].gameObject.SetActive(true);
                }
                else {
                    this.equipmentPortraits[i].gameObject.SetActive(false);
                    this.equipmentCardList[i].gameObject.SetActive(false);
                }
            }
            if (EncounterManager.Instance.AwayMissionActive) {
                this.awayMissionDisplay.UpdateUI ();
            }

            this.statPanel.UpdateValues ();
            this.encounterStatPanel.statItem = EncounterManager.Instance.AwayMissionOfficer;
            this.encounterStatPanel.UpdateValues ();
        }
        /// <summary>
        /// Shows away mission information.  Unused.
        /// </summary>
        public void ShowAwayMissionInformation () {

        }
        /// <summary>
        /// Updates an officer's information.
        /// </summary>
        /// <param name="officer">Officer object containing the information to display.</param>
        /// <param name="index">Index of the <see cref = "OfficerCardList"/> that shows the passed officer.</param>
        void UpdateOfficerUI (Officer officer, int index) {
            if (officer != null) {
                bool isOpen = this.OfficersCardList[index].gameObject.activeSelf;
                OfficersCardList[index].gameObject.SetActive (true);
                OfficersCardList[index].SetData (officer, OnOfficerCardPressed);
                if (this._idToOfficerCard.ContainsKey (officer) == false) {
                    this._idToOfficerCard.Add (officer, OfficersCardList[index]);
                }
                officerPortraits[index].officerImage.gameObject.SetActive (true);
                officerPortraits[index].officerImage.sprite = officer.Image;
                for (int i = 0; i < officerPortraits[index].health.Length; ++i) {
                    officerPortraits[index].health[i].sprite = OTSettings.GetHeart ((officer[StatType.Health] > i));
                }

                if (!isOpen) {
                    StartCoroutine (QuickTransitionImage (officerPortraits[index].officerImage, 1.0f));
                }
            }
            else {
                OfficersCardList[index].gameObject.SetActive (false);
                officerPortraits[index].officerImage.gameObject.SetActive (false);

                for (int i = 0; i < officerPortraits[index].health.Length; ++i) {
                    officerPortraits[index].health[i].sprite = OTSettings.GetHeart (false);
                }

            }
        }
        /// <summary>
        /// Fast transition between an image's alpha going from 0 to 1.  A hack to allow for mass modification of 
        /// the officer and equipment GameObject's existing at once.
        /// </summary>
        /// <param name="image">UI.Image reference that stores the officer or equipment portrait.</param>
        /// <param name="transitionTime">Float in seconds that the image takes to fade from 0 to 1.</param>
        IEnumerator QuickTransitionImage (Image image, float transitionTime) {
            image.CrossFadeColor (new Color (1f, 1f, 1f, 0f), 0f, false, true);
            yield return new WaitForEndOfFrame ();
            image.CrossFadeColor (Color.white, transitionTime, false, true);
        }

        /// <summary>
        /// Unused.
        /// </summary>
        public override void OnButtonClicked (OTButton button) { }

        /// <summary>
        /// Method called when the crew or equipment panel should open.
        /// </summary>
        public void OnRosterPanelToggle (bool showCrew) {
            bool crewStatus = this.crewPanelAnimator.GetBool ("Crew Roster Open");
            bool equipStatus = this.equipmentPanelAnimator.GetBool ("Crew Roster Open");

            if (showCrew) {
                this.crewPanelAnimator.SetBool ("Crew Roster Open", !crewStatus);
                this.crewPanelAnimator.SetBool ("Crew Roster Close", crewStatus);
                SoundManager.Play2DClip ((!crewStatus) ? panelOpenSFX : panelCloseSFX, null, SaveLoadManager.SFXVolume);

                if (!crewStatus && equipStatus) {
                    this.equipmentPanelAnimator.SetBool ("Crew Roster Open", false);
                    this.equipmentPanelAnimator.SetBool ("Crew Roster Close", true);
                }
            }
            else {
                this.equipmentPanelAnimator.SetBool ("Crew Roster Open", !equipStatus);
                this.equipmentPanelAnimator.SetBool ("Crew Roster Close", equipStatus);
                SoundManager.Play2DClip ((!equipStatus) ? panelOpenSFX : panelCloseSFX, null, SaveLoadManager.SFXVolume);

                if (crewStatus && !equipStatus) {
                    this.crewPanelAnimator.SetBool ("Crew Roster Open", false);
                    this.crewPanelAnimator.SetBool ("Crew Roster Close", true);
                }
            }
        }
        /// <summary>
        /// Method called when an officer card is pressed; remembers the first selected officer.
        /// </summary>
        /// <param name="officer">Officer whose card was pressed.</param>
        public void OnOfficerCardPressed (Officer officer) {
            if (this._currentlySelectedOfficer == null) {
                this._currentlySelectedOfficer = officer;
            }
        }

        public override void OnGameOver (string reason, bool outcome) {
            this.StopAllCoroutines();
        }

        public void ShowSuccessBridgeAnimation () {
            UIManager.Instance.Bridge.SetState (-1, "celebrate");
        }

        public void ShowIdleBridgeAnimation () {
            UIManager.Instance.Bridge.SetState (0, string.Empty);
        }

        public void ShowAlarmBridgeAnimation () {
            UIManager.Instance.Bridge.SetState (-1, "emergency");
        }

        public void ShowOptionsFromGame () {
            UIManager.Instance.OptionsMenu.Show ();
        }

        internal void PlayResultSFX (FlashOutcomeResult flashResult) {
            AudioClip sfx = null;

            if (flashResult.target == OutcomeTarget.Ship) {
                sfx = flashResult.positive ? resourceGainSFX : resourceLossSFX;
            }
            else if (flashResult.stat == StatType.Health) {
                sfx = flashResult.positive ? healthGainSFX : healthLossSFX;
            }
            else {
                sfx = flashResult.positive ? statGainSFX : statLossSFX;
            }

            if (sfx != null)
                SoundManager.Play2DClip (sfx, null, SaveLoadManager.SFXVolume);
        }
    }
}
