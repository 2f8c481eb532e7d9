/*
 * Stops looping sounds whose source is farther than its maxDistance from the AudioListener, and
 * restarts them once they are back in range. After each level load it rebuilds the list from every
 * enabled, looping AudioSource with a clip, except on objects named _levelHandle, and finds the
 * listener. Sources created later must be registered with addLoopingAudioSource. Update does
 * nothing until a listener is found.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LanleVan.Framework.Managers;
using LanleVan.Framework.Log;

namespace LanleVan.Framework.Sound
{
	public class AudioSourceDistanceCullingManager : BaseSingletonManager<AudioSourceDistanceCullingManager>
	{
		private const string _name = "_AudioSourceDistanceCullingManager";

		static Notify Log = Notify.GetInstance(typeof(AudioSourceDistanceCullingManager));
		AudioListener _listener;
		List<AudioSource> _audioSourcesToCheck = new List<AudioSource>();

		public void Start()
		{
			this.IsReady = true;
		}

		public override void OnLevelLoadComplete()
		{
			_audioSourcesToCheck.Clear();
			AudioSource[] sources = (AudioSource[]) GameObject.FindObjectsOfType(typeof(AudioSource));
			foreach (AudioSource src in sources) 
			{
				if( src.clip != null && ! src.gameObject.name.Equals("_levelHandle") && src.loop && src.enabled == true)
				{
					_audioSourcesToCheck.Add(src);
				}
			}
			_listener = (AudioListener)GameObject.FindObjectOfType(typeof(AudioListener));

			Log.Debug(null, "Entered OnSceneLoaded for Culling Manager. Found " + _audioSourcesToCheck.Count + " Objects.");
		}

		public void OnSceneUnloaded()
		{
			_audioSourcesToCheck.Clear();
		}
		
		public void addLoopingAudioSource(AudioSource newSource)
		{
			// There is no duplicate check: a source added twice is checked twice, and
			// removeAudioSource removes only one copy.
			_audioSourcesToCheck.Add(newSource);
		}
		public void removeAudioSource(AudioSource oldSource)
		{
			_audioSourcesToCheck.Remove(oldSource);
		}
		
		public void Update()
		{
			if(_listener == null) return;

			Vector3 listenerPos = _listener.gameObject.transform.position;
			
			Vector3 sourcePos;
			double sqrDist;
			foreach(AudioSource sound in _audioSourcesToCheck)
			{
				if(sound == null) continue;
				sourcePos = sound.gameObject.transform.position;
				// Squares are compared to skip a square root. Example: listener at the origin,
				// source at (30, 40, 0), so sqrDist is 2500 against maxDistance 40 squared, 1600,
				// and a playing source is stopped.
				sqrDist = System.Math.Pow((listenerPos.x-sourcePos.x),2) 			//x
					+ System.Math.Pow((listenerPos.y-sourcePos.y),2) 				//y
						+ System.Math.Pow((listenerPos.z-sourcePos.z),2);				//z
				//if distance is greater than the source's maxDistance, and the sound is playing
				if(sqrDist > System.Math.Pow(sound.maxDistance, 2))
				{
					if(sound.isPlaying)
					{
						Log.Debug(sound, "Turning off audio for " + sound.gameObject.name + " clip: " + sound.clip.name);
						sound.Stop();
					}
				}
				//else if distance is within maxDistance and the sound is not playing
				else
				{
					// Only active sources with a clip restart, so one that is disabled in the
					// hierarchy stays silent even in range.
					if(sound.isPlaying == false && sound.gameObject != null && sound.clip != null && sound.gameObject.activeInHierarchy)
					{
						Log.Debug(sound, "Turning on audio for " + sound.gameObject.name + " clip: " + sound.clip.name);
						sound.Play();
					}
				}
			}
		}
	}
}
