using UnityEngine;
using LanleVan.Framework.Sound;

namespace LanleVan.Framework.UnityGUI {
	public class UnityGUISFX : MonoBehaviour {

		// Plays the clip as 2D audio
		public void Play(AudioClip clip) {
			SoundManager.Play2DClip(clip);
		}
	}	
}
