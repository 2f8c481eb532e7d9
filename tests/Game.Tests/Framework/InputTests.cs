using System.Collections.Generic;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.InputManagement.InputListeners;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class InputTests : System.IDisposable
    {
        readonly List<string> _messages = new List<string>();

        public InputTests()
        {
            Player.Reset();
            GlobalManager.Register<InputManager>(new GameObject("_managers"));
            Messenger.Accept<Vector2>("Tap", position => _messages.Add("tap " + position));
            Messenger.Accept<Vector2>("DoubleTap", position => _messages.Add("double " + position));
            Messenger.Accept<SingleInputListener.UpdateDelegate>("Drag_On", data => _messages.Add("on " + data().DownPosition));
            Messenger.Accept("Drag_Off", () => _messages.Add("off"));
        }

        public void Dispose()
        {
            Messenger.Ignore("Tap");
            Messenger.Ignore("DoubleTap");
            Messenger.Ignore("Drag_On");
            Messenger.Ignore("Drag_Off");
            GlobalManager.ShutdownAll();
        }

        static void Listen(params InputListener[] listeners)
        {
            InputListenerStack stack = new InputListenerStack();
            stack.Listeners.AddRange(listeners);
            InputManager.Instance.SetInputListenerStack(stack);
            Player.Frames(1);
        }

        static void Click(float x, float y)
        {
            Player.MoveMouse(new Vector2(x, y));
            Player.PressKey(KeyCode.Mouse0);
            Player.Frames(4);
        }

        [Fact]
        public void AClickIsATapTwoAreADoubleTapAndNoneInAnIgnoreRegion()
        {
            TapInputListener taps = new TapInputListener("Tap", null, "DoubleTap", null, true, true,
                TapInputListener.TapMode.ScreenOnly, 0);
            taps.AddIgnoreRect(new Rect(0, 0, 100, 100));
            Listen(taps);
            Player.Wait(1f);

            Click(500, 300);
            Player.Wait(1f);
            Click(600, 300);
            Click(600, 300);
            Player.Wait(1f);
            Click(50, 50);

            Assert.Equal(new[] { "tap (500.0, 300.0)", "tap (600.0, 300.0)", "double (600.0, 300.0)" }, _messages);
        }

        [Fact]
        public void AHoldActivatesTheSingleInputListenerUntilReleased()
        {
            Listen(new SingleInputListener("Drag_On", "Drag_Off", new Rect(0, 0, 800, 600), 0.2f));
            Player.MoveMouse(new Vector2(100, 100));
            Player.HoldKey(KeyCode.Mouse0);

            Player.Frames(3);
            Assert.Empty(_messages);
            Player.Wait(0.5f);
            Player.MoveMouse(new Vector2(140, 90));
            Player.ReleaseKey(KeyCode.Mouse0);
            Player.Frames(2);

            Assert.Equal(new[] { "on (100.0, 100.0)", "off" }, _messages);
        }

        [Fact]
        public void OnAPhoneATouchIsATap()
        {
            GlobalManager.ShutdownAll();
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            GlobalManager.Register<InputManager>(new GameObject("_managers"));
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
            Listen(new TapInputListener("Tap"));

            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
            {
                Player.FeedTouch(new Touch { fingerId = 4, phase = phase, position = new Vector2(200, 100) });
                Player.Frames(1);
            }

            Assert.Equal(new[] { "tap (200.0, 100.0)" }, _messages);
        }
    }
}
