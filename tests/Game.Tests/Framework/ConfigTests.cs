using LanleVan.Framework.Configuration;
using LanleVan.OrionTrail.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class ConfigTests
    {
        [Fact]
        public void GetReturnsTheSettingsAssetsValues()
        {
            Player.Reset();
            MissionSettings settings = Config.Get<MissionSettings>();

            Assert.Equal(5, settings.CrewPerOfficerConsumption);
            Assert.Equal(-1, settings.FuelComsuptionRatePerTick);
            Assert.Equal(50f, settings.TotalTravelTimeMaxRange.Average);
            Assert.Same(settings, Config.Get<MissionSettings>());
        }
    }
}
