using System.Collections.Generic;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.SaveLoad
{
    /// <summary>
    /// The player's saved settings and progress, kept in PlayerPrefs so that they survive a restart: volumes,
    /// the probability drive's speed, the screen mode, the rank reached, and the gravestones of earlier runs.
    /// </summary>
    public static class SaveLoadManager
    {
        private const string MUSIC_VOLUME_KEY = "OT_MusicVolume";
        private const string SFX_VOLUME_KEY = "OT_SFXVolume";
        private const string PD_SPEED_KEY = "OT_PDSpeedIndex";
        private const string FULL_SCREEN_KEY = "OT_FullScreen";
        private const string WIDTH_KEY = "OT_ScreenWidth";
        private const string HEIGHT_KEY = "OT_ScreenHeight";
        private const string RANK_KEY = "OT_Rank";
        private const string GRAVESTONES_KEY = "OT_Gravestones";

        private const float DEFAULT_VOLUME = 0.8f;
        private const int DEFAULT_PD_SPEED = 1;

        private static float _musicVolume;
        private static float _sfxVolume;
        private static List<GraveStoneMessage> _gravestones = new List<GraveStoneMessage>();

        public static bool Initialized { get; private set; }

        public static int Rank { get; set; }
        public static int PDSpeedIndex { get; set; }
        public static bool InFullScreen { get; private set; }

        public static float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                if (SoundManager.InstanceReady)
                {
                    SoundManager.Volume(AudioTypes.Music, value);
                }
            }
        }

        public static float SFXVolume
        {
            get { return _sfxVolume; }
            set
            {
                _sfxVolume = value;
                if (SoundManager.InstanceReady)
                {
                    SoundManager.Volume(AudioTypes.Effect, value);
                }
            }
        }

        /// <summary>
        /// Reads what was saved, or stores the defaults on a first start, once: the values stay as they are at later calls.
        /// </summary>
        public static void Initialize()
        {
            if (Initialized)
            {
                return;
            }
            if (!PlayerPrefs.HasKey(RANK_KEY))
            {
                createAndStoreDefault();
            }
            _musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, DEFAULT_VOLUME);
            _sfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, DEFAULT_VOLUME);
            PDSpeedIndex = PlayerPrefs.GetInt(PD_SPEED_KEY, DEFAULT_PD_SPEED);
            Rank = PlayerPrefs.GetInt(RANK_KEY, 0);
            InFullScreen = PlayerPrefs.GetInt(FULL_SCREEN_KEY, 1) == 1;
            string gravestones = PlayerPrefs.GetString(GRAVESTONES_KEY, "[]");
            _gravestones = new List<GraveStoneMessage>(new JsonFx.Json.JsonReader(gravestones).Deserialize<GraveStoneMessage[]>());
            int width = PlayerPrefs.GetInt(WIDTH_KEY, Screen.currentResolution.width);
            int height = PlayerPrefs.GetInt(HEIGHT_KEY, Screen.currentResolution.height);
            Screen.SetResolution(width, height, InFullScreen);
            Initialized = true;
        }

        public static void createAndStoreDefault()
        {
            _musicVolume = DEFAULT_VOLUME;
            _sfxVolume = DEFAULT_VOLUME;
            PDSpeedIndex = DEFAULT_PD_SPEED;
            Rank = 0;
            InFullScreen = true;
            _gravestones = new List<GraveStoneMessage>();
            Save();
        }

        public static void Save()
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, _musicVolume);
            PlayerPrefs.SetFloat(SFX_VOLUME_KEY, _sfxVolume);
            PlayerPrefs.SetInt(PD_SPEED_KEY, PDSpeedIndex);
            PlayerPrefs.SetInt(RANK_KEY, Rank);
            PlayerPrefs.SetInt(FULL_SCREEN_KEY, InFullScreen ? 1 : 0);
            PlayerPrefs.SetString(GRAVESTONES_KEY, LanleVan.Framework.IO.JSONSerializationHelper.ToJson(_gravestones));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Changes the screen mode and, unless width and height are -1, the resolution, and keeps them.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullScreen)
        {
            if (width < 0 || height < 0)
            {
                width = Screen.width;
                height = Screen.height;
            }
            InFullScreen = fullScreen;
            Screen.SetResolution(width, height, fullScreen);
            PlayerPrefs.SetInt(WIDTH_KEY, width);
            PlayerPrefs.SetInt(HEIGHT_KEY, height);
            PlayerPrefs.SetInt(FULL_SCREEN_KEY, fullScreen ? 1 : 0);
        }

        /// <summary>
        /// The gravestones that earlier runs left.
        /// </summary>
        public static IEnumerable<GraveStoneMessage> GetGravestones()
        {
            return _gravestones;
        }

        /// <summary>
        /// Leaves a gravestone for the runs to come.
        /// </summary>
        public static void AddGravestone(GraveStoneMessage gravestone)
        {
            _gravestones.Add(gravestone);
            Save();
        }
    }
}
