/*
 * Runs an encounter popup: SetEncounter fills MainPopupUI with the encounter text, a gravestone or
 * a trade-post view, then binds up to three choice buttons that fade in one after another. A ready
 * choice click goes to EncounterManager, and ShowEncounterResult then either jumps straight to
 * GoToResults or starts SetDiceFaces, which waits on UpdateDiceFaces to animate the outcome dice,
 * bonus changes and a bouncing light that lands on the chosen outcome. GoToResults works in two
 * passes: while _showingDescription is set it shows the outcome text and rewards, and the next
 * call hands those results back to EncounterManager and ends the encounter. The methods share
 * outcomeDescription, _showingDescription, outcomeDict, rewardedItems, rollerState and
 * _outcomeIndex, so they must be called in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.Inventory.RedShirtSet;
using LanleVan.OrionTrail.Localization;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.SO;
using LanleVan.OrionTrail.UI;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI {
    /// <summary>
    /// SetEncounter must run before any choice click, and ShowEncounterResult before the dice
    /// coroutines, because later steps read the encounter and outcome it stores in
    /// EncounterManager.
    /// </summary>
    public class EncounterUI : Menu {

        /// <summary>
        /// Slot i takes the choice at index i of the chosen list, and its fade-in delay grows with
        /// i, so only the first choiceButtons.Length choices are ever shown.
        /// </summary>
        public OTButton[] choiceButtons = new OTButton[3];
        public GameObject choiceGameObject;

        /// <summary>
        /// Hosts the dice grid; its CanvasGroup is set to alpha 0 while the dice are first built,
        /// and UpdateDiceFaces waits for it to become interactable before accepting a roll.
        /// </summary>
        public GameObject spinnerGameObject;

        /// <summary>
        /// While this is active, ChoiceButtonsReady returns true at once and ShowGraveStone does
        /// nothing.
        /// </summary>
        public GameObject gravestoneGameObject;
        public Text graveStoneName;
        public Text graveStoneText;

        public GameObject resultGameObject;
        public EncounterEffectsUI Effects;

        /// <summary>
        /// Position in the lit dice list (and in the outcome type lists) that the roll must land
        /// on; SetDiceFaces sets it and UpdateDiceFaces reads it.
        /// </summary>
        [SerializeField]
        int _outcomeIndex;
        /// <summary>
        /// Per-target stat changes built in the first GoToResults pass; CheckForRedshirtDeaths
        /// reads it, and the second pass passes it to ParseResults.
        /// </summary>
        Dictionary<OutcomeTarget, Dictionary<StatType, int>> outcomeDict;
        List<InventoryItem> rewardedItems;
        /// <summary>
        /// Holds a format string with {0} for a redshirt name and {1} for the officer name until
        /// UpdateOutcomeDescriptionText replaces them.
        /// </summary>
        string outcomeDescription;
        [SerializeField]
        Button spinnerButton;
        [SerializeField]
        Image spinnerStatImage;
        [SerializeField]
        Text spinnerStatBonusLabelText;
        [SerializeField]
        Text spinnerStatText;
        /// <summary>
        /// 0 waits for ENGAGE, 1 plays the roll with sounds and pauses, 2 means the roll is done
        /// and the spinner button now leads to GoToResults; each BeginOrSkipRoll call moves it on
        /// by one.
        /// </summary>
        int rollerState = 0;
        [SerializeField]
        Text awayMissionWarningText;
        [SerializeField]
        private GridLayoutGroup diceGridGroup;
        /// <summary>
        /// Built once, on the first SetDiceFaces call, with 20 dice that later rolls reuse.
        /// </summary>
        Animator[] diceGridGroupAnimators;
        [SerializeField]
        GameObject encounterEffectObject;
        [SerializeField]
        CanvasGroup encounterChoiceCanvasGroup;
        [SerializeField]
        OTButton movingOnButton;

        [SerializeField]
        ProbabilityDriveAnimationInfo probabilityDriveAnimationInfo = new ProbabilityDriveAnimationInfo();
        [SerializeField]
        GameObject dicePrefab;

        [SerializeField]
        AudioClip buttonAppearSFX;
        [SerializeField]
        AudioClip buttonDisableSFX;

        /// <summary>
        /// Message that re-enables movingOnButton; GoToResults turns the button off in both passes,
        /// so the player can only move on after the reward fade reports completion.
        /// </summary>
        public const string REWARD_FADE_IN_COMPLETE = "RewardsFadeComplete";

        /// <summary>
        /// Subscribes with the same delegate that OnDestroy removes, so a destroyed menu gets no
        /// further callbacks.
        /// </summary>
        private void Start() {
            Messenger.Accept(REWARD_FADE_IN_COMPLETE, OnRewardFadeComplete);
        }

        private void OnRewardFadeComplete() {
            movingOnButton.interactable = true;
        }

        public override void OnDestroy() {
            Messenger.Ignore(REWARD_FADE_IN_COMPLETE, OnRewardFadeComplete);

            base.OnDestroy();
        }

        /// <summary>
        /// Reads the choice that SetEncounterButton stored in button.data. Clicks are ignored while
        /// buttons are still fading in, and a cleared slot or a hidden menu only logs a warning.
        /// </summary>
        public void OnChoiceButtonClick(OTButton button) {
            OTEncounterChoice encounterChoice = (OTEncounterChoice)button.data;

            if (!ChoiceButtonsReady) {
                return;
            }

            if (encounterChoice != null && IsDisplayed)
                EncounterManager.Instance.EvaluateEncounterResult(encounterChoice, EncounterManager.Instance.CurrentEncounter);
            else
                Debug.LogWarning("No data found");
        }

        /// <summary>
        /// False while any active choice button's CanvasGroup is below 0.99 alpha, for example at
        /// 0.5 in the middle of its fade, so half-visible buttons cannot be clicked; it assumes
        /// every button has a CanvasGroup.
        /// </summary>
        public bool ChoiceButtonsReady {
            get {
                if (gravestoneGameObject.activeSelf) {
                    return true;
                }
                for (int i = 0; i < choiceButtons.Length; ++i) {
                    if (choiceButtons[i].gameObject.activeSelf) {
                        CanvasGroup btnAlphaCanvasGroup = choiceButtons[i].GetComponent<CanvasGroup>();
                        if (btnAlphaCanvasGroup.alpha < 0.99f) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Wraps text in a Unity rich-text color tag; an empty string still gets an empty tag pair.
        /// </summary>
        public static string ColorText(string textToColor) {
            return string.Format("<color=#FDA509FF>{0}</color>", textToColor);
        }

        /// <summary>
        /// Puts the colored redshirt name in {0} and the colored away-mission officer name, or
        /// nothing when there is no officer, in {1}. The result overwrites outcomeDescription, so a
        /// second call finds no placeholders left to fill.
        /// </summary>
        void UpdateOutcomeDescriptionText(string redshirtName) {
            var officerName = EncounterManager.Instance.AwayMissionOfficer == null ? string.Empty : EncounterManager.Instance.AwayMissionOfficer.CustomName;

            redshirtName = ColorText(redshirtName);
            officerName = ColorText(officerName);
            outcomeDescription = string.Format(outcomeDescription, redshirtName, officerName);
            MainPopupUI.Instance.SetDescription(outcomeDescription);
        }

        /// <summary>
        /// Resets the panel for a new encounter, picks and shows its choices, and opens the popup.
        /// When the encounter has no description, it skips the choices and goes straight to its
        /// first outcome.
        /// </summary>
        public void SetEncounter(OTEncounter incomingEncounter) {
            movingOnButton.interactable = true;
            EncounterManager.Instance.CurrentEncounter = incomingEncounter;
            OTEncounter encounter = EncounterManager.Instance.CurrentEncounter;
            // Away missions always roll Away dice and trade posts Normal dice; any other encounter
            // keeps the dice type it already has.
            if (incomingEncounter.IsAwayMission) {
                incomingEncounter.dice = OTEncounter.EncouterDice.Away;
            } else if (incomingEncounter.IsTradePost) {
                incomingEncounter.dice = OTEncounter.EncouterDice.Normal;
            }

            // Loads the encounter's English text before RefreshButtons and the name, description
            // and choice text lookups below.
            LocalizationManager.LoadJsonForEncounter(encounter, SystemLanguage.English);
            // Hides all three buttons first, so slots left unused by this encounter do not keep a
            // previous choice.
            RefreshButtons();

            TransitionInfo windowTransInfo = OTSettings.GetEncounterWindowTransitionInfo();
            TransitionInfo frameInfo = OTSettings.GetFramingFadeInfo();

            // Three views: a normal encounter with its description, a gravestone with a random
            // stored message and Normal dice, or the start of a trade post with a resource tracker
            // in place of a description.
            if (!encounter.IsGraveStone && !encounter.BeginTradePost) {
                gravestoneGameObject.SetActive(false);

                string description = encounter.GetDescription();
                // Fills {0} with nothing and {1} with the officer name only while an away mission
                // is active; AwayMissionOfficer must be set whenever AwayMissionActive is true.
                string officerName = ColorText(EncounterManager.Instance.AwayMissionActive ? EncounterManager.Instance.AwayMissionOfficer.CustomName : string.Empty);
                description = string.Format(description, string.Empty, officerName);

                MainPopupUI.Instance.Setup(encounter.GetName(), description, encounter.Image);
            } else if (!encounter.BeginTradePost) {
                encounter.dice = OTEncounter.EncouterDice.Normal;

                MainPopupUI.Instance.Setup(encounter.GetName(), string.Empty, null);
                gravestoneGameObject.SetActive(true);

                GraveStoneMessage stoneInfo = GraveStoneManager.Instance.GetGraveStone();
                graveStoneName.text = stoneInfo.name;
                graveStoneText.text = stoneInfo.message;

                TrackingManager.TrackGravestoneVisit();
            } else {
                MainPopupUI.Instance.Setup(encounter.GetName(), string.Empty, encounter.Image);
                MainPopupUI.Instance.ShowResourceTracker(encounter, UIManager.Instance.StarMap.Mission.startingCredits);
            }

            // Only direct children that are choices count; other child node types are skipped.
            List<OTEncounterChoice> choices = new List<OTEncounterChoice>();
            for (int i = 0; i < incomingEncounter.Children.Length; ++i) {
                if (encounter.Children[i] is OTEncounterChoice) {
                    OTEncounterChoice encounterChoice = (OTEncounterChoice)encounter.Children[i];
                    choices.Add(encounterChoice);
                }
            }
            int choicesAvailableCount = choices.Count;

            TransitionManager.FadeInCanvasGroup(encounterChoiceCanvasGroup, frameInfo.delay, frameInfo.timeToComplete);
            // With more than three choices, forced slots are filled first and the other slots are
            // drawn at random from what is left.
            if (choicesAvailableCount > 3) {
                List<OTEncounterChoice> picks = new List<OTEncounterChoice> { null, null, null };

                // Walks backward so RemoveAt does not skip entries. A forced choice leaves the
                // pool even when its slot is already taken, and forcedIndex must be 0 to 2 to
                // index picks.
                for (int i = choices.Count - 1; i >= 0; --i) {
                    if (choices[i].forcedIndex >= 0) {
                        if (picks[choices[i].forcedIndex] == null) {
                            picks[choices[i].forcedIndex] = choices[i];
                        } else {
                            Debug.LogWarning(string.Format("This choice slot, {1}, has already been filled by index {0}.", picks[choices[i].forcedIndex].NodeID, choices[i].forcedIndex));
                        }

                        choices.RemoveAt(i);
                    }
                }

                // For each empty slot, a random choice is tried. If it fails TestChoiceValidity
                // while the pool still has more than b entries, the slot is cleared and b is
                // decremented so the same slot is tried again; the rejected choice is removed
                // either way. Example: five choices with one forced into slot 1 leave a pool of 4.
                // Slot 0 takes a valid pick (pool 3). Slot 2 draws an invalid one, and since 3 > 2
                // it retries with a pool of 2.
                for (int b = 0; b < picks.Count; ++b) {
                    if (picks[b] != null) {
                        continue;
                    }

                    int randomValue = UnityEngine.Random.Range(0, choices.Count);
                    picks[b] = choices[randomValue];
                    if (!TestChoiceValidity(choices[randomValue]) && choices.Count > b) {
                        picks[b] = null;
                        --b;
                    }
                    choices.RemoveAt(randomValue);

                    // Once the pool is empty, null slots are removed, so picks can shrink below
                    // three and the remaining choices move to lower button slots.
                    if (choices.Count <= 0) {
                        while (picks.Contains(null)) {
                            picks.Remove(null);
                        }
                        break;
                    }
                }

                for (int i = 0; i < choiceButtons.Length; ++i) {
                    if (i >= picks.Count) {
                        break;
                    }

                    SetEncounterButton(picks, i);
                }
            } else {
                // With three or fewer choices, all of them are shown in authored order; an invalid
                // one stays visible but disabled.
                for (int i = 0; i < choiceButtons.Length; ++i) {
                    if (i < choicesAvailableCount) {
                        SetEncounterButton(choices, i);
                    } else {
                        break;
                    }
                }
            }

            // The warning shows only before an away mission starts. With no officers, the first
            // button is disabled; with fewer crew than AWAY_MISSION_TEAM_MAX it is only a warning,
            // for example 2/4 if the maximum were 4, and the buttons stay usable.
            awayMissionWarningText.transform.parent.gameObject.SetActive(false);
            if (encounter.IsAwayMission && !EncounterManager.Instance.AwayMissionActive) {
                if (PlayerManager.Instance.CurrentOfficers.Count <= 0) {
                    awayMissionWarningText.transform.parent.gameObject.SetActive(true);
                    awayMissionWarningText.text = string.Format("No officers available");
                    choiceButtons[0].interactable = false;
                }
                else if (PlayerManager.Instance.Crew < EncounterManager.AWAY_MISSION_TEAM_MAX) {
                    awayMissionWarningText.transform.parent.gameObject.SetActive(true);
                    awayMissionWarningText.text = string.Format("WARNING! Not enough Redshirts for a Full Away Team {0}/{1}", PlayerManager.Instance.Crew, EncounterManager.AWAY_MISSION_TEAM_MAX);
                }
            }

            spinnerGameObject.SetActive(false);

            resultGameObject.SetActive(false);
            choiceGameObject.SetActive(!incomingEncounter.BeginTradePost);

            // Captured before Show so the opening transition and its sound play only when the menu
            // was not already on screen, for example not when one encounter follows another.
            bool isDisplayedBeforeShow = IsDisplayed;
            MainPopupUI.Instance.Show();
            Show();

            if (!isDisplayedBeforeShow) {
                TransitionManager.TransitionWithInfo(MainPopupUI.Instance.transform, windowTransInfo, false, UIManager.Instance.OptionsMenu.windowOpenSFX);
            }

            // An encounter with an empty Description has no choice step. Its first outcome found
            // anywhere in the tree is formatted with choice and outcome index 0, and setting
            // _showingDescription makes GoToResults take its first-pass branch.
            if (string.IsNullOrEmpty(encounter.Description)) {
                encounter.dice = OTEncounter.EncouterDice.Normal;
                EncounterManager.Instance.CurrentOutcome = encounter.GetAllChildrenOfTypeRecursively<OTEncounterOutcome>().First();
                outcomeDescription = encounter.GetOutcomeDescription(EncounterManager.Instance.CurrentOutcome.Description, outcomeIndex: 0, choiceIndex: 0);
                _showingDescription = true;
                GoToResults();
            }
        }

        /// <summary>
        /// Always passes during an active away mission. Otherwise it compares the player's stat
        /// named by resourceIcon with requiredResourceAmount: Fuel 3 against a requirement of 5
        /// fails, and equal amounts pass. Stat types other than the four checked always pass.
        /// </summary>
        bool TestChoiceValidity(OTEncounterChoice oTEncounterChoice) {
            if (EncounterManager.Instance.AwayMissionActive) {
                return true;
            }

            switch (oTEncounterChoice.resourceIcon) {
                case StatType.Food: {
                    if (PlayerManager.Instance.Food < oTEncounterChoice.requiredResourceAmount) {
                        return false;
                    }
                    break;
                }

                case StatType.Fuel: {
                    if (PlayerManager.Instance.Fuel < oTEncounterChoice.requiredResourceAmount) {
                        return false;
                    }
                    break;
                }

                case StatType.Crew: {
                    if (PlayerManager.Instance.Crew < oTEncounterChoice.requiredResourceAmount) {
                        return false;
                    }
                    break;
                }

                case StatType.Hull: {
                    if (PlayerManager.Instance.Hull < oTEncounterChoice.requiredResourceAmount) {
                        return false;
                    }
                    break;
                }

                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Binds randomChoices[i] to button i, so the list must have more than i entries. The fade
        /// and the sound both start at delay + spacing * i; with delay 0.5 and spacing 0.2, button
        /// 2 starts at 0.9 s. Invoke takes the sound methods by name, so renaming PlayValidSFX or
        /// PlayInvalidSFX breaks the call.
        /// </summary>
        OTEncounterChoice SetEncounterButton(List<OTEncounterChoice> randomChoices, int i) {
            OTEncounterChoice choice = randomChoices[i];
            choiceButtons[i].data = choice;
            choiceButtons[i].gameObject.SetActive(true);
            choiceButtons[i].image.sprite = OTSettings.GetStatButton(choice.type);
            bool testValid = TestChoiceValidity(choice);
            choiceButtons[i].interactable = testValid;

            EncounterButton encounterButton = choiceButtons[i].GetComponent<EncounterButton>();
            encounterButton.SetResourceIcon(choice.resourceGained, choice.resourceIcon, choice.type);

            // The text is looked up by the choice's index within the encounter, not by its slot,
            // so it stays correct when random picking moves the choice to another button.
            encounterButton.buttonDescription.text = EncounterManager.Instance.CurrentEncounter.GetChoiceButtonText(choice.buttonText, EncounterManager.Instance.CurrentEncounter.IndexOfChoice(choice));

            TransitionInfo buttonTransInfo = OTSettings.GetChoiceTransitionInfo();
            TransitionManager.FadeInCanvasGroup(encounterButton.group, buttonTransInfo.delay + buttonTransInfo.spacing * i, buttonTransInfo.timeToComplete);

            Invoke(testValid ? "PlayValidSFX" : "PlayInvalidSFX", buttonTransInfo.delay + buttonTransInfo.spacing * i);

            return choice;
        }

        public void PlayValidSFX() {
            SoundManager.Play2DClip(buttonAppearSFX, null, SaveLoadManager.SFXVolume);
        }

        public void PlayInvalidSFX() {
            SoundManager.Play2DClip(buttonDisableSFX, null, SaveLoadManager.SFXVolume);
        }

        /// <summary>
        /// Clears data so a hidden button cannot still carry a previous encounter's choice, and
        /// restores the tint to white.
        /// </summary>
        void RefreshButtons() {
            for (int i = 0; i < choiceButtons.Length; ++i) {
                choiceButtons[i].data = null;
                choiceButtons[i].Text = null;
                choiceButtons[i].gameObject.SetActive(false);
                choiceButtons[i].image.color = Color.white;
            }
        }

        /// <summary>
        /// True means the next GoToResults call is the first pass that shows the outcome and
        /// rewards; that pass clears it, so the call after it finishes the encounter.
        /// </summary>
        bool _showingDescription;

        /// <summary>
        /// Hides the choices, shows the chosen choice's description with the officer name in {1},
        /// and stores the formatted outcome text for GoToResults. NONE and Cancel choices skip the
        /// dice. Note that the original outcome types are passed as SetDiceFaces' outcomeList and
        /// the changed ones as its updatedOutcomeList.
        /// </summary>
        internal void ShowEncounterResult(OTEncounterOutcome outcome, OTEncounterChoice choice, OTEncounter encounter, int bonus, int outcomeIndex, List<OTEncounterOutcomeType> outcomeTypes, List<OTEncounterOutcomeType> originalOutcomeTypes) {
            awayMissionWarningText.transform.parent.gameObject.SetActive(false);
            choiceGameObject.SetActive(false);
            spinnerGameObject.SetActive(true);

            EncounterManager.Instance.CurrentOutcome = outcome;

            outcomeDescription = encounter.GetOutcomeDescription(outcome.Description, encounter.IndexOfChoice(choice), choice.IndexOfOutcome(outcome));
            string desc = encounter.GetChoiceDescription(choice.description, encounter.IndexOfChoice(choice));
            string officerName = ColorText(EncounterManager.Instance.AwayMissionActive ? EncounterManager.Instance.AwayMissionOfficer.CustomName : string.Empty);
            desc = string.Format(desc, string.Empty, officerName);

            MainPopupUI.Instance.SetDescription(desc);
            MainPopupUI.Instance.SetImage(encounter.Image);

            Show();
            _showingDescription = true;

            if (choice.type == StatType.NONE || choice.type == StatType.Cancel) {
                GoToResults();
            } else {
                StartCoroutine(SetDiceFaces(choice.type, bonus, outcomeIndex, originalOutcomeTypes, outcomeTypes));
            }
        }

        /// <summary>
        /// Shows the stat and bonus ("+2" for positive values, plain "0" or "-1" otherwise). The
        /// first call builds 20 dice, one per frame, while the spinner is hidden. It then lights
        /// one die per outcome, centered in the grid, and waits for UpdateDiceFaces to finish.
        /// </summary>
        public IEnumerator SetDiceFaces(StatType choiceStatType, int bonus, int outcomeIndex, List<OTEncounterOutcomeType> outcomeList, List<OTEncounterOutcomeType> updatedOutcomeList) {
            spinnerStatImage.sprite = OTSettings.GetStatSprite(choiceStatType);
            spinnerStatText.color = OTSettings.GetStatColor(choiceStatType);
            spinnerStatBonusLabelText.color = spinnerStatText.color;
            if (bonus > 0) {
                spinnerStatText.text = "+" + bonus;
            } else {
                spinnerStatText.text = bonus.ToString();
            }
            this._outcomeIndex = outcomeIndex;

            if (diceGridGroupAnimators == null) {
                CanvasGroup cg = spinnerGameObject.GetComponent<CanvasGroup>();
                cg.alpha = 0f;

                diceGridGroupAnimators = new Animator[20];
                Transform diceGroupTransform = diceGridGroup.transform;
                // mass-instantiate dice
                for (int i = 0; i < 20; ++i) {
                    Animator anim = Instantiate(dicePrefab).GetComponent<Animator>();
                    anim.transform.SetParent(diceGroupTransform);

                    diceGridGroupAnimators[i] = anim;
                    yield return 0;
                }
            }

            // turn on animator for face match
            // parse outcomeList members for count
            int cc = diceGridGroup.transform.childCount;
            // The dice are centered: with 20 children and 6 outcomes, min is 7 and max is 13, so
            // children 7 to 12 are lit. cc must not exceed the 20 animators in the array.
            int min = (cc - outcomeList.Count) / 2;
            int max = cc - min;

            List<Animator> diceFaces = new List<Animator>();

            int onHash = Animator.StringToHash("on");
            int diceStateHash = Animator.StringToHash("dice_state");
            // PDSpeedIndex 0, 1 and 2 give animator speeds 1, 3 and 5.
            float diceSpeed = 1f + ((SaveLoadManager.PDSpeedIndex) * 2f);
            for (int i = 0; i < cc; ++i) {
                Animator img = diceGridGroupAnimators[i];
                img.enabled = true;
                if (i >= min && i < max) {
                    img.SetBool(onHash, true);
                    // Each lit die starts on its original outcome type; diceFaces.Count is the
                    // running outcome index, so dice and outcomes stay in the same order.
                    img.SetInteger(diceStateHash, (int)outcomeList[diceFaces.Count]);
                    diceFaces.Add(img);
                    img.speed = diceSpeed;
                } else {
                    img.SetBool(onHash, false);
                    img.SetInteger(diceStateHash, 0);
                }
            }
            // When min is odd (for example 20 children and 5 outcomes give min 7), the first lit
            // die is moved one place earlier among its siblings.
            if (min % 2 == 1) {
                diceFaces[0].transform.SetSiblingIndex(diceFaces[0].transform.GetSiblingIndex() - 1);
            }

            // Payload for every ShowGoodFlash message sent during the roll, with a value of -1.
            FlashOutcomeResult flash = new FlashOutcomeResult() {
                target = OutcomeTarget.Reward,
                stat = choiceStatType,
                value = -1
            };

            // run dice roller
            yield return StartCoroutine(UpdateDiceFaces(diceFaces, bonus, outcomeList, updatedOutcomeList, flash));
        }

        /// <summary>
        /// Advances rollerState. On ENGAGE it disables the button for the roll. On the second call,
        /// made by UpdateDiceFaces at the end, it re-enables the button as CONTINUE and moves the
        /// click from BeginOrSkipRoll to GoToResults. Any later call matches no case.
        /// </summary>
        public void BeginOrSkipRoll() {
            Text text = spinnerButton.GetComponentInChildren<Text>();
            ++rollerState;
            switch (rollerState) {
                case 1: {
                    spinnerButton.interactable = false;
                    break;
                }
                case 2: {
                    spinnerButton.interactable = true;
                    text.text = "CONTINUE";
                    spinnerButton.onClick.RemoveListener(BeginOrSkipRoll);
                    spinnerButton.onClick.AddListener(GoToResults);
                    break;
                }
            }
        }

        /// <summary>
        /// Phases: wait for the fade and the ENGAGE click, show dice whose outcome changed and take
        /// bonus points off for them, bounce a light across the dice, then land on _outcomeIndex
        /// with a sound and blinks.
        /// </summary>
        IEnumerator UpdateDiceFaces(List<Animator> dice, int bonus, List<OTEncounterOutcomeType> originalList, List<OTEncounterOutcomeType> updatedList, FlashOutcomeResult flash) {
            rollerState = 0;
            // GoToResults is removed before BeginOrSkipRoll is added, so a CONTINUE listener left
            // from the previous roll cannot fire on this roll's first click.
            spinnerButton.onClick.RemoveListener(GoToResults);
            spinnerButton.onClick.AddListener(BeginOrSkipRoll);
            Text buttonText = spinnerButton.GetComponentInChildren<Text>();
            buttonText.text = "ENGAGE!";

            TransitionInfo frameInfo = OTSettings.GetFramingFadeInfo();

            CanvasGroup cg = spinnerGameObject.GetComponent<CanvasGroup>();
            TransitionManager.FadeInCanvasGroup(cg, frameInfo.delay, frameInfo.timeToComplete);

            // allow prep animations before starting
            while (!cg.interactable) {
                yield return 0f;
            }

            // await initiation
            while (rollerState == 0) {
                // Nothing rolls until BeginOrSkipRoll moves rollerState off 0.
                yield return 0;
            }

            yield return new WaitForSeconds(probabilityDriveAnimationInfo.initialDelay);

            int diceStateHash = Animator.StringToHash("dice_state");
            // First pass, from last to first. It skips unchanged dice and any die going from a
            // non-Failure to CriticalSuccess. Every other changed die shows its real type during
            // an away mission, or state 3 otherwise. Each costs one bonus point unless it became
            // AwayMissionRedShirtSuccess; for example, a bonus of 2 with two such dice reads "+1"
            // and then "0".
            for (int i = originalList.Count - 1; i >= 0; --i) {
                if (originalList[i] == updatedList[i] || (originalList[i] != OTEncounterOutcomeType.Failure && updatedList[i] == OTEncounterOutcomeType.CriticalSuccess)) {
                    continue;
                }

                if (EncounterManager.Instance.AwayMissionActive) {
                    dice[i].SetInteger(diceStateHash, (int)updatedList[i]);
                } else {
                    dice[i].SetInteger(diceStateHash, 3); // green for, yeah
                }
                
                if (updatedList[i] != OTEncounterOutcomeType.AwayMissionRedShirtSuccess) {
                    bonus -= 1;
                    Messenger.Send("ShowGoodFlash", flash);
                }

                spinnerStatText.text = bonus == 0 ? "0" : "+" + bonus;

                // Sounds and pauses play only while rollerState is 1.
                if (rollerState == 1) {
                    if (updatedList[i] == OTEncounterOutcomeType.CriticalSuccess) {
                        SoundManager.Play2DClip(probabilityDriveAnimationInfo.critBoopSFXClip, null, SaveLoadManager.SFXVolume);
                    } else {
                        SoundManager.Play2DClip(probabilityDriveAnimationInfo.boopSFXClip, null, SaveLoadManager.SFXVolume);
                    }

                    yield return new WaitForSeconds(probabilityDriveAnimationInfo.transitionDelay);
                }
            }

            // in case Redshirt are unable to survive
            for (int i = originalList.Count - 1; i >= 0 && !EncounterManager.Instance.AwayMissionActive; --i) {
                // Second pass, only outside away missions. It sets the real face on every changed
                // die whose new type is not Success, which includes dice the first pass showed as
                // state 3, and each one costs another bonus point.
                if (originalList[i] == updatedList[i] || updatedList[i] == OTEncounterOutcomeType.Success) {
                    continue;
                }

                dice[i].SetInteger(diceStateHash, (int)updatedList[i]);
                bonus -= 1;
                Messenger.Send("ShowGoodFlash", flash);
                spinnerStatText.text = bonus == 0 ? "0" : "+" + bonus;

                if (rollerState == 1) {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.critBoopSFXClip, null, SaveLoadManager.SFXVolume);
                    yield return new WaitForSeconds(probabilityDriveAnimationInfo.transitionDelay);
                }
            }

            yield return new WaitForSeconds(probabilityDriveAnimationInfo.preRandomizationDelay);

            for (int i = 0; i < dice.Count; ++i) {
                dice[i].SetBool("on", false);
            }

            // The number of steps to walk before stopping: speed index 1 divides it by 3, and
            // speed index 2 sets it to 1.
            int startBleeps = probabilityDriveAnimationInfo.randomizerRange.RandomInt;
            switch (SaveLoadManager.PDSpeedIndex) {
                case 1:
                    Debug.Log("Dividing bleeps.");
                    startBleeps /= 3;
                    break;

                case 2:
                    Debug.Log("LIGHT SPEED BLEEPS.");
                    startBleeps = 1;
                    break;
            }
            int bleeps = 0;
            int index = 0;
            int penultimateIndex;
            // penultimateIndex is the die the walk visits just before the target: last die gives
            // count-2, die 0 gives 1, even targets take -2 and odd targets +2. For example, target
            // 4 gives 2 and target 3 gives 5.
            if (_outcomeIndex == dice.Count - 1) {
                penultimateIndex = dice.Count - 2;
            } else if (_outcomeIndex == 0) {
                penultimateIndex = 1;
            } else if (_outcomeIndex % 2 == 0) {
                penultimateIndex = _outcomeIndex - 2;
            } else {
                penultimateIndex = _outcomeIndex + 2;
            }
            AnimationCurve chosenCurve = probabilityDriveAnimationInfo.randomizerTimingCurve[UnityEngine.Random.Range(0, probabilityDriveAnimationInfo.randomizerTimingCurve.Length)];

            // Two phases. With testLeap false, the walk runs silently from 0, counting steps in
            // testCount until it reaches penultimateIndex after at least startBleeps steps.
            // startBleeps then becomes that count, and the visible walk restarts from index 0.
            bool testLeap = false;
            int testCount = 0;
            while (true) {
                if (bleeps++ >= startBleeps && index == penultimateIndex) {
                    break;
                }
                // The visible walk is skipped unless the roll is still in state 1 and the speed
                // index is below 2.
                if (!(rollerState == 1 && SaveLoadManager.PDSpeedIndex < 2)) {
                    break;
                }

                // Even indexes move up by 2 and odd ones down by 2, clamped to the ends. With 6
                // dice the walk goes 0, 2, 4, 5, 3, 1, 0, so it climbs the even dice and comes
                // back down the odd ones.
                if (index % 2 == 0) {
                    index += 2;
                } else {
                    index -= 2;
                }
                if (index < 0) {
                    index = 0;
                } else if (index >= dice.Count) {
                    index = dice.Count - 1;
                }

                index %= dice.Count;

                if (!testLeap) {
                    if (index == penultimateIndex && bleeps >= startBleeps) {
                        bleeps = 0;
                        startBleeps = testCount;
                        testLeap = true;
                        index = 0;
                        Debug.Log("TESTED TO:  " + startBleeps);
                    }
                    ++testCount;
                } else {
                    dice[index].SetBool("on", true);
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.boopSFXClip, null, SaveLoadManager.SFXVolume);

                    // The curve maps progress bleeps/startBleeps from 0 to 1 onto the wait for
                    // each step, so the chosen curve sets how the bouncing speeds up or slows
                    // down.
                    float value = chosenCurve.Evaluate(Mathf.InverseLerp(0, startBleeps, bleeps));
                    yield return new WaitForSeconds(value);

                    dice[index].SetBool("on", false);

                    if (startBleeps > 1000) {
                        break;
                    }
                }
            }

            SoundManager.Play2DClip(probabilityDriveAnimationInfo.boopSFXClip, null, SaveLoadManager.SFXVolume);

            // The walk ends on penultimateIndex, which is one step from the target, and this
            // lights the target itself.
            dice[_outcomeIndex].SetBool("on", true);

            int blinkCount = probabilityDriveAnimationInfo.endingBlinks;

            switch (updatedList[_outcomeIndex]) {
                case OTEncounterOutcomeType.CriticalFailure: {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.criFailSFX, null, SaveLoadManager.SFXVolume);
                }
                break;

                case OTEncounterOutcomeType.CriticalSuccess: {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.critSuccessSFX, null, SaveLoadManager.SFXVolume);
                }
                break;

                case OTEncounterOutcomeType.Failure: {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.failSFX, null, SaveLoadManager.SFXVolume);
                }
                break;

                case OTEncounterOutcomeType.Success: {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.successSFX, null, SaveLoadManager.SFXVolume);
                }
                break;

                default: {
                    SoundManager.Play2DClip(probabilityDriveAnimationInfo.redShirtSFX, null, SaveLoadManager.SFXVolume);
                }
                break;

            }
            // Alternates the target die; with endingBlinks 3 it goes on, off, on, so an odd count
            // leaves it lit.
            while (blinkCount-- > 0) {
                dice[_outcomeIndex].SetBool("on", blinkCount % 2 == 0);
                yield return new WaitForSeconds(probabilityDriveAnimationInfo.endingBlinkDelay);
            }

            // in case the player has clicked
            if (rollerState != 2) {
                BeginOrSkipRoll();
            }
        }

        /// <summary>
        /// First pass (_showingDescription set): shows the outcome text, rolls rewards, and lets
        /// equipment change the effects. When there is nothing to show and no text, it calls itself
        /// at once for the second pass. Second pass: hands the results to EncounterManager, with no
        /// delay if the outcome branches, then ends the encounter.
        /// </summary>
        public void GoToResults() {
            spinnerGameObject.SetActive(false);
            resultGameObject.SetActive(true);
            choiceGameObject.SetActive(false);
            if (_showingDescription) {
                _showingDescription = false;
                MainPopupUI.Instance.SetDescription(outcomeDescription);
                List<OutcomeEffect> onEncounterExitTypes;
                // Rewards are rolled from the pool first, then the outcome's fixed effects are
                // appended, and then each equipped item may change the whole list.
                EncounterManager.Instance.CurrentOutcome.rewardPool.GetRewards(out rewardedItems, out onEncounterExitTypes);
                onEncounterExitTypes.AddRange(EncounterManager.Instance.CurrentOutcome.OutcomeEffects);
                for (int i = 0; i < PlayerManager.Instance.CurrentEquipment.Count; ++i) {
                    PlayerManager.Instance.CurrentEquipment[i].ModifyReward(onEncounterExitTypes);
                }

                movingOnButton.interactable = false;

                // Needs outcomeDict in place before CheckForRedshirtDeaths, which reads it to fill
                // the description placeholders.
                outcomeDict = Effects.ParseAndSetImages(onEncounterExitTypes, rewardedItems, OTSettings.GetDice(EncounterManager.Instance.CurrentEncounter.dice));
                CheckForRedshirtDeaths();

                if (outcomeDict.Count <= 0 && rewardedItems.Count <= 0) {
                    encounterEffectObject.SetActive(false);
                    if (string.IsNullOrEmpty(outcomeDescription)) {
                        GoToResults();
                    }
                } else {
                    encounterEffectObject.SetActive(true);
                }
            } else {
                // in case fadeOut is queued
                TransitionManager.Instance.StopAllCoroutines();

                // The second pass also disables moving on, so the player cannot trigger it twice
                // while ParseResults runs.
                movingOnButton.interactable = false;
                EncounterManager.Instance.ParseResults(
                    EncounterManager.Instance.CurrentOutcome.HasBranch ? 0f : TransitionManager.defaultDelay, 
                    outcomeDict, 
                    rewardedItems, 
                    false
                );

                TrackingManager.TestSteamAchievement(EncounterManager.Instance.CurrentOutcome.steamAchievementID);

                EncounterManager.Instance.OnEncounterFinished();
            }
        }

        /// <summary>
        /// Each path calls UpdateOutcomeDescriptionText exactly once. Only a Crew change aimed at
        /// the away-mission officer, with redshirts on the team, picks a random redshirt as
        /// DeadRedshirt and names it in {0}.
        /// </summary>
        private void CheckForRedshirtDeaths() {
            if (outcomeDict.ContainsKey(OutcomeTarget.AwayMissionOfficer) && outcomeDict[OutcomeTarget.AwayMissionOfficer].ContainsKey(StatType.Crew)) {
                if (EncounterManager.Instance.currentRedShirtList != null && EncounterManager.Instance.currentRedShirtList.Count > 0) {
                    EncounterManager.Instance.DeadRedshirt = EncounterManager.Instance.currentRedShirtList[UnityEngine.Random.Range(0, EncounterManager.Instance.currentRedShirtList.Count)];
                    UpdateOutcomeDescriptionText(EncounterManager.Instance.DeadRedshirt.Value.name);
                } else {
                    UpdateOutcomeDescriptionText(string.Empty);
                }
            } else {
                UpdateOutcomeDescriptionText(string.Empty);
            }
        }

        /// <summary>
        /// Does nothing while a gravestone is already shown. The game-over listener is added only
        /// when asked for, and OnGravestoneClose removes it again, so it fires once per gravestone
        /// shown this way.
        /// </summary>
        internal void ShowGraveStone(string graveName, string causeOfDeath, bool showGameOverOnClose = false) {
            if (gravestoneGameObject.gameObject.activeSelf) {
                return;
            }

            UIManager.Instance.StarMap.OnShowGravestone();
            MainPopupUI.Instance.Setup(string.Empty, string.Empty, null);

            gravestoneGameObject.SetActive(true);
            graveStoneName.text = graveName;
            graveStoneText.text = causeOfDeath;

            if (showGameOverOnClose) {
                OTButton btn = gravestoneGameObject.GetComponentInChildren<OTButton>();
                btn.onClick.AddListener(OnGravestoneClose);
            }
        }

        /// <summary>
        /// Sends GameOver first, then removes its own listener so the next gravestone close does
        /// not end the game again.
        /// </summary>
        public void OnGravestoneClose() {
            Messenger.Send("GameOver", "Mission failed...", false);

            OTButton btn = gravestoneGameObject.GetComponentInChildren<OTButton>();
            if (btn != null) {
                btn.onClick.RemoveListener(OnGravestoneClose);
            }
        }
    }
}
