/*
 * Singleton lookup from clip name to AudioClipSettings, filled on Initialize from the settings
 * asset in Resources and marked ready afterward. Lookups by an unknown name return defaults:
 * volume 1, or null settings.
 */
using UnityEngine;

using System.Collections.Generic;

using LanleVan.Framework.Managers;
using LanleVan.Framework.Log;

namespace LanleVan.Framework.Sound
{
	public class AudioClipSettingsManager : BaseSingletonManager<AudioClipSettingsManager>
	{
		private Dictionary<string, AudioClipSettings> audioLevelTable = new Dictionary<string, AudioClipSettings>();
		
		public override void Initialize()
		{
			base.Initialize();
			
			// Load Default Data
			this.LoadAudioLevelObject();

			IsReady = true;
		}
		
		/// <summary>
		/// filename is a Resources path without extension, and null means the default asset. A
		/// missing asset returns before any clearing, so the table is left as it was. With
		/// bTruncateCurrentData false the entries merge, and a name already present throws from
		/// Dictionary.Add.
		/// </summary>
		public void LoadAudioLevelObject(string filename = null, bool bTruncateCurrentData = true)
		{
            if (filename == null)
            {
                filename = AudioClipSettingsObject.GetDefaultResourcesPath();
            }
			AudioClipSettingsObject asset  = (AudioClipSettingsObject)Resources.Load(filename, typeof(AudioClipSettingsObject));
			if(!asset)
				return;

			if(bTruncateCurrentData)
			{
				audioLevelTable.Clear();
			}

			//Fill out 
			foreach(AudioClipSettings entry in asset.settings)
			{
				// Keys are case-sensitive here, unlike AudioClipSettingsObject.Find, which ignores
				// case.
				audioLevelTable.Add(entry.audioClipName, entry);
			}
		}
		

		public void Clear()
		{
			audioLevelTable.Clear();
		}

		public void Add(string strKey, AudioClipSettings settings)
		{
			// Throws on a key that already exists.
			audioLevelTable.Add(strKey, settings);
		}
		
		public void Remove(string strKey)
		{
			if(! audioLevelTable.ContainsKey(strKey))
			{
				Debug.Log("Warning: Trying to remove an entry that doesn't exist from the audio level manager " + strKey);
				return;
			}
			
			audioLevelTable.Remove(strKey);
		}
		
		public float GetSoundVolume(string audioClipName)
		{
			if(! audioLevelTable.ContainsKey(audioClipName))
			{
				//No defined sound level, return default.
				return 1.0f;
			}

			return audioLevelTable[audioClipName].volume;
		}

		public AudioClipSettings GetAudioClipSettings(string audioClipName)
		{
			if(! audioLevelTable.ContainsKey(audioClipName))
			{
				//No defined sound level, return default.
				return null;
			}

			return audioLevelTable[audioClipName];
		}
	}
}
