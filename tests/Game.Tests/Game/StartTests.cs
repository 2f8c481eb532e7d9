using System;
using System.Linq;
using LanleVan.Framework.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    public class StartTests : IDisposable
    {
        public StartTests()
        {
            Player.Reset();
            Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", null);
            UnityEngine.Random.InitState(3);
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Initialize();
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.createAndStoreDefault();
            LanleVan.OrionTrail.Game.MainApplication.goToLevelSelect = false;
            global::Host.Program.RegisterScenes();
            Player.Load(global::Host.Program.MainScene);
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
            Player.Reset();
        }

        static string Run(params string[] commands)
        {
            string screen = "";
            foreach (string command in commands) screen = Player.Execute(command);
            return screen;
        }

        [Fact]
        public void ANewGameRunsFromTheTitleToTheOpeningTradePost()
        {
            Assert.Contains("[Text] pressAnyKeyText: Press any key", Run("wait 1"));
            string missions = Run("key Space", "click playButton");
            Assert.Contains("[Button] Mission0_KeplerGate", missions);
            Assert.DoesNotContain("[Button] playButton", missions);

            string captains = Run("click Mission0_KeplerGate");
            string captain = captains.Split('\n').First(l => l.StartsWith("[Button] Captain_")).Substring(9);
            Assert.Equal(3, captains.Split('\n').Count(l => l.StartsWith("[Button] Captain_")));

            Assert.Contains("[Text] heading: Name your captain", Run("click " + captain, "click " + captains.Split('\n').Last(l => l.StartsWith("[Button] Captain_")).Substring(9)));
            string officers = Run("type field Vega", "click confirmButton");
            string[] picks = officers.Split('\n').Where(l => l.StartsWith("[Button] Officer_")).Select(l => l.Substring(9)).ToArray();
            Assert.Equal(9, picks.Length);
            foreach (string officer in picks.Take(3)) Run("click " + officer, "click " + picks[3], "click confirmButton");

            string tradePost = Run("wait 15");
            Assert.Contains("[Text] creditsText: 20", tradePost);
            Assert.Contains("[Text] title: Launch Depot", tradePost);
            Assert.Equal(3, LanleVan.OrionTrail.Game.PlayerManager.Instance.CurrentOfficers.Count);
            Assert.Equal("Vega", LanleVan.OrionTrail.Game.PlayerManager.Instance.CurrentCaptain.CustomName);
            int fuel = LanleVan.OrionTrail.Game.PlayerManager.Instance.Fuel;
            Assert.Contains("[Text] value: Fuel: ", tradePost);

            string bought = Run("click \"Buy Fuel\"");
            Assert.Equal(fuel + 1, LanleVan.OrionTrail.Game.PlayerManager.Instance.Fuel);
            Assert.Contains("[Text] creditsText: 19", bought);
            Assert.Contains("[Text] creditsText: 23", Run("click \"Sell Crew\"", "click \"Sell Crew\"", "click \"Sell Crew\"", "click \"Sell Crew\""));
            Assert.Equal(6, LanleVan.OrionTrail.Game.UIManager.Instance.Bridge.redShirtGameObjects.Count(body => body.activeSelf));
            Assert.StartsWith("no control named", Run("click leaveButton"));
            Run("click \"Sell Crew\"", "click \"Sell Crew\"");
            Assert.StartsWith("no control named", Run("click \"Sell Crew\""));
        }

        static void ReachTheTradePost(string mission = "Mission0_KeplerGate")
        {
            Run("wait 1", "key Space", "click playButton", "click " + mission);
            string offered = Run("click Captain_MaraVoss", "click confirmButton");
            foreach (string officer in offered.Split('\n').Where(l => l.StartsWith("[Button] Officer_")).Select(l => l.Substring("[Button] ".Length)).Take(3).ToArray())
                Run("click " + officer, "click confirmButton");
            Run("wait 15");
        }

        [Fact]
        public void AfterTheTradePostTheShipTravelsToAnEncounterAndOnAgain()
        {
            ReachTheTradePost();
            for (int credit = 0; credit < 20; credit++) Run("click \"Buy Food\"");
            Run("click leaveButton", "wait 3");
            Assert.Equal(LanleVan.OrionTrail.Game.GameManager.GameState.Traveling, LanleVan.OrionTrail.Game.GameManager.Instance.FSM.CurrentState);

            int fuelBefore = LanleVan.OrionTrail.Game.PlayerManager.Instance.Fuel;
            string panel = Run("click \"defaultPlanet(Clone)\"");
            Assert.Contains("[Button] setCourseGameObject", panel);
            Assert.Contains("[Text] Name: Uncharted planet", panel);
            panel = Run("click cancelCourseButton");
            Assert.DoesNotContain("[Button] setCourseGameObject", panel);
            // The planets carry one name, so each click opens the next; a planet beyond the next stop offers no course.
            for (int i = 0; i < 4 && !panel.Contains("[Button] setCourseGameObject"); i++) panel = Run("click \"defaultPlanet(Clone)\"");
            string arrived = Run("click setCourseGameObject", "wait 10");
            Assert.Equal(LanleVan.OrionTrail.Game.GameManager.GameState.Encounter, LanleVan.OrionTrail.Game.GameManager.Instance.FSM.CurrentState);
            Assert.Contains("[Button] choiceButtons0", arrived);
            Assert.True(LanleVan.OrionTrail.Game.PlayerManager.Instance.Fuel < fuelBefore);
            // The start, the stop and the planet off its route are disabled, and the planet beyond the stop is named.
            Assert.Equal(3, arrived.Split('\n').Count(l => l.StartsWith("[Button] defaultPlanet(Clone):  (disabled)")));
            Assert.DoesNotContain("[Text] Name: Uncharted planet", arrived);

            Assert.Contains("[Button] spinnerButton: CONTINUE", Run("click choiceButtons0", "wait 2", "click spinnerButton", "wait 8"));
            string rolled = Run("click spinnerButton", "wait 3");
            Assert.Contains("[Button] movingOnButton", rolled);
            Assert.DoesNotContain("spinnerButton", rolled);
            Assert.StartsWith("no control named", Run("click choiceButtons1"));
            Run("click movingOnButton", "wait 5");
            Assert.Equal(LanleVan.OrionTrail.Game.GameManager.GameState.Traveling, LanleVan.OrionTrail.Game.GameManager.Instance.FSM.CurrentState);
        }

        [Fact]
        public void WithoutFuelTheCallForHelpBringsTheDistressEncounter()
        {
            ReachTheTradePost();
            while (LanleVan.OrionTrail.Game.PlayerManager.Instance.Fuel > 0)
                Run("call ResourceSelector.DecreaseStat FuelPanel");
            Assert.Contains("[Button] noFuelBtn", Run("call ResourceSelector.OnLaunchPressed", "wait 3"));

            string distress = Run("click noFuelBtn", "wait 20");
            Assert.Equal(LanleVan.OrionTrail.Game.GameManager.GameState.Encounter, LanleVan.OrionTrail.Game.GameManager.Instance.FSM.CurrentState);
            Assert.Contains("[Text] title: Drifting Comet", distress);
        }

        [Fact]
        public void AnAwayTeamGoesDownWithItsOfficerAndTheRedshirtItLostIsNamedWhenTheGoalIsReached()
        {
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank = 1;
            // A run whose away mission loses a redshirt.
            UnityEngine.Random.InitState(7);
            ReachTheTradePost("Mission1_CorvidReach");
            Run("call ResourceSelector.OnLaunchPressed", "wait 3", "call StarMapManager.OpenPlanetPanel M1_AshfallMoon", "call PlanetCard.TravelTo");
            var fsm = LanleVan.OrionTrail.Game.GameManager.Instance.FSM;
            for (int i = 0; i < 30 && !(fsm.CurrentState == LanleVan.OrionTrail.Game.GameManager.GameState.Encounter && LanleVan.OrionTrail.Game.EncounterManager.Instance.CurrentEncounter.IsAwayMission); i++)
            {
                Run("wait 1");
                if (fsm.CurrentState == LanleVan.OrionTrail.Game.GameManager.GameState.Encounter && !LanleVan.OrionTrail.Game.EncounterManager.Instance.CurrentEncounter.IsAwayMission)
                    AnswerOnce();
            }
            int crew = LanleVan.OrionTrail.Game.PlayerManager.Instance.Crew;

            var officer = LanleVan.OrionTrail.Game.PlayerManager.Instance.CurrentOfficers[0];
            Assert.Contains("[Button] " + officer.name, Run("click choiceButtons0", "wait 3"));
            string down = Run("click " + officer.name, "wait 5");
            Assert.Contains("<color=#FDA509FF>" + officer.CustomName + "</color> and the redshirts beam", down);
            Assert.Equal(crew - LanleVan.OrionTrail.Game.EncounterManager.AWAY_MISSION_TEAM_MAX, LanleVan.OrionTrail.Game.PlayerManager.Instance.Crew);

            AnswerEncounters();
            Assert.Equal(LanleVan.OrionTrail.Game.GameManager.GameState.Traveling, LanleVan.OrionTrail.Game.GameManager.Instance.FSM.CurrentState);
            Assert.Null(LanleVan.OrionTrail.Game.EncounterManager.Instance.AwayMissionOfficer);
            Assert.True(LanleVan.OrionTrail.Game.PlayerManager.Instance.Crew > crew - LanleVan.OrionTrail.Game.EncounterManager.AWAY_MISSION_TEAM_MAX);
            var lost = Assert.Single(LanleVan.OrionTrail.Game.TrackingManager.GetRedShirtDeaths());

            Fly("M1_Brinewell", "M1_CorvidReach");
            string over = Run("wait 5");
            Assert.Contains("[Text] congratText: Against every reasonable expectation", over);
            Assert.Matches(@"\[Text\] playerTitleText: \w", over);
            Assert.Contains("[Text] casualtyName: " + lost.name, over);
            Assert.Contains("[Text] redshirtDeaths: 1", over);
            Assert.Matches(@"\[Text\] gainedFuel: [1-9]", over);
            Assert.Equal(2, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank);
        }

        // Sets course for each destination in turn, answering each encounter and closing each gravestone on the way.
        static void Fly(params string[] route)
        {
            var game = LanleVan.OrionTrail.Game.GameManager.Instance;
            foreach (string destination in route)
            {
                Run("call StarMapManager.OpenPlanetPanel " + destination, "call PlanetCard.TravelTo");
                for (int i = 0; i < 60 && !game.GameOver && (LanleVan.OrionTrail.Game.UIManager.Instance.StarMap.IsTraveling || game.FSM.CurrentState == LanleVan.OrionTrail.Game.GameManager.GameState.Encounter); i++)
                {
                    if (Run("wait 1").Contains("[Button] gravestoneButton")) Run("click gravestoneButton");
                    AnswerEncounters();
                }
            }
        }

        // Answers the encounter on screen, and each step after it, with the first choice; leaves a trade post as it is.
        static void AnswerEncounters()
        {
            var game = LanleVan.OrionTrail.Game.GameManager.Instance;
            for (int i = 0; i < 20 && !game.GameOver && game.FSM.CurrentState == LanleVan.OrionTrail.Game.GameManager.GameState.Encounter; i++)
            {
                if (LanleVan.OrionTrail.Game.EncounterManager.Instance.CurrentEncounter.BeginTradePost) Run("call ResourceSelector.OnLaunchPressed", "wait 3");
                else
                {
                    AnswerOnce();
                    Run("wait 5");
                }
            }
        }

        // Picks the first choice, rolls the dice and moves on.
        static void AnswerOnce()
        {
            Run("click choiceButtons0", "wait 2", "click spinnerButton", "wait 8", "click spinnerButton", "wait 3", "click movingOnButton");
        }

        [Fact]
        public void ReachingTheGoalShowsTheGameOverScreenRaisesTheRankAndContinuesToTheMissions()
        {
            ReachTheTradePost();
            while (LanleVan.OrionTrail.Game.UIManager.Instance.ResourceSelect.Credits > 0)
                Run("call ResourceSelector.IncreaseStat FoodPanel");
            Run("call ResourceSelector.OnLaunchPressed", "wait 3");
            Fly("M0_VestaDrift", "M0_HaldenOutpost", "M0_KeplerGate");
            string over = Run("wait 5");
            Assert.True(LanleVan.OrionTrail.Game.GameManager.Instance.GameOver);
            Assert.Contains("[Text] heading: Mission Successful!", over);
            Assert.Contains("[Text] spaceEncounterText: Space encounters: ", over);
            Assert.DoesNotContain("[Text] eventText: Events: 0", over);
            Assert.Equal(1, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank);
            Assert.Contains("StarMapComplete_0", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "steam_stats.json")));
            Assert.Contains("[Button] Mission1_CorvidReach", Run("click continueButton", "wait 5"));
        }

        [Fact]
        public void TheHudOpensOneRosterPanelAtATimeAndTheOptionsWhichSaveTheVolumesAndGoBackToTheMainMenu()
        {
            ReachTheTradePost();
            var menu = LanleVan.OrionTrail.Game.UIManager.Instance.MainMenu;
            Run("call ResourceSelector.OnLaunchPressed", "wait 3", "click crewButton");
            Assert.True(menu.crewPanelAnimator.GetBool("Crew Roster Open"));
            Run("click equipmentButton");
            Assert.False(menu.crewPanelAnimator.GetBool("Crew Roster Open"));
            Assert.True(menu.equipmentPanelAnimator.GetBool("Crew Roster Open"));

            Run("click gameOptionsButton");
            Run("type bgmSlider 0.3");
            Assert.Equal(0.3f, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.MusicVolume, 3);
            Assert.DoesNotContain("bgmSlider", Run("click closeButton"));
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("OT_MusicVolume"), 3);

            Run("click gameOptionsButton", "type bgmSlider 0.25");
            Assert.Contains("[Text] pressAnyKeyText: Press any key", Run("click mainMenuBtn", "wait 3"));
            Assert.Equal(0.25f, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.MusicVolume, 3);
        }

        [Fact]
        public void AtTheTitleTheOptionsSetTheScreenAndTheDriveSpeedResetTheSaveDataAndExitTheGame()
        {
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank = 2;
            string options = Run("wait 1", "key Space", "click optionsButton", "click fullScreenToggle", "click nextResolutionButton", "click pdBtnPlus");
            Assert.Contains("[Text] pdSpeedTextComponent: Fast", options);
            Run("click closeButton");
            Assert.Contains("[Text] resolutionText: " + Screen.width + " x " + Screen.height, options);
            Assert.False(Screen.fullScreen);
            Assert.Equal(0, PlayerPrefs.GetInt("OT_FullScreen"));
            Assert.Equal(2, PlayerPrefs.GetInt("OT_PDSpeedIndex"));

            Assert.Contains("[Text] pdSpeedTextComponent: Normal", Run("click optionsButton", "click resetSaveDataBtn", "click resetConfirmButton"));
            Assert.Equal(0, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank);

            Assert.Contains("[Button] confirmYesButton", Run("click exitButton"));
            Assert.DoesNotContain("[Button] confirmYesButton", Run("click confirmNoButton"));
            Run("click exitButton");
            float asked = Time.time;
            Run("click confirmYesButton", "wait 5");
            // The game has quit: the player runs no more frames.
            Assert.Equal(asked, Time.time);
        }

        [Fact]
        public void TheMissionsMusicPlaysItsListInOrderAtTheSavedVolume()
        {
            Run("wait 1", "key Space", "click playButton", "click Mission0_KeplerGate");
            AudioSource music = (AudioSource)typeof(LanleVan.OrionTrail.OrionTrailMusic).GetField("source", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<LanleVan.OrionTrail.OrionTrailMusic>());
            Assert.Equal(LanleVan.OrionTrail.SaveLoad.SaveLoadManager.MusicVolume, music.volume);
            var played = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 10; i++)
            {
                if (played.Count == 0 || played[played.Count - 1] != music.clip.name) played.Add(music.clip.name);
                Run("wait 0.5");
            }
            int tracks = LanleVan.OrionTrail.Game.UIManager.Instance.StarMap.Mission.musicCollection.Length;
            Assert.Equal(tracks, played.Distinct().Count());
            Assert.Equal(played[0], played[tracks]);
        }

        [Fact]
        public void AfterTheFinalRankTheCreditsRollAndReturnToTheMainScene()
        {
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank = 6;
            ReachTheTradePost("Mission6_FarShore");
            Run("call ResourceSelector.OnLaunchPressed", "wait 3");
            Fly("M6_FarShore");
            var exceptions = new System.Collections.Generic.List<string>();
            Application.LogCallback onLog = (message, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            Application.logMessageReceived += onLog;
            Run("wait 5", "click continueButton", "wait 3");
            Assert.Equal(global::Host.Program.CreditsScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("[Text] Text: Thanks for playing", Run("wait 4"));
            Assert.Contains("[Button] Mission0_KeplerGate", Run("wait 30"));
            Application.logMessageReceived -= onLog;
            Assert.Equal(global::Host.Program.MainScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AnOfficerWhoDiesInAnEncounterLeavesAGravestone()
        {
            ReachTheTradePost();
            var officer = LanleVan.OrionTrail.Game.PlayerManager.Instance.CurrentOfficers[0];
            string name = officer.CustomName;
            LanleVan.OrionTrail.Game.PlayerManager.Instance.RemoveOfficer(officer, "Lost in the void.");
            Assert.Contains("[Text] graveStoneName: " + name, Run("wait 2"));
            Assert.Contains(LanleVan.OrionTrail.SaveLoad.SaveLoadManager.GetGravestones(), stone => stone.name == name && stone.message == "Lost in the void.");
            Assert.DoesNotContain("graveStoneName", Run("click gravestoneButton"));
        }

        [Fact]
        public void AGravestoneEncounterShowsTheStoneOfAnEarlierRun()
        {
            LanleVan.OrionTrail.SaveLoad.SaveLoadManager.AddGravestone(new LanleVan.OrionTrail.Inventory.Data.GraveStoneMessage { name = "Ensign Tarrow", message = "Went first." });
            Dispose();
            global::Host.Program.RegisterScenes();
            Player.Load(global::Host.Program.MainScene);
            ReachTheTradePost();
            Run("call ResourceSelector.OnLaunchPressed", "wait 3");
            string first = Run("call EncounterManager.ShowCurrentEncounter Grave_MemorialBuoy");
            string second = Run("call EncounterManager.ShowCurrentEncounter Grave_MemorialBuoy");
            Assert.Contains("[Text] graveStoneName: Ensign Tarrow", first + second);
        }

        [Fact]
        public void TheCaptainsDeathEndsTheRunOnTheGameOverScreen()
        {
            ReachTheTradePost();
            Run("call ResourceSelector.OnLaunchPressed", "wait 3");
            var captain = LanleVan.OrionTrail.Game.PlayerManager.Instance.CurrentCaptain;
            LanleVan.OrionTrail.Game.PlayerManager.Instance.RemoveOfficer(captain, "Went down with the ship.");
            Assert.Contains("[Text] graveStoneName: " + captain.CustomName, Run("wait 2"));
            string over = Run("click gravestoneButton", "wait 5");
            Assert.True(LanleVan.OrionTrail.Game.GameManager.Instance.GameOver);
            Assert.Contains("[Text] heading: Mission failed...", over);
            Assert.Equal(0, LanleVan.OrionTrail.SaveLoad.SaveLoadManager.Rank);
        }

        [Fact]
        public void StarvationTakesTheOfficersThenTheCaptainAndEndsTheRun()
        {
            ReachTheTradePost();
            var player = LanleVan.OrionTrail.Game.PlayerManager.Instance;
            while (player.Food > 0) Run("call ResourceSelector.DecreaseStat FoodPanel");
            while (player.Crew > 0) Run("call ResourceSelector.DecreaseStat CrewPanel");
            Run("call ResourceSelector.OnLaunchPressed", "wait 3");
            Fly("M0_CinderReach", "M0_HaldenOutpost");
            string over = Run("wait 5");
            Assert.Empty(player.CurrentOfficers);
            Assert.All(LanleVan.OrionTrail.SaveLoad.SaveLoadManager.GetGravestones(), stone => Assert.NotEqual("Died by default.", stone.message));
            Assert.True(LanleVan.OrionTrail.Game.GameManager.Instance.GameOver);
            Assert.Contains("[Text] heading: Mission failed...", over);
        }

        [Fact]
        public void AnOutcomesRewardJoinsTheShipsEquipment()
        {
            ReachTheTradePost();
            Run("call ResourceSelector.OnLaunchPressed", "wait 3", "call EncounterManager.ShowCurrentEncounter Event_DerelictProbe");
            Assert.Contains("[Text] Name: Probe Sensor Array", Run("click choiceButtons1", "wait 3", "click movingOnButton"));
        }
    }
}
