/*
 * Shows the end-of-run summary. OnGameOver stores the outcome and reason, calls Show, and then
 * decides whether credits were earned. Show themes images and colours by outcome, animates the
 * panel in, writes run totals into labels, fills a pooled obituary list of red shirt deaths and
 * sets the success or failure texts. Update scrolls that obituary in a loop once the screen
 * animation is three quarters through. A button press reloads the main scene with 1, or with 2
 * when credits were earned.
 */
namespace LanleVan.OrionTrail.UI {
    using System;
    using System.Collections.Generic;
    using Inventory;
    using LanleVan.Framework.Managers;
    using LanleVan.Framework.Messenger;
    using LanleVan.OrionTrail.Game;
    using LanleVan.OrionTrail.SaveLoad;
    using LanleVan.OrionTrail.SO;
    using UnityEngine;
    using UnityEngine.UI;
    using LanleVan.OrionTrail.Inventory.Data;
    public class GameOverScreen : Menu {
        [HideInInspector]
        public string captainName;
        /// <summary>
        /// Set by OnGameOver before Show. It picks sprites, colours and texts here, and the medal
        /// or coffin sound in GameOverScreenAnimBehaviour.
        /// </summary>
        public bool goodOutcome;
        /// <summary>
        /// True only for a good outcome at StarMapManager.FINAL_STAR_MAP_RANK, and read when a
        /// button is clicked.
        /// </summary>
        public bool showCredits;
        [SerializeField]
        private GameOverScreenTitleSO gameOverTitleInformation;
        [SerializeField]
        private Animator gameOverScreenAnimator;
        /// <summary>
        /// Obituary scroll rate in anchored units per second. At 80 and 60 frames per second the
        /// list climbs about 1.33 units a frame.
        /// </summary>
        [SerializeField]
        private float scrollSpeed = 80f;
        /// <summary>
        ///   <para>Reference to the heading text component.</para>
        /// </summary>
        public Text heading;
        /// <summary>
        ///   <para>Reference to the congrat text component.</para>
        /// </summary>
        public Text congratText;
        /// <summary>
        ///   <para>Reference to the player title text component.</para>
        /// </summary>
        public Text playerTitleText;
        /// <summary>
        ///   <para>Reference to the obituary fitter component' parent rect transform.</para>
        /// </summary>
        public RectTransform orbituaryFitterParent;
        /// <summary>
        ///   <para>Reference to the obituary fitter component.</para>
        /// </summary>
        public RectTransform orbituaryFitter;
        private string headingString;
        [SerializeField]
        private List<GameObject> orbituaryCasualtyNameSets;
        [SerializeField]
        private Text[] outcomeTextField;
        [SerializeField]
        private Text[] choiceTextFields;
        [SerializeField]
        private Text spaceEncounterText;
        [SerializeField]
        private Text awayMissionsText;
        [SerializeField]
        private Text eventText;
        [SerializeField]
        private Text gravesText;
        [SerializeField]
        private List<Text> valueTextFields;
        [SerializeField]
        private GameOverScreenPair[] imageSets;
        [SerializeField]
        private GameOverColorSet colorImageSets;
        /// <summary>
        ///   <para>Runs the Game Over screen behaviour</para>
        /// </summary>
        public override void Show() {
            // Guards against a second run, which would format the already formatted labels and
            // start the transitions again.
            if(this.IsDisplayed) {
                return;
            }
            Messenger.Send<float>("ChangeMainMusicPitch", 1f);
            MainApplication.goToLevelSelect = true;
            for(int i = 0; i < this.imageSets.Length; i++) {
                this.imageSets[i].SetSprite(this.goodOutcome);
            }
            this.colorImageSets.SetColor(this.goodOutcome);
            base.gameObject.SetActive(true);
            this.IsDisplayed = true;
            TransitionManager.RotateTransition(base.transform, new Vector3(0f, 0f, -720f), 0.1f, 0.5f, null);
            TransitionManager.ScaleTransition(base.transform, new Vector3(0f, 0f, 0f), 0.1f, 0.5f, false, UIManager.Instance.OptionsMenu.windowOpenSFX);
            this.heading.text = this.headingString;
            int awayMissionTotal;
            int encounterTotal;
            int spaceEncounterTotal;
            int battleWinsTotal;
            int gravesTotal;
            TrackingManager.GetTotalEventInfo(out awayMissionTotal, out encounterTotal, out spaceEncounterTotal, out battleWinsTotal, out gravesTotal);
            // Each label's current text is the format string, so a text of "Encounters: {0}" with
            // a total of 7 becomes "Encounters: 7". After this the placeholder is gone.
            this.spaceEncounterText.text = string.Format(this.spaceEncounterText.text, spaceEncounterTotal);
            this.awayMissionsText.text = string.Format(this.awayMissionsText.text, awayMissionTotal);
            this.eventText.text = string.Format(this.eventText.text, encounterTotal);
            this.gravesText.text = string.Format(this.gravesText.text, gravesTotal);
            StatType mainChoice;
            StatType secondChoice;
            OTEncounterOutcomeType mainOutcome;
            OTEncounterOutcomeType secondOutcome;
            TrackingManager.SetConclusionScreenText(this.valueTextFields, out mainOutcome, out secondOutcome, out mainChoice, out secondChoice);
            List<GraveStoneMessage> redShirtDeaths = TrackingManager.GetRedShirtDeaths();
            int deathIndex = 0;
            // Rows are reused in order and cloned as needed. With 5 deaths and 3 rows, indices 3
            // and 4 each clone row 0 under the same parent before being filled.
            for(; deathIndex < redShirtDeaths.Count; deathIndex++) {
                if(deathIndex >= this.orbituaryCasualtyNameSets.Count) {
                    GameObject nameSet = UnityEngine.Object.Instantiate(this.orbituaryCasualtyNameSets[0]);
                    nameSet.transform.SetParent(this.orbituaryCasualtyNameSets[0].transform.parent, false);
                    this.orbituaryCasualtyNameSets.Add(nameSet);
                }
                this.SetCasualtyName(redShirtDeaths[deathIndex], this.orbituaryCasualtyNameSets[deathIndex]);
            }
            // Hides every row past the death count, whether it came from the initial pool or was
            // grown on an earlier run.
            while(deathIndex < this.orbituaryCasualtyNameSets.Count) {
                this.orbituaryCasualtyNameSets[deathIndex].gameObject.SetActive(false);
                deathIndex++;
            }
            Messenger.Send("ship_travel_stop");
            // A bad outcome stops here, so the celebrating bridge and the earned title only appear
            // on success.
            if(!this.goodOutcome) {
                OTSettings.SetBadOutcome(this.congratText, this.playerTitleText);
                return;
            }
            UIManager.Instance.MainMenu.ShowSuccessBridgeAnimation();
            OTSettings.SetGoodOutcome(this.congratText);
            this.playerTitleText.text = this.gameOverTitleInformation.GetTitleAndRole(mainOutcome, secondOutcome, mainChoice, secondChoice);
        }
        /// <summary>
        /// Takes the first two Text components under the row, in hierarchy order, as name and then
        /// message, so each row needs at least two.
        /// </summary>
        private void SetCasualtyName(GraveStoneMessage grave, GameObject nameSet) {
            nameSet.gameObject.SetActive(true);
            Text[] componentsInChildren = nameSet.GetComponentsInChildren<Text>();
            componentsInChildren[0].text = grave.name;
            componentsInChildren[1].text = grave.message;
        }
        private void Update() {
            // The obituary stays still until layer 0's current state passes 75% of its play time.
            if(this.gameOverScreenAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.75f) {
                return;
            }
            float preferredHeight = LayoutUtility.GetPreferredHeight (this.orbituaryFitter);
            float parentPreferredHeight = LayoutUtility.GetPreferredHeight (this.orbituaryFitterParent);
            Vector2 anchoredPosition = this.orbituaryFitter.anchoredPosition;
            anchoredPosition.y += Time.deltaTime * this.scrollSpeed;
            // Wraps once the list has climbed past its own height and restarts it one
            // parent-height below. With heights 600 and 300 at speed 80, a full pass from -300 to
            // 600 takes 11.25 seconds.
            if(anchoredPosition.y > preferredHeight) {
                anchoredPosition.y = -parentPreferredHeight;
            }
            this.orbituaryFitter.anchoredPosition = anchoredPosition;
        }
        /// <summary>
        ///   <para>Reloads the main scene upon pressing a button on the game over screen, with the credits when earned.</para>
        /// </summary>
        public override void OnButtonClicked(OTButton button) {

            // Scene reload argument is 1 normally and 2 when credits were earned.
            MainApplication.ReloadMainScene((!this.showCredits) ? 1 : 2);

        }
        public override void OnGameOver(string reason, bool goodOutcome) {
            base.OnGameOver(reason, goodOutcome);
            this.goodOutcome = goodOutcome;
            this.headingString = reason;
            this.Show();
            // Set after Show returns; within this class it is read only on a button click.
            this.showCredits = (goodOutcome && UIManager.Instance.StarMap.Mission.Rank == StarMapManager.FINAL_STAR_MAP_RANK);
        }
        [Serializable]
        public class GameOverColorSet {
            public Image[] images;
            public Color goodColor;
            public Color badColor;
            /// <summary>
            /// Applies one colour, good or bad, to every image in the set.
            /// </summary>
            public void SetColor(bool good) {
                Color color = (!good) ? this.badColor : this.goodColor;
                for(int i = 0; i < this.images.Length; i++) {
                    this.images[i].color = color;
                }
            }
        }
        [Serializable]
        public class GameOverScreenPair {
            public Image goodImage;
            public Image badImage;
            public Sprite goodSprite;
            public Sprite badSprite;
            /// <summary>
            /// Without a badImage, the single goodImage swaps sprites. With one, the two images are
            /// shown or hidden in opposition.
            /// </summary>
            public void SetSprite(bool good) {
                if(this.badImage == null) {
                    this.goodImage.sprite = ((!good) ? this.badSprite : this.goodSprite);
                }
                else {
                    this.goodImage.enabled = good;
                    this.badImage.enabled = !good;
                }
            }
        }
    }
}
