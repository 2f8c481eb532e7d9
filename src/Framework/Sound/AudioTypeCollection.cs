/*
 * Groups the sources of one AudioTypes category. Setting Volume rescales each source from its
 * original volume; for example, original 0.5 at Volume 0.4 gives 0.2. Stop halts every source but
 * keeps the list.
 */
using System.Collections.Generic;

namespace LanleVan.Framework.Sound
{
	public class AudioTypeCollection
	{
		public	 AudioTypes						audioType;
		private float 							_volume = 0.0f;
		public	 List<AudioSourceInfo>			audioSourceInfos = new List<AudioSourceInfo>();

		public float Volume
		{
			get{ return _volume; }

			set
			{
				_volume = value;
				foreach(AudioSourceInfo audioSourceInfo in audioSourceInfos)
				{
					audioSourceInfo.AdjustVolume(_volume);
				}
			}
		}

		public void Stop()
		{
			foreach(AudioSourceInfo audioSourceInfo in audioSourceInfos)
			{
				audioSourceInfo.audioSource.Stop();
			}
		}
	}
}
