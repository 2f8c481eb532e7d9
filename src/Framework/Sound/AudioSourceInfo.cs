/*
 * Keeps a source's base volume so a multiplier sets the volume to originalVolume times adjustment,
 * never compounding.
 */
using UnityEngine;

namespace LanleVan.Framework.Sound
{
	public class AudioSourceInfo
	{
		public AudioSource audioSource;
		public float       originalVolume;

		public void AdjustVolume(float volumeAdjustment)
		{
			audioSource.volume = originalVolume * volumeAdjustment;
		}
	}
}
