using System;
using System.Collections.Generic;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Game
{
    public class TestMenu : Menu
    {
        public readonly List<OTButton> Clicked = new List<OTButton>();

        public override void OnButtonClicked(OTButton button)
        {
            Clicked.Add(button);
        }
    }

    public class ScreenTests : IDisposable
    {
        public ScreenTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
            Player.Reset();
        }

        static void StartGame()
        {
            global::Host.Program.RegisterScenes();
            Player.Load(global::Host.Program.MainScene);
            Player.Wait(1f);
        }

        [Fact]
        public void AClickOnAnOTButtonReachesItsMenu()
        {
            TestMenu menu = new GameObject("menu").AddComponent<TestMenu>();
            OTButton button = new GameObject("ok").AddComponent<OTButton>();
            button.transform.SetParent(menu.transform);
            button.data = "choice";

            Player.Frames(1);
            Player.Execute("click ok");

            Assert.Same(button, Assert.Single(menu.Clicked));
        }

        [Fact]
        public void TheMissionPickerOffersTheMissionsTheRankUnlocks()
        {
            StartGame();
            UIManager.Instance.MissionPicker.SetMissionPicker(1);
            string screen = Player.Screen();

            Assert.Contains("[Button] Mission0_KeplerGate", screen);
            Assert.Contains("[Button] Mission1_CorvidReach", screen);
            Assert.DoesNotContain("Mission2_LanternColony", screen);
        }

        [Fact]
        public void AHiddenMenuShowsOnGameOver()
        {
            StartGame();
            Player.Execute("key Space");
            Player.Execute("click playButton");
            Player.Execute("click Mission0_KeplerGate");
            GameOverScreen gameOver = UIManager.Instance.GameOverScreen;
            Assert.False(gameOver.gameObject.activeSelf);

            Messenger.Send<string, bool>("GameOver", "Lost in space", false);

            Assert.True(gameOver.IsDisplayed);
            Assert.True(gameOver.gameObject.activeInHierarchy);
        }
    }
}
