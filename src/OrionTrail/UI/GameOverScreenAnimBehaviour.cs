/*
 * Plays the game-over screen's sound cues. Each public method plays one 2D clip at the saved
 * effects volume, and PlayMedalSFX reads the game-over screen's goodOutcome to choose the medal
 * clip for success or the coffin clip otherwise.
 */
namespace LanleVan.OrionTrail.UI {
    using LanleVan.Framework.Managers;
    using LanleVan.Framework.Sound;
    using LanleVan.OrionTrail.Game;
    using LanleVan.OrionTrail.SaveLoad;
    using UnityEngine;
    using UnityEngine.UI;
    public class GameOverScreenAnimBehaviour : MonoBehaviour {
        public AudioClip coffinSFXClip;
        public AudioClip medalSFXClip;
        public AudioClip statClip;
        public AudioClip titleClip;
        public void PlayMedalSFX() {
            SoundManager.Play2DClip((!UIManager.Instance.GameOverScreen.goodOutcome) ? this.coffinSFXClip : this.medalSFXClip, null, SaveLoadManager.SFXVolume);
        }
        public void PlayStatClip() {
            SoundManager.Play2DClip(this.statClip, null, SaveLoadManager.SFXVolume);
        }
        public void PlayTitleClip() {
            SoundManager.Play2DClip(this.titleClip, null, SaveLoadManager.SFXVolume);
        }
    }
}
