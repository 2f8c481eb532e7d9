using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using LanleVan.Framework;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.IO;
using LanleVan.Framework.Level;
using LanleVan.Framework.Localization;
using LanleVan.Framework.Locator;
using LanleVan.Framework.Locator.Properties;
using LanleVan.Framework.Plugin;
using LanleVan.Framework.ScriptableObjectHelper;
using LanleVan.Framework.Sound;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class Turret : MonoBehaviour
    {
        [PrefabLocatorProperty("6b29fc40-ca47-1067-b31d-00dd010662da")]
        public int ammo = 3;
    }

    public class LibraryTests
    {
        public LibraryTests()
        {
            Player.Reset();
        }

        [Fact]
        public void ALanguageLoadsAndKeysAndGuidsResolveToItsText()
        {
            LocalizationManager localization = LocalizationManager.Instance;
            localization.SetLanguage("en-us", true);

            Assert.True(localization.IsReady);
            Assert.Equal("Play", localization.GetValue("menu.play"));
            Assert.Equal("Welcome aboard, Captain Vega", localization.GetValueFormattedByName("menu.welcome", new { Rank = "Captain", Name = "Vega" }));
            Assert.Equal("UNLOCALIZED_menu.quit_UNLOCALIZED", localization.GetValue("menu.quit"));
            Assert.Equal("Game Over", localization.GetValue(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), null));

            LocalizedText unsaved = ScriptableObject.CreateInstance<LocalizedText>();
            unsaved.OnAfterDeserialize();
            Assert.Equal(Guid.Empty, unsaved.guid);
        }

        [Fact]
        public void BrokenJsonReportsWhereItFailed()
        {
            JsonDeserializationException error = Assert.Throws<JsonDeserializationException>(
                () => new JsonReader("{\n  \"a\": \"b\",\n  \"c\" \"d\"\n}").Deserialize<Dictionary<string, string>>());
            int line, column;
            error.GetLineAndColumn("{\n  \"a\": \"b\",\n  \"c\" \"d\"\n}", out line, out column);
            Assert.Equal(3, line);
        }

        public class Report
        {
            [System.ComponentModel.DefaultValue(null)]
            public string attachment;
            public string summary;
            public string[] labels { get; set; }
        }

        [Fact]
        public void JsonWriterAndReaderRoundTripAnObject()
        {
            string json = JSONSerializationHelper.ToJson(new Report { summary = "Ship lost", labels = new[] { "FromGame" } });
            Report back = JSONSerializationHelper.Deserialize<Report>(json.Replace("{", "{\"unknown\":1,"));

            Assert.DoesNotContain("attachment", json);
            Assert.Equal("Ship lost", back.summary);
            Assert.Equal(new[] { "FromGame" }, back.labels);
        }

        [Fact]
        public void TheLevelListingFiltersNamesByItsPatterns()
        {
            LevelListing listing = LevelListing.Instance;

            Assert.Equal(new[] { "Loader", "Game", "Credits" }, listing.LevelNames);
            Assert.Equal(new[] { "Loader", "Credits" }, listing.GetFilteredNames(0));
            Assert.Equal("Assets/Scenes/Game.unity", listing.GetLevel("Game").Path);
            Assert.False(listing.ValidPath("Assets/Scenes/Test/Sandbox.unity"));
            Assert.True(listing.ValidPath("Assets/Scenes/Game.unity"));

            LevelListing menus = ScriptableObject.CreateInstance<LevelListing>();
            menus.Levels = new[] { new Level("Assets/Scenes/Loader.unity"), new Level("Assets/Scenes/Credits.unity") { Enabled = false } };
            menus.CategoryFilters = new[] { new LevelListing.CategoryFilter(listing.CategoryFilters[0]) };
            Assert.Equal(new[] { "Loader" }, menus.GetFilteredNames(0));
        }

        [Fact]
        public void APrefabLocatorInstantiatesItsPrefabWithAnOverride()
        {
            GameObject prefab = new GameObject("turret");
            Turret original = prefab.AddComponent<Turret>();
            prefab.AddComponent<Turret>();
            GameObject spot = new GameObject("spot");
            spot.SetActive(false);
            PrefabLocator locator = spot.AddComponent<PrefabLocator>();
            locator.prefab = prefab;
            PrefabLocatorPropertyInt32 ammo = spot.AddComponent<PrefabLocatorPropertyInt32>();
            ammo.Initialize(new Guid("6b29fc40-ca47-1067-b31d-00dd010662da"), original, typeof(Turret).GetField("ammo"));
            ammo.FieldValue = 12;
            locator.SerializedProperties.Add(ammo);

            spot.SetActive(true);
            Turret instance = locator.GetInstance<Turret>();

            Assert.NotSame(original, instance);
            Assert.Same(spot.transform, instance.transform.parent);
            Assert.Equal(12, instance.ammo);
            Assert.Equal(3, original.ammo);
        }

        [Fact]
        public void ThePluginScannerFindsAttributedClassesInTheGameAssembly()
        {
            PluginManager plugins = new PluginManager();
            plugins.AddAllAssemblies();
            plugins.AddPluginAttribute<ScriptableObjectInfo>();
            plugins.SearchAssemblies();

            PluginInfo<ScriptableObjectInfo> settings = plugins.GetPlugins<ScriptableObjectInfo>().Single(p => p.Type == typeof(AudioClipSettingsObject));
            Assert.Equal("Assets/Resources/Audio/AudioClipSettings.asset", settings.Attributes[0].Path);
            Assert.Contains(plugins.GetPlugins<ScriptableObjectInfo>(), p => p.Type == typeof(SoundCollection));
        }
    
        [Fact]
        public void PlatformInfoAnswersForTheDesktopPlayer()
        {
            Assert.Equal(InputManager.InputType.Mouse, PlatformInfo.Instance.PlatformInputType);
            Assert.False(PlatformInfo.Instance.IsTouchDevice);
            Assert.False(PlatformInfo.Instance.IsWebPlayer);
        }
    }
}
