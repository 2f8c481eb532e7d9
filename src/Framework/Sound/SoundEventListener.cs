/*
 * Turns an Object into an AudioClip and plays it. The Object may be a clip itself or a
 * SoundCollection that supplies its next clip. Instance methods, suited to animation events, pass
 * the component's GameObject and a lazily found audio source to the static overloads. The one-shot
 * path goes through ExecutePlay's guards and three play styles. The loop path restarts the source
 * only when the clip changed or playback stopped.
 */
using LanleVan.Framework.Log;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Utility;
using UnityEngine;
using Object = UnityEngine.Object;
using System;
using LanleVan.Framework.Extensions;

namespace LanleVan.Framework.Sound
{
	/// <summary>
	/// Plays a sound clip from a reference, sound clip, or sound collection.
	/// </summary>
	public class SoundEventListener : MonoBehaviour
	{

		private static Notify Log = Notify.GetInstance(typeof(SoundEventListener));

		private AudioSource cachedAudioSource = null;

		/// <summary>
		/// Looked up through CharacterAudioFinder on first use; while the lookup returns null it is
		/// retried on every get.
		/// </summary>
		public AudioSource CachedAudioSource
		{
			get
			{
				if (cachedAudioSource == null)
				{
					cachedAudioSource = CharacterAudioFinder.FindCenterAudioSource(gameObject);
				}
				return cachedAudioSource;
			}
			protected set { cachedAudioSource = value; }
		}

		/// <summary>
		/// Plays the sound.
		/// </summary>
		public virtual void PlaySound(Object obj)
		{
			PlaySound(gameObject, CachedAudioSource, obj, 1, SoundEventPlayStyle.PlayOnLocalSourceOneShot);
		}

		/// <summary>
		/// Plays the sound.
		/// From Animation
		/// </summary>
		public void PlaySoundAdvanced(AnimationEvent ae)
		{
			// floatParameter is the volume and intParameter the style number; an intParameter of 1
			// also passes no local source.
			PlaySound(gameObject, ae.intParameter == 1 ? null : CachedAudioSource, ae.objectReferenceParameter, ae.floatParameter, ae.intParameter);
		}

		/// <summary>
		/// Plays the sound if stopped.
		/// </summary>
		public void PlaySoundLoop(Object obj)
		{
			PlaySoundIfStopped(gameObject, CachedAudioSource, obj, 1);
		}

		/// <summary>
		/// Plays the sound if stopped.
		/// From Animation
		/// </summary>
		public void PlaySoundLoopAdvanced(AnimationEvent ae)
		{
			// intParameter is ignored here, so loops always use the local source.
			PlaySoundIfStopped(gameObject, CachedAudioSource, ae.objectReferenceParameter, ae.floatParameter);
		}


		/// <summary>
		/// Plays the sound.
		/// </summary>
		public static void PlaySound(GameObject go, AudioSource audio, Object obj, float volume, int playStyleInt)
		{

			SoundEventPlayStyle style = SoundEventPlayStyle.PlayOnLocalSourceOneShot;

			// Unknown numbers fall back to one-shot, e.g. 99 plays as PlayOnLocalSourceOneShot.
			if (Enum.IsDefined(typeof(SoundEventPlayStyle), playStyleInt))
			{

				style = (SoundEventPlayStyle)playStyleInt;
			}

			PlaySound(go, audio, obj, volume, style);
		}

		/// <summary>
		/// Plays the sound.
		/// </summary>
		public static void PlaySound(GameObject go, AudioSource audio, Object obj, float volume, SoundEventPlayStyle style)
		{

			// A direct clip wins. Any type other than AudioClip or SoundCollection leaves clip
			// null, and ExecutePlay then logs a warning.
			AudioClip clip = obj as AudioClip;


			if (clip == null)
			{

				var soundCollection = obj as SoundCollection;

				if (soundCollection != null)
				{

					// Each call advances the collection, so repeated plays can vary the clip.
					clip = soundCollection.GetNextSound();
				}
			}

			ExecutePlay(go, audio, volume, style, clip);
		}

		private static void ExecutePlay(GameObject go, AudioSource source, float volume, SoundEventPlayStyle style, AudioClip clip)
		{

			// A source is required only by the two local styles; PlayOnSoundManager works without
			// one.
			if (source == null && (style == SoundEventPlayStyle.PlayOnLocalSourceOneShot || style == SoundEventPlayStyle.PlayOnLocalSourceMain))
			{

				Log.Warning(go, "{0} is attempting to play a sound but has no AudioSource.", go == null ? "null" : go.GetNodePath());
				return;
			}

			if (!SoundManager.InstanceExists && style == SoundEventPlayStyle.PlayOnSoundManager)
			{

				Log.Warning(go, "{0} is attempting to play sound before SoundManager is ready.", go == null ? "null" : go.GetNodePath());
				return;
			}

			if (clip == null)
			{

				Log.Warning(go, "{0} is attempting to play a sound but the AudioClip is null.", go == null ? "null" : go.GetNodePath());
				return;
			}

			if (style == SoundEventPlayStyle.PlayOnLocalSourceOneShot)
			{

				// PlayOneShot layers over whatever the source is already playing.
				source.PlayOneShot(clip, volume);

			}
			else if (style == SoundEventPlayStyle.PlayOnLocalSourceMain)
			{

				// Replaces the source's clip and volume, cutting off its current playback.
				source.volume = volume;
				source.clip = clip;
				source.Play();

			}
			else if (style == SoundEventPlayStyle.PlayOnSoundManager)
			{

				SoundManager.PlayClipAt(clip, go, null, volume);
			}
		}

		/// <summary>
		/// Plays the sound if stopped.
		/// </summary>
		public static void PlaySoundIfStopped(GameObject go, AudioSource audio, Object obj, float volume)
		{
			if (audio != null)
			{
				var clip = obj as AudioClip;

				if (clip == null)
				{

					var soundCollection = obj as SoundCollection;

					if (soundCollection != null)
					{

						clip = soundCollection.GetNextSound();
					}
				}

				if (clip != null)
				{

					// An already playing, identical clip is left running. With a SoundCollection,
					// GetNextSound is still called each time, so a different clip can restart
					// playback.
					if (audio.clip != clip || !audio.isPlaying)
					{

						audio.clip = clip;
						audio.volume = volume;
						audio.Play();
					}
				}
			}
			else
			{

				Log.Warning(go, "{0} is attempting to play a sound but has no AudioSource.", go.GetNodePath());
			}
		}
	}
}
