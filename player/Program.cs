// The start: the host's part of running the game. No scene files exist, so each scene of the build is registered
// as code that creates its root objects (1 = the main game, 2 = the credits); then the console is handed to the
// engine stand-in's player loop, which loads scene 1.
using System;
using System.Collections.Generic;
using System.Reflection;
using LanleVan.Gameplay.OrionTrail.Game;
using LanleVan.Gameplay.OrionTrail.UI;
using LanleVan.OrionTrail;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public const int MainScene = 1;
        public const int CreditsScene = 2;

        public static int Main(string[] args)
        {
            RegisterScenes();
            return UnityEngine.Player.Run(MainScene, Console.In, Console.Out);
        }

        public static void RegisterScenes()
        {
            UnityEngine.Player.RegisterScene(MainScene, "Game", CreateMainScene);
            UnityEngine.Player.RegisterScene(CreditsScene, "Credits", CreateCreditsScene);
        }

        static void CreateMainScene()
        {
            UnityEngine.Player.SceneObject("Music", typeof(AudioSource), typeof(OrionTrailMusic));
            UnityEngine.Player.SceneObject("Steam", typeof(OTSteamScript));
            UnityEngine.Player.SceneObject("ColorFlash", typeof(ColorFlashBehaviour));
            MainApplication app = UnityEngine.Player.SceneObject("MainApplication", typeof(MainApplication)).GetComponent<MainApplication>();

            // The trade post's panels, one per resource, as the scene lays them out.
            StatType[] resources = { StatType.Food, StatType.Fuel, StatType.Crew, StatType.Hull };
            ResourceSelectorPanel[] panels = new ResourceSelectorPanel[resources.Length];
            for (int i = 0; i < resources.Length; i++)
            {
                GameObject panel = new GameObject(resources[i] + "Panel");
                panel.transform.SetParent(app.ResourceSelector.transform, false);
                panels[i] = panel.AddComponent<ResourceSelectorPanel>();
                panels[i].stats = resources[i];
                panels[i].buyButton.GetComponentInChildren<Text>().text = "Buy " + resources[i];
                panels[i].buyButton.onClick.AddPersistentListener(app.ResourceSelector, "IncreaseStat", panels[i]);
                panels[i].sellButton.GetComponentInChildren<Text>().text = "Sell " + resources[i];
                panels[i].sellButton.onClick.AddPersistentListener(app.ResourceSelector, "DecreaseStat", panels[i]);
            }
            app.ResourceSelector.resourcePanels = panels;
            // The launch leaves the trade post, and its trades are weighed against the HUD's resources.
            app.ResourceSelector.leaveButton.onClick.AddPersistentListener(app.ResourceSelector, "OnLaunchPressed");
            app.ResourceSelector.referencedStatPanel = app.MainMenu.statPanel;
            // The rename screen's confirm button stores the typed name.
            NewButton(app.CustomNameUI.transform, "confirmButton").onClick.AddPersistentListener(app.CustomNameUI, "OnConfirmClicked");
            LayOutMainMenu(app.MainMenu);
            LayOutGameOverScreen(app.GameOverScreen);
            WireOptions(app.OptionsMenu, app.TitleMenuUI);
            LayOutPlanetCard(app.StarMapManager);
            LayOutPlanet(app.StarMapManager.defaultPlanet);

            // The star map's first child holds the map's planets and ticks.
            GameObject mapContent = Child(app.StarMapManager.transform, "MapContent");
            mapContent.transform.SetAsFirstSibling();

            // The out-of-fuel call for help and its distress signal are hidden until the fuel runs out; the call sends the signal.
            app.StarMapManager.noFuelBtn.gameObject.SetActive(false);
            app.StarMapManager.noFuelBtn.onClick.AddPersistentListener(app.StarMapManager, "OnSOSActivated");
            SceneField<GameObject>(app.StarMapManager, "noFuelSOS").SetActive(false);
            // Setting off again after an encounter on the way, the ship holds still a second, then pays for the stretch it broke off.
            typeof(StarMapManager).GetField("defaultFreezeDelay", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(app.StarMapManager, -1f);
            LayOutBridge(app.BridgeManager);
            LayOutChoiceButtons(app.EncounterUI);
            LayOutSpinnerAndResults(app.EncounterUI);
            LayOutGravestone(app.EncounterUI, app.StarMapManager);
            SetUpProbabilityDrive(app.EncounterUI);
        }

        // The dice roller's timing: some twenty bleeps, slowing down towards the end.
        static void SetUpProbabilityDrive(EncounterUI encounter)
        {
            ProbabilityDriveAnimationInfo drive = SceneField<ProbabilityDriveAnimationInfo>(encounter, "probabilityDriveAnimationInfo");
            drive.randomizerRange = new ClampedInt(15, 25, 20);
            drive.randomizerTimingCurve = new[] { AnimationCurve.Linear(0f, 0.02f, 1f, 0.2f) };
        }

        // Each choice button sits in the choices' group, carries its icons on panels of their own, and answers a click with the choice.
        static void LayOutChoiceButtons(EncounterUI encounter)
        {
            foreach (OTButton button in encounter.choiceButtons)
            {
                button.transform.SetParent(encounter.choiceGameObject.transform, false);
                EncounterButton choice = button.gameObject.AddComponent<EncounterButton>();
                Panel(choice.resourceTargetImage.transform, "targetPanel");
                Transform gain = Panel(choice.resourceGainImage.transform, "gainPanel");
                choice.resourcePlusImage.transform.SetParent(gain, false);
                button.onClick.AddPersistentListener(encounter, "OnChoiceButtonClick", button);
            }
            OTButton movingOn = SceneField<OTButton>(encounter, "movingOnButton");
            movingOn.onClick.AddPersistentListener(encounter, "GoToResults");
        }

        // The dice roller's button and figures sit in the spinner's group, and the outcome's effects and moving-on button in the results' group,
        // so each hides with its group, as at a trade post.
        static void LayOutSpinnerAndResults(EncounterUI encounter)
        {
            foreach (string name in new[] { "spinnerButton", "spinnerStatImage", "spinnerStatBonusLabelText", "spinnerStatText", "diceGridGroup" })
                SceneField<Component>(encounter, name).transform.SetParent(encounter.spinnerGameObject.transform, false);
            SceneField<GameObject>(encounter, "encounterEffectObject").transform.SetParent(encounter.resultGameObject.transform, false);
            encounter.Effects.transform.SetParent(encounter.resultGameObject.transform, false);
            SceneField<OTButton>(encounter, "movingOnButton").transform.SetParent(encounter.resultGameObject.transform, false);
        }

        // The gravestone shows over the screen when someone dies, in an encounter or on the way: hidden until then, with its name and epitaph, and a
        // button that closes it and lets the ship fly on.
        static void LayOutGravestone(EncounterUI encounter, StarMapManager starMap)
        {
            GameObject stone = encounter.gravestoneGameObject;
            stone.transform.SetParent(encounter.transform.parent, false);
            encounter.graveStoneName.transform.SetParent(stone.transform, false);
            encounter.graveStoneText.transform.SetParent(stone.transform, false);
            GameObject close = Child(stone.transform, "gravestoneButton");
            OTButton button = close.AddComponent<OTButton>();
            button.onClick.AddPersistentListener(stone, "SetActive", false);
            button.onClick.AddPersistentListener(starMap, "OnCloseGraveStone");
            stone.SetActive(false);
        }

        // A private field that the scene fills and the start reaches into.
        static T SceneField<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        // An empty object of the canvas under a parent.
        static GameObject Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        static Transform Panel(Transform content, string name)
        {
            GameObject panel = Child(content.parent, name);
            content.SetParent(panel.transform, false);
            return panel.transform;
        }

        // The bridge's captain and three officer seats, each able to show a body of every race, and a body for each of the ten crew it seats.
        static void LayOutBridge(BridgeManager bridge)
        {
            UnityEngine.Player.Layout(bridge, "redShirtGameObjects", 10);
            GameObject[] bodies = new GameObject[Enum.GetValues(typeof(VisualOfficerRace)).Length];
            for (int i = 0; i < bodies.Length; i++)
            {
                bodies[i] = Prefab<Image>(((VisualOfficerRace)i).ToString());
                bodies[i].AddComponent<Animator>();
            }
            bridge.captainLocator.Prefabs = bodies;
            foreach (OfficerUILocator seat in UnityEngine.Player.Layout(bridge, "officerLocators", 3))
                seat.Prefabs = bodies;
        }

        // A planet card's three threat markers sit in a group inside a panel.
        static void LayOutPlanetCard(StarMapManager starMap)
        {
            PlanetCard card = SceneField<PlanetCard>(starMap, "planetCardPrefab");
            GameObject panel = Child(card.transform, "threatPanel");
            GameObject group = Child(panel.transform, "threats");
            UnityEngine.Player.Layout(card, "difficultyImages", 3, group);

            // Its "set course" button, and a cancel button beside it, on the panel that a click on the planet opens.
            card.setCourseGameObject.transform.SetParent(card.descriptionPanel, false);
            Button setCourse = card.setCourseGameObject.AddComponent<Button>();
            setCourse.onClick.AddPersistentListener(card, "TravelTo");
            NewButton(card.descriptionPanel, "cancelCourseButton").onClick.AddPersistentListener(card, "CancelTravel");
        }

        // A planet is its own button, which the star map disables where the ship cannot go; it is named as uncharted until the ship sees it.
        static void LayOutPlanet(Planet planet)
        {
            UnityEngine.Object.DestroyImmediate(SceneField<OTButton>(planet, "button").gameObject);
            typeof(Planet).GetField("button", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(planet, planet.gameObject.AddComponent<OTButton>());
            planet.displayName = "Planet";
            planet.displayDescription = "A world on the ship's route.";
            planet.mysteryDisplayName = "Uncharted planet";
            planet.mysteryDescription = "Nothing is known of it yet.";
        }

        // A button of the canvas under a parent, without a label.
        static Button NewButton(Transform parent, string name)
        {
            return Child(parent, name).AddComponent<Button>();
        }

        // A prefab as the scene references it: an inactive object carrying the component.
        static GameObject Prefab<T>(string name) where T : Component
        {
            GameObject prefab = UnityEngine.Player.SceneObject(name);
            prefab.SetActive(false);
            prefab.AddComponent<T>();
            return prefab;
        }

        // The credits: one section of text that scrolls up from below the screen and out at the top.
        static void CreateCreditsScene()
        {
            CreditsBehaviour credits = UnityEngine.Player.SceneObject("Credits", typeof(CreditsBehaviour)).GetComponent<CreditsBehaviour>();
            credits.speed = 100f;
            GameObject section = Child(credits.transform, "thanks");
            section.SetActive(false);
            Child(section.transform, "Text").AddComponent<Text>().text = "Thanks for playing";
            CreditElement element = section.AddComponent<CreditElement>();
            element.endPoint = 425f;
            // The last section has no next one to start, so its midPoint lies beyond its endPoint.
            element.midPoint = float.PositiveInfinity;
            credits.creditSections = new[] { element };
        }

        // The options' controls answer as the scene wires them.
        static void WireOptions(OptionsMenu options, TitleMenuUI title)
        {
            options.sfxSlider.onValueChanged.AddPersistentListener(options, "AdjustSFXVolume", options.sfxSlider);
            options.bgmSlider.onValueChanged.AddPersistentListener(options, "AdjustBGMVolume", options.bgmSlider);
            options.fullScreenToggle.onValueChanged.AddPersistentListener(options, "OnToggleFullscreen");
            options.mainMenuBtn.onClick.AddPersistentListener(options, "OnReturnToMainMenu");
            options.resetSaveDataBtn.onClick.AddPersistentListener(options, "ShowResetDataConfirmation");
            options.pdSpeedLabels = new[] { "Slow", "Normal", "Fast" };
            options.pdBtnMinus.onClick.AddPersistentListener(options, "AdjustProbabilityDriveSpeed", -1);
            options.pdBtnPlus.onClick.AddPersistentListener(options, "AdjustProbabilityDriveSpeed", 1);

            // The close button saves and hides them; the arrows beside the resolution step through the screen's resolutions.
            NewButton(options.transform, "closeButton").onClick.AddPersistentListener(options, "OnRequestHide");
            NewButton(options.transform, "previousResolutionButton").onClick.AddPersistentListener(options, "PreviousResolution");
            NewButton(options.transform, "nextResolutionButton").onClick.AddPersistentListener(options, "NextResolution");

            // The reset asks first: its confirmation is hidden until then.
            NewButton(options.resetDataConfirmationGroup.transform, "resetConfirmButton").onClick.AddPersistentListener(options, "OnResetDataConfirm");
            options.resetDataConfirmationGroup.gameObject.SetActive(false);

            // So does the exit: the confirmation's yes sends the message it was shown with, and its no hides it.
            NewButton(options.transform, "exitButton").onClick.AddPersistentListener(options, "ShowConfirmationWindow", "OnExitGame");
            NewButton(options.confirmationGroup.transform, "confirmYesButton").onClick.AddPersistentListener(options, "OnConfirmationWindowConfirm");
            NewButton(options.confirmationGroup.transform, "confirmNoButton").onClick.AddPersistentListener(options, "OnConfirmationWindowCancel");
            options.confirmationGroup.gameObject.SetActive(false);

            // The title screen opens the options, the only place that offers the reset.
            NewButton(title.transform, "optionsButton").onClick.AddPersistentListener(options, "Show");
        }

        // The game over screen's figures, each a line of text that the run's count fills in, and its button.
        static void LayOutGameOverScreen(GameOverScreen screen)
        {
            string[][] figures = { new[] { "spaceEncounterText", "Space encounters: {0}" }, new[] { "awayMissionsText", "Away missions: {0}" },
                new[] { "eventText", "Events: {0}" }, new[] { "gravesText", "Graves: {0}" } };
            foreach (string[] figure in figures)
                SceneField<Text>(screen, figure[0]).text = figure[1];
            // The resources gained and lost and the deaths, each a number in the order the run's count writes them.
            string[] values = { "gainedFood", "gainedCrew", "gainedFuel", "gainedHull", "lostFood", "lostCrew", "lostFuel", "lostHull", "redshirtDeaths", "officerDeaths" };
            List<Text> valueTextFields = SceneField<List<Text>>(screen, "valueTextFields");
            foreach (string value in values)
                valueTextFields.Add(Child(screen.transform, value).AddComponent<Text>());

            // One casualty's name and epitaph in the scrolling obituary, copied for each redshirt lost.
            GameObject casualty = Child(screen.orbituaryFitter, "casualty");
            Child(casualty.transform, "casualtyName").AddComponent<Text>();
            Child(casualty.transform, "casualtyEpitaph").AddComponent<Text>();
            SceneField<List<GameObject>>(screen, "orbituaryCasualtyNameSets").Add(casualty);

            // Its one button carries on: to the main scene again, or to the credits.
            GameObject next = Child(screen.transform, "continueButton");
            next.AddComponent<OTButton>();
        }

        // The HUD's slots: the captain and three officers with their hearts, and the equipment.
        static void LayOutMainMenu(MainMenu menu)
        {
            GameObject officerCard = Prefab<OfficerCard>("OfficerCard");
            GameObject equipmentCard = Prefab<EquipmentCard>("EquipmentCard");
            foreach (UILocator locator in UnityEngine.Player.Layout(menu, "cardLocators", 4))
                locator.Prefabs = new[] { officerCard };
            foreach (OfficerPortraitHealth portrait in UnityEngine.Player.Layout(menu, "officerPortraits", 4))
                UnityEngine.Player.Layout(portrait, "health", 3, portrait.officerImage.gameObject);
            foreach (UILocator locator in UnityEngine.Player.Layout(menu, "equipmentCardLocators", 3))
                locator.Prefabs = new[] { equipmentCard };
            UnityEngine.Player.Layout(menu, "equipmentPortraits", 3);

            // Its buttons open the options in the game, and open and close the crew and the equipment panels.
            NewButton(menu.transform, "gameOptionsButton").onClick.AddPersistentListener(menu, "ShowOptionsFromGame");
            NewButton(menu.transform, "crewButton").onClick.AddPersistentListener(menu, "OnRosterPanelToggle", true);
            NewButton(menu.transform, "equipmentButton").onClick.AddPersistentListener(menu, "OnRosterPanelToggle", false);

            // The static noise between the bridge and the away team shows on a panel of its own.
            Transform noise = SceneField<Transform>(menu, "staticTransform");
            GameObject noisePanel = Child(menu.transform, "staticPanel");
            noise.SetParent(noisePanel.transform, false);
            noisePanel.SetActive(false);

            // The away team's display: the officer's spot and one per redshirt, each redshirt with a body of its own, their names, and the officer's picture on a panel with the hearts; all hidden until a team goes down.
            AwayMissionDisplay away = menu.awayMissionDisplay;
            GameObject officerPanel = Child(away.teleporterGameObject.transform, "officerPanel");
            away.officerImage.transform.SetParent(officerPanel.transform, false);
            GameObject[] redshirts = new GameObject[EncounterManager.AWAY_MISSION_TEAM_MAX];
            for (int i = 0; i < redshirts.Length; i++)
            {
                redshirts[i] = Prefab<Image>("Redshirt" + i);
                redshirts[i].AddComponent<Animator>();
            }
            foreach (OfficerUILocator spot in UnityEngine.Player.Layout(away, "redShirtImageComponents", redshirts.Length + 1, away.teleporterGameObject))
                spot.Prefabs = redshirts;
            UnityEngine.Player.Layout(away, "redShirtUISets", redshirts.Length, away.redShirtNamePanel);
            UnityEngine.Player.Layout(away, "hearts", 3, away.officerImage.gameObject);
            away.teleporterGameObject.SetActive(false);
            away.redShirtNamePanel.SetActive(false);
        }
    }
}
