using LanleVan.Framework.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class TimeAndConsoleTests
    {
        [Fact]
        public void SlowTimeSlowsTheGameAndRestoresItsScale()
        {
            Player.Reset();
            TimeManipulator time = new GameObject("time").AddComponent<TimeManipulator>();
            time.SetTimeScale(0.5f);
            time.SlowTime(1f, 0.1f);

            Assert.Equal(0.1f, Time.timeScale);
            Player.Wait(0.5f);
            Assert.Equal(0.1f, Time.timeScale);
            Player.Wait(0.6f);
            Assert.Equal(0.5f, Time.timeScale);
            Time.timeScale = 1f;
        }

        [Fact]
        public void ARegisteredDebugCommandRunsByItsName()
        {
            int runs = 0;
            LanleVan.Framework.DebugConsole.Console.RegisterCommand("testcommand", () => runs++);

            Assert.True(LanleVan.Framework.DebugConsole.Console.Run("testcommand"));
            Assert.False(LanleVan.Framework.DebugConsole.Console.Run("nosuchcommand"));
            Assert.Equal(1, runs);
        }
    }
}
