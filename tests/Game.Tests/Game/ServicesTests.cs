using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.Localization;
using LanleVan.OrionTrail.SaveLoad;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    public class ServicesTests : IDisposable
    {
        readonly GameObject _managers;

        public ServicesTests()
        {
            Player.Reset();
            SaveLoadManager.Initialize();
            _managers = new GameObject("_managers");
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
        }

        [Fact]
        public void SettingsAndRankSurviveAReload()
        {
            SaveLoadManager.Rank = 2;
            SaveLoadManager.PDSpeedIndex = 0;
            SaveLoadManager.MusicVolume = 0.25f;
            SaveLoadManager.SetResolution(1280, 720, false);
            SaveLoadManager.Save();

            Player.Reset();
            typeof(SaveLoadManager).GetProperty("Initialized").SetValue(null, false);
            SaveLoadManager.Initialize();

            Assert.Equal(2, SaveLoadManager.Rank);
            Assert.Equal(0, SaveLoadManager.PDSpeedIndex);
            Assert.Equal(0.25f, SaveLoadManager.MusicVolume);
            Assert.False(SaveLoadManager.InFullScreen);
            Assert.Equal(1280, Screen.width);
            SaveLoadManager.createAndStoreDefault();
        }

        [Fact]
        public void AVolumeChangeReachesTheSoundManager()
        {
            GlobalManager.Register<SoundManager>(_managers);
            GlobalManager.Register<AudioClipSettingsManager>(_managers);

            SaveLoadManager.SFXVolume = 0.3f;
            SaveLoadManager.MusicVolume = 0.6f;

            Assert.Equal(0.3f, SoundManager.GetVolume(AudioTypes.Effect));
            Assert.Equal(0.6f, SoundManager.GetVolume(AudioTypes.Music));
            SaveLoadManager.createAndStoreDefault();
        }

        [Fact]
        public void TrackedEventsAddUpAndReachSteam()
        {
            GlobalManager.Register<TrackingManager>(_managers);
            int fuelGains;
            Steamworks.SteamUserStats.GetStat("gained_fuel", out fuelGains);
            TrackingManager.TrackEncounter(false, false);
            TrackingManager.TrackEncounter(true, false);
            TrackingManager.TrackEncounter(true, false);
            TrackingManager.TrackAwayMissions();
            TrackingManager.TrackGravestoneVisit();
            TrackingManager.TrackOutcome(StatType.Attack, OTEncounterOutcomeType.Success);
            TrackingManager.TrackOutcome(StatType.Science, OTEncounterOutcomeType.CriticalFailure);
            TrackingManager.TrackResourceInfo(false, new Dictionary<OutcomeTarget, Dictionary<StatType, int>>
            {
                { OutcomeTarget.Ship, new Dictionary<StatType, int> { { StatType.Fuel, 4 }, { StatType.Food, -3 } } }
            }, "");
            TrackingManager.TestSteamAchievement("StarMapComplete_0");

            int away, encounters, space, battles, graves;
            TrackingManager.GetTotalEventInfo(out away, out encounters, out space, out battles, out graves);
            Assert.Equal(new[] { 1, 1, 2, 1, 1 }, new[] { away, encounters, space, battles, graves });

            List<Text> texts = Enumerable.Range(0, 10).Select(i => new GameObject("value" + i).AddComponent<Text>()).ToList();
            OTEncounterOutcomeType last, before;
            StatType lastChoice, choiceBefore;
            TrackingManager.SetConclusionScreenText(texts, out last, out before, out lastChoice, out choiceBefore);
            Assert.Equal("4", texts[2].text);
            Assert.Equal("3", texts[4].text);
            Assert.Equal(OTEncounterOutcomeType.CriticalFailure, last);
            Assert.Equal(StatType.Attack, choiceBefore);

            string steam = File.ReadAllText(Path.Combine(Application.persistentDataPath, "steam_stats.json"));
            Assert.Contains("StarMapComplete_0", steam);
            Assert.Contains("\"total_atk\"", steam);
            Assert.Contains("\"gained_fuel\": " + (fuelGains + 1), steam);
        }

        [Fact]
        public void AnEncounterWithATextFileShowsItsLocalizedText()
        {
            OTEncounter scrapyard = Resources.Load<OTEncounter>("Encounters/Planets/Plain_OrbitalScrapyard");
            OTEncounter flotilla = Resources.Load<OTEncounter>("Encounters/Planets/Plain_NomadFlotilla");

            LocalizationManager.LoadJsonForEncounter(scrapyard, SystemLanguage.English);
            LocalizationManager.LoadJsonForEncounter(flotilla, SystemLanguage.English);

            Assert.Equal("The Orbital Scrapyard", scrapyard.localizationFile.title);
            Assert.Equal("Trade rations for plating", scrapyard.localizationFile.choices[0].buttonText);
            Assert.Null(flotilla.localizationFile);
        }

        [Fact]
        public void AGravestoneLeftInOneRunIsOfferedInTheNext()
        {
            GlobalManager.Register<TrackingManager>(_managers);
            TrackingManager.TrackOfficerDeath(false, "Ensign Okafor", "Lost to the ion storm", false);
            GlobalManager.ShutdownAll();

            Player.Reset();
            typeof(SaveLoadManager).GetProperty("Initialized").SetValue(null, false);
            SaveLoadManager.Initialize();
            GameObject managers = new GameObject("_managers");
            GlobalManager.Register<InventoryManager>(managers);
            GlobalManager.Register<GraveStoneManager>(managers);
            List<GraveStoneMessage> offered = Enumerable.Range(0, 4).Select(i => GraveStoneManager.Instance.GetGraveStone()).ToList();

            Assert.Contains(offered, g => g.name == "Ensign Okafor" && g.message == "Lost to the ion storm");
            Assert.Contains(offered, g => g.name != "Ensign Okafor");
            SaveLoadManager.createAndStoreDefault();
        }
    }
}
