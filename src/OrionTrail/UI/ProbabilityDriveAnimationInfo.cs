/*
 * Serializable settings for the probability drive animation: a ClampedInt range and timing curves
 * for the randomizer, sound clips for the boops and for each kind of result, and delays and a
 * blink count with defaults.
 */
namespace LanleVan.OrionTrail.UI {
    using System;
    using LanleVan.OrionTrail.Game;
    using UnityEngine;
    [Serializable]
    public class ProbabilityDriveAnimationInfo {
        public ClampedInt randomizerRange;
        public AnimationCurve[] randomizerTimingCurve;
        public AudioClip boopSFXClip;
        public AudioClip critBoopSFXClip;
        public AudioClip criFailSFX;
        public AudioClip failSFX;
        public AudioClip successSFX;
        public AudioClip redShirtSFX;
        public AudioClip critSuccessSFX;
        public float initialDelay = 0.2f;
        public float transitionDelay = 0.5f;
        public float preRandomizationDelay = 0.5f;
        public int endingBlinks = 12;
        public float endingBlinkDelay = 0.1f;
    }
}
