using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Sound;
using LanleVan.Gameplay.OrionTrail.UI;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Localization;
using LanleVan.OrionTrail.SO;
using LanleVan.OrionTrail.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    public class StringIntDictionary : SerializedDictionary<string, int> { }

    public class SceneComponentTests : IDisposable
    {
        public SceneComponentTests()
        {
            Player.Reset();
            global::Host.Program.RegisterScenes();
            Player.Load(global::Host.Program.MainScene);
            Player.Wait(1f);
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
            Player.Reset();
        }

        static AudioClip Clip(string name) { return AudioClip.Create(name, 1000, 1, 1000, false); }

        [Fact]
        public void TheAwayTeamScreenAddsAndRemovesRedshirtsUpToItsMaximum()
        {
            GameObject screen = new GameObject("awayTeam");
            screen.SetActive(false);
            AwayEncounterUI away = screen.AddComponent<AwayEncounterUI>();
            Player.Layout(away, "redShirtArray", 8);
            screen.SetActive(true);
            away.Show();
            PlayerManager.Instance.SetCurrentCaptain(InventoryManager.Instance.Captains.GetItem(0));
            int crew = PlayerManager.Instance.Crew;

            for (int i = 0; i < 8; i++) away.OnRedShirtAdd(null);
            string shown = Player.Screen();
            away.OnRedShirtRemove(null);

            Assert.Contains("[Text] RedShirtPercentText: 8 / 8", shown);
            Assert.Contains("[Button] addRedShirt:  (disabled)", shown);
            Assert.Equal(7, EncounterManager.Instance.currentRedShirtList.Count);
            Assert.Equal(7, EncounterManager.Instance.currentRedShirtList.Select(r => r.name).Distinct().Count());
            Assert.Equal(crew - 7, PlayerManager.Instance.Crew);
            Assert.Contains("[Text] RedShirtPercentText: 7 / 8", Player.Screen());
        }

        [Fact]
        public void AnAwayTeamsCrewLossWithNoRedshirtsLeftHurtsOnlyTheOfficer()
        {
            PlayerManager.Instance.SetCurrentCaptain(InventoryManager.Instance.Captains.GetItem(0));
            EncounterManager.Instance.AwayMissionOfficer = InventoryManager.Instance.Officers.GetItem(0);
            EncounterManager.Instance.currentRedShirtList.Clear();

            EncounterManager.Instance.ParseResults(0f, new Dictionary<OutcomeTarget, Dictionary<StatType, int>>
            {
                { OutcomeTarget.AwayMissionOfficer, new Dictionary<StatType, int> { { StatType.Crew, -2 } } }
            }, new List<InventoryItem>());
            Player.Wait(1f); // lets the results' flashes end, so that ShowingResults is false again for the next test

            Assert.Empty(EncounterManager.Instance.currentRedShirtList);
        }

        [Fact]
        public void AMoveEndsAtItsGoalInItsParentsSpace()
        {
            Transform moved = new GameObject("moved").transform;
            moved.SetParent(new GameObject("panel").transform);
            moved.parent.position = new Vector3(100f, 0f, 0f);
            typeof(TransitionManager).GetMethod("MoveTransition", BindingFlags.Static | BindingFlags.NonPublic, new[] { typeof(Transform), typeof(Vector3), typeof(Vector3), typeof(float) })
                .Invoke(null, new object[] { moved, Vector3.zero, Vector3.up * 10f, 0.5f });
            Player.Wait(1f);

            Assert.Equal(Vector3.up * 10f, moved.localPosition);
        }

        [Fact]
        public void TheCreditsLastSectionPassesItsMidpointAndTheCreditsEnd()
        {
            var exceptions = new List<string>();
            Application.LogCallback onLog = (message, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            Application.logMessageReceived += onLog;
            CreditsBehaviour credits = Player.SceneObject("credits", typeof(CreditsBehaviour)).GetComponent<CreditsBehaviour>();
            credits.speed = 400f;
            GameObject section = new GameObject("thanks", typeof(RectTransform));
            section.SetActive(false);
            credits.creditSections = new[] { section.AddComponent<CreditElement>() };
            credits.creditSections[0].endPoint = 425f;
            Player.Wait(8f);
            Application.logMessageReceived -= onLog;

            Assert.Empty(exceptions);
            Assert.True(credits == null);
        }

        [Fact]
        public void TheConsumptionAnimationsPlayOnTheirIcons()
        {
            ResourceComsuptionUI consumption = new GameObject("consumption").AddComponent<ResourceComsuptionUI>();
            consumption.AnimationName = "Loss";

            consumption.PlayLoseFoodAnimation();

            Assert.True(consumption.FoodComsuptionParent.animation.IsPlaying("FoodLoss"));
            Assert.True(consumption.FoodIcon.animation.IsPlaying("FoodLossIcon"));
            Assert.False(consumption.CrewIcon.activeSelf);
        }

        [Fact]
        public void TheFadersFadeOverTheirTimeAndCallBack()
        {
            GameObject overlay = Player.SceneObject("fader", typeof(Image), typeof(CustomScreenFader));
            Player.Frames(1);
            CustomScreenFader fader = CustomScreenFader.Instance;
            Assert.False(overlay.activeSelf);
            bool done = false;

            fader.FadeOut(0.5f, () => done = true);
            Player.Wait(0.3f);
            Assert.False(done);
            Player.Wait(0.4f);

            Assert.True(done);
            Assert.Equal(1f, overlay.GetComponent<Image>().canvasRenderer.GetAlpha());
            Assert.True(overlay.activeSelf);
        }

        [Fact]
        public void AnimationEventsPlayTheirSounds()
        {
            GameObject screen = new GameObject("gameOverAnimations");
            GameOverScreenAnimBehaviour gameOver = screen.AddComponent<GameOverScreenAnimBehaviour>();
            PlaySoundWithAnimation sounds = screen.AddComponent<PlaySoundWithAnimation>();
            gameOver.coffinSFXClip = Clip("coffin");
            sounds.clipsToPlay = new[] { Clip("whoosh"), Clip("thud") };
            UIManager.Instance.GameOverScreen.goodOutcome = false;
            gameOver.PlayMedalSFX();
            sounds.PlayClipAtIndex(1);

            AudioClip[] playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip).ToArray();
            Assert.Contains(gameOver.coffinSFXClip, playing);
            Assert.Contains(sounds.clipsToPlay[1], playing);
            Assert.DoesNotContain(sounds.clipsToPlay[0], playing);
        }

        [Fact]
        public void TheEffectsShowAResultLineForEachChange()
        {
            EncounterEffectsUI effects = new GameObject("effects").AddComponent<EncounterEffectsUI>();
            List<OutcomeEffect> outcome = new List<OutcomeEffect>
            {
                new OutcomeEffect { outcomeTarget = OutcomeTarget.Ship, outcomeStatType = StatType.Fuel, value = -2 },
                new OutcomeEffect { outcomeTarget = OutcomeTarget.Captain, outcomeStatType = StatType.Health, value = 1 },
            };

            var changes = effects.ParseAndSetImages(outcome, new List<InventoryItem>(), default(OTSettings.DiceDefinition));

            Assert.Equal(-2, changes[OutcomeTarget.Ship][StatType.Fuel]);
            Assert.Equal(1, changes[OutcomeTarget.Captain][StatType.Health]);
            string screen = Player.Screen();
            Assert.Contains("[Text] amount: 2", screen);
            Assert.Contains("[Text] amount: 1", screen);
            Assert.False(effects.effectSets[2].gameObject.activeSelf);
        }

        [Fact]
        public void ExternalLinksOpenThroughTheEngine()
        {
            System.IO.StringWriter output = new System.IO.StringWriter();
            Player.Output = output;
            ExternalLinks.OpenGreenlight();
            ExternalLinks.OpenBandcamp();
            Player.Output = null;

            Assert.Equal(new[] { "[OpenURL] " + ExternalLinks.GREENLIGHT_URL, "[OpenURL] " + ExternalLinks.BANDCAMP_URL },
                output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ThePaletteEditorShowsOnlyTheGivenBody()
        {
            PaletteEditor editor = Player.SceneObject("palette", typeof(Image), typeof(PaletteEditor)).GetComponent<PaletteEditor>();

            Assert.True(editor.IsReady);
            GameObject body = editor.GetActiveObject(VisualOfficerRace.Urzan);

            Assert.Same(editor.urzanCaptain, body);
            Assert.True(body.activeSelf);
            Assert.False(editor.femaleCaptain.activeSelf || editor.maleCaptain.activeSelf || editor.brickCaptain.activeSelf);
        }

        [Fact]
        public void ASerializedDictionaryLooksUpInsertsAndGivesPairs()
        {
            StringIntDictionary table = ScriptableObject.CreateInstance<StringIntDictionary>();
            table.Add("fuel", 3);
            table["food"] = 5;
            table.Add("fuel", 4);
            table.Add("fuel", 9, true);

            string key;
            int value;
            Assert.True(table.GetPair(1, out key, out value));
            Assert.Equal(("food", 5), (key, value));
            Assert.Equal(9, table["fuel"]);
            Assert.Equal(0, table["crew"]);
            Assert.Equal(2, table.CreateDictionary().Count);
        }
    }
}
