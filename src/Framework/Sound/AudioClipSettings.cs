/*
 * Per-clip sound settings keyed by audioClipName, stored in an AudioClipSettingsObject asset and
 * looked up through AudioClipSettingsManager. Most fields share names with AudioSource properties,
 * and the Range attributes bound their inspector sliders.
 */
using System;
using UnityEngine;

namespace LanleVan.Framework.Sound
{
	[System.Serializable]
	public class AudioClipSettings
	{
		public AudioClipSettings(string name, float vol)
		{
			audioClipName = name;
			volume = vol;
		}

		public AudioClipSettings()
		{
			// Intentionally left blank to allow serialization.
		}

		public string audioClipName;
		public bool loop = false;
		public int maxSimultaneous = 0;				// Based on asset name. Can only play this many at once.
		public int maxPerFrameWindow = 0;			// Based on asset name. Can only play this many in window.
		public int frameWindow = 0;					// Frame count for window.
		public bool follow = false;

		[Range(0, 5)]
		public float dopplerLevel = 0;

		[Range(0, 255)]
		public int priority = 128;

		[Range(0, 360)]
		public float spread = 0;

		/// <summary>
		/// AudioClipSettingsManager.GetSoundVolume returns this value, and 1 for clips with no
		/// entry.
		/// </summary>
		[Range(0, 1)]
		public float volume = 1.0f;

		[Range(-3.0f, 3.0f)]
		public float pitch = 1.0f;

		public AudioRolloffMode rolloffMode = AudioRolloffMode.Linear;

		public float minDistance = 0.1f;

		[Range(0, 1)]
		public float panLevel = 1.0f;

		public float maxDistance = 100;
	}
}
