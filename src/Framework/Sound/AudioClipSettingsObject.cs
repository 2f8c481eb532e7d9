/*
 * ScriptableObject asset holding the list of per-clip settings. Its ScriptableObjectInfo path lies
 * under Assets/Resources, so the manager can load it by GetDefaultResourcesPath.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LanleVan.Framework.ScriptableObjectHelper;

namespace LanleVan.Framework.Sound
{
	[ScriptableObjectInfo(Path = "Assets/Resources/Audio/AudioClipSettings.asset")]
	public class AudioClipSettingsObject : ScriptableObject
	{
		public const string RESOURCES_PATH = "Assets/Resources";
		public const string POST_RESOURCES_PATH = "Audio";
		public const string SETTINGS_OBJECT_FILENAME = "AudioClipSettings";

		public List<AudioClipSettings> settings = new List<AudioClipSettings>();

		public static string GetDefaultResourcesPath()
		{
			// Gives Audio/AudioClipSettings, relative to a Resources folder and without extension,
			// as Resources.Load expects.
			return POST_RESOURCES_PATH + "/" + SETTINGS_OBJECT_FILENAME;
		}

		public AudioClipSettings Find(string audioClipName)
		{
			// Linear, case-insensitive scan that returns the first match, or null.
			foreach(AudioClipSettings setting in settings)
			{
				if(setting.audioClipName.ToLower() == audioClipName.ToLower())
				{
					return setting;
				}
			}

			return null;
		}
		
		public void AddClip(AudioClipSettings setting)
		{
			settings.Add(setting);
		}
		
		public void RemoveClip(AudioClipSettings setting)
		{
			settings.Remove(setting);
		}
	}
}
