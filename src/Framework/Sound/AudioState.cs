/*
 * Drives one AudioSource through a MusicSequence. Start picks the clip and offset for a position,
 * SequenceUpdate moves from the opening to the loop, and Update ramps the volume from StartVolume
 * to TargetVolume by Percent, scaled by the music volume. Update must be called every frame for
 * fades and clip changes to happen. Stop resets the state and fires PlaybackCompleteCallback once;
 * TriggerFadeoutCallback fires once when an opening-only sequence nears its end.
 */
using System;

using UnityEngine;

using LanleVan.Framework.Log;

namespace LanleVan.Framework.Sound
{
	public class AudioState
	{
		private static Notify Log = Notify.GetInstance(typeof(AudioState));
		public enum ZeroVolumeMode
		{
			None,
			Stop,
			Unload,
		}

		public enum FadeState
		{
			FadingOut = -1,
			NotFading = 0,
			FadingIn = 1
		}

		public enum AudioPlaybackState
		{
			Stopped = 0,
			PlayingOpening = 1,
			PlayingLoop = 2,
			Complete = 3
		}


		private FadeState		fadeDirection = FadeState.NotFading;
		private float			fadeIn=0, fadeOut=0;
		private MusicSequence	sequence;

        private bool triggeredExternalFadeout;


		public MusicSequence	Sequence{ get{return sequence;} private set{sequence = value;} }
		public Action<AudioState> TriggerFadeoutCallback{ get; set; }
		public Action<AudioState> PlaybackCompleteCallback{ get; set; }
		public AudioPlaybackState PlaybackState{ get; private set; }
		public float			StartTime{ get; private set; }
		public float  			Percent{ get; private set; }
		public AudioSource		Source{ get; private set; }
		public AudioClip		Clip{ get; private set; }
		public Guid?			SequenceGuid{ get; private set; }
		public float 			StartVolume{ get; private set; }
		public float 			TargetVolume{ get; private set; }


		public AudioState(AudioSource source)
		{
			this.Source = source;
		}

		public void Start(MusicSequence sequence, float fadeDuration, float targetVolume, float startDelay = 0)
		{
			Start(sequence, 0, fadeDuration, fadeDuration, targetVolume, startDelay);
		}

		public void Start(MusicSequence sequence, float position, float fadeIn,
		                  float fadeOut, float targetVolume, float startDelay = 0, Guid? guid = null)
		{

			Log.Debug(this.Source, "Fade in data: {0}, pos: {1}, fadeIn: {2}, fadeOut: {3}, targetVolume: {4}, startDelay: {5}",
			          sequence.ToString(), position, fadeIn, fadeOut, targetVolume, startDelay);
			float nowTime = Source.time;
			AudioClip nowClip = Source.clip;

			// Switching to a sequence with the same clips while it is audible keeps the current
			// volume and playback point. Source.time counts within one clip, so time in the loop
			// clip has OpeningLength added; for example, 5 s into the loop after a 10 s opening
			// becomes position 15.
			if(this.Sequence.HasSameClips(sequence) && this.Percent > 0)
			{
				StartVolume = (TargetVolume - StartVolume) * Percent + StartVolume; //Continue from the current fade value

				//Start the new sequence at the correct continuous offset
				position = (Source.clip == sequence.opening) ? Source.time : Source.time + sequence.OpeningLength;
			}
			else
			{
				//Ensure the clips are reloaded
				StartVolume = 0;
				Stop();
			}
			Sequence = sequence;

			if(sequence.opening!=null)
			{
				// Past the end, the position wraps within the loop part. Example: with a 10 s
				// opening and a 30 s loop, position 55 gives (45 % 30) + 10 = 25, which selects
				// the loop clip at 15 s.
				if(position > sequence.TotalLength)
					position = (position - sequence.OpeningLength) % sequence.LoopLength + sequence.OpeningLength;

				PlaybackState = position <= sequence.OpeningLength ? AudioPlaybackState.PlayingOpening : AudioPlaybackState.PlayingLoop;
				Source.clip = position <= sequence.OpeningLength?sequence.opening:sequence.loop;
				Clip = Source.clip;
				Source.loop = position > sequence.OpeningLength;

				if(position > sequence.OpeningLength)
					position -= sequence.OpeningLength;
			}
			else
			{
				// Without an opening the whole sequence loops; with a 30 s loop, position 70
				// becomes 10.
				if(position > sequence.TotalLength)
					position %= sequence.TotalLength;

				PlaybackState = AudioPlaybackState.PlayingLoop;
				Source.clip = sequence.loop;
				Clip = sequence.loop;
				Source.loop = true;
			}

			this.fadeIn = fadeIn;
			this.fadeOut = fadeOut;
			TargetVolume = targetVolume;
			SequenceGuid = guid;

			// A start delay pushes StartTime forward, so the fade stays at 0 percent until
			// playback begins.
			StartTime = Time.time + startDelay;
			Percent = 0;
			fadeDirection = FadeState.FadingIn;
            triggeredExternalFadeout = false;

			Source.volume = this.StartVolume;
			Source.time = position;

			// Play is skipped when the same clip is already playing at the same point, so
			// continuing a sequence causes no audible restart.
			if(nowTime!=Source.time || nowClip!=Source.clip || !Source.isPlaying)
			{
				if(startDelay > 0)
					Source.PlayDelayed(startDelay);
				else
					Source.Play();
			}

			Log.Debug(this.Source, "Fade in: {0}, {1} -> {2} over {3}, pos: {4}",
			          this.Sequence.ToString(), this.StartVolume, this.TargetVolume, fadeIn, position);
		}

