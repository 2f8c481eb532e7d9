/*
 * Plays a given clip, or one picked by index from an inspector-filled array, as a 2D sound at the
 * saved SFX volume.
 */
using LanleVan.Framework.Managers;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.SaveLoad;
using UnityEngine;

namespace LanleVan.Gameplay.OrionTrail.UI {
	public class PlaySoundWithAnimation : MonoBehaviour {

        public AudioClip[] clipsToPlay =  new AudioClip[2];


        /// <summary>
        /// An index outside clipsToPlay throws.
        /// </summary>
        public void PlayClipAtIndex(int index)
        {
            PlayClip(clipsToPlay[index]);
        }

        public void PlayClip(AudioClip clip)
        {
            SoundManager.Play2DClip(clip, null, SaveLoadManager.SFXVolume);
        }


   }
}
