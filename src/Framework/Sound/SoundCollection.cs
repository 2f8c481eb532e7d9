/*
 * Asset holding a set of clips that are handed out in turn or at random.
 */
using System;

using UnityEngine;

using LanleVan.Framework.ScriptableObjectHelper;

namespace LanleVan.Framework.Sound
{
	[ScriptableObjectInfo(Path = "Art/Audio/SoundCollection.asset")]
	public class SoundCollection : ScriptableObject
	{
		/// <summary>
		/// The sounds.
		/// </summary>
		public AudioClip[] Sounds;
		public bool Random = false;
		[NonSerialized]
		public int lastIndex = 0;

		/// <summary>
		/// Gets the next sound.
		/// </summary>
		/// <returns>The next sound.</returns>
		public AudioClip GetNextSound()
		{
			if(Sounds.Length == 0) return null;

			if(Random == false)
			{
				// Advances before reading, so with three sounds the calls return indices 1, 2, 0,
				// 1. lastIndex is not serialized and restarts at 0 on load.
				this.lastIndex = (this.lastIndex + 1) % Sounds.Length;
				return Sounds[this.lastIndex];
			}
			else
			{
				return Sounds[Mathf.Abs(UnityEngine.Random.Range(0,Sounds.Length))];
			}
		}
	}
}