		public bool IsFadingOut()
		{
			return fadeDirection == FadeState.FadingOut;
		}

		public bool IsFadingIn()
		{
			return fadeDirection == FadeState.FadingIn;
		}

		public bool IsPlaying()
		{
			return PlaybackState == AudioPlaybackState.PlayingOpening || PlaybackState == AudioPlaybackState.PlayingLoop;
		}

		public bool IsSelfTriggeredFadeout()
		{
			return this.triggeredExternalFadeout;
		}

		public void FadeOut()
		{
			FadeOut (this.fadeOut);
		}
		
		/// <summary>
		/// Reuses the fade fields: Percent falls from 1 to 0 while StartVolume is 0 and
		/// TargetVolume is the current volume, so the volume shrinks from where it is. The duration
		/// goes into fadeIn because Update divides by fadeIn in both directions.
		/// </summary>
		public void FadeOut(float duration)
		{
			fadeDirection = FadeState.FadingOut;
			
			StartTime = Time.time;
			fadeIn = duration;
			TargetVolume = (TargetVolume - StartVolume) * Percent + StartVolume;
			StartVolume = 0;

			Log.Debug(this.Source, "Fade out: {0}, {1} -> {2} over {3}",
			          this.Sequence.ToString(), TargetVolume, StartVolume, fadeIn);
		}

		public void Stop()
		{
			// Only a playing state stops, so PlaybackCompleteCallback fires once per playback. It
			// runs before the reset, so it still sees the finished clip and sequence.
			if(PlaybackState != AudioPlaybackState.Stopped)
			{
				Log.Debug(this.Source, "Stopping: {0}, {1}",
				          this.Sequence.ToString(), Time.frameCount);
				OnPlaybackComplete();

				fadeDirection = FadeState.NotFading;
				Percent = 0;
				Source.volume = 0;
				Source.Stop();
				PlaybackState = AudioPlaybackState.Stopped;
				Clip = null;
				Source.clip = null;
				sequence.Clear();
			}
		}

		void SequenceUpdate()
		{
			if(PlaybackState == AudioPlaybackState.PlayingOpening)
			{
				// When the opening has ended, playback continues with the loop clip from 0, or
				// stops if there is no loop. Once the fade-out callback has fired, stopping comes
				// instead from Stop or a finished fade-out.
				if(!Source.isPlaying)
				{
					if(Sequence.loop == null && !this.triggeredExternalFadeout)
						Stop();

					if(Sequence.loop != null)
					{
						PlaybackState = AudioPlaybackState.PlayingLoop;
						Source.clip = Sequence.loop;
						Clip = Sequence.loop;
						Source.loop = true;
						Source.time = 0;
						Source.Play();
					}
				}

				//If we reach the fadeOut from the opening, start fading out
				if(Sequence.loop == null && this.Source != null && this.Source.clip != null && 
				   Source.time + fadeOut > Source.clip.length && fadeDirection != FadeState.FadingOut)
				{
					// Reached once Source.time passes the clip length minus fadeOut, e.g. after 8
					// s of a 10 s opening with a 2 s fadeOut.
					this.OnTriggerFadeOut();
				}
			}
		}

		public void Update()
		{
			if(Clip == null || Source == null)
				return;

			SequenceUpdate();

			if(fadeDirection != FadeState.NotFading)
			{
				float deltaTime = Time.time - StartTime;
				if(fadeDirection == FadeState.FadingOut)
				{
					Percent = 1 - Mathf.Clamp01(deltaTime / fadeIn);
					if(Percent == 0)
					{
						//Faded out
						Stop();
					}
				}
				else if(fadeDirection == FadeState.FadingIn)
				{
					Percent = Mathf.Clamp01(deltaTime / fadeIn);
					if(Percent == 1)
					{
						//Faded in
						fadeDirection = FadeState.NotFading;
					}
				}
			}

			// Example: StartVolume 0, TargetVolume 0.8, one second into a two-second fade in, so
			// Percent is 0.5 and the volume is 0.4 times the music volume.
			float volumeDelta = TargetVolume - StartVolume;
			Source.volume = (volumeDelta * Percent + StartVolume) * SoundManager.GetVolume(AudioTypes.Music);
		}

		void OnTriggerFadeOut()
		{
			// If we have a callback, callback!
			if(this.TriggerFadeoutCallback != null)
			{
                this.triggeredExternalFadeout = true;
				this.TriggerFadeoutCallback(this);
				// Cleared after use, so it fires only once until it is set again.
				this.TriggerFadeoutCallback = null;
			}
		}

		void OnPlaybackComplete()
		{
			// If we have a callback, callback!
			if(this.PlaybackCompleteCallback != null)
			{
				this.PlaybackCompleteCallback(this);
				this.PlaybackCompleteCallback = null;
			}
		}
	}
}
