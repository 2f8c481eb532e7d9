/*
 * Drives the game's background music through one AudioSource, changing tracks when Messenger
 * events arrive. Awake subscribes handlers for mission start, game over, opening music, volume and
 * pitch, and OnDestroy removes the same handlers and unloads any clips loaded from Resources.
 * Start waits until SaveLoadManager reports it is initialized, applies the saved music volume and
 * begins the looping title track. On mission start the mission's track names are loaded, shuffled
 * and played in turn; Update spots the end of a track and moves to the next one, wrapping round.
 * Title and end-of-game music switch this jukebox mode off.
 */
namespace LanleVan.OrionTrail
{
    using Framework.Messenger;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using SaveLoad;

    public class OrionTrailMusic : MonoBehaviour 
    {
		[Tooltip("Music played during the title screen.")]
		public AudioClip OpeningMusic;
		[SerializeField] 
		[Tooltip("A set of songs loaded by default if the selected star map doesn't specify any.")]
		private string[] defaultArray = { "BGM-01", "BGM-02", "BGM-03", "BGM-04" };
		[Tooltip("Music played after losing the game.")]
		public AudioClip FailureMusic;
		[Tooltip("Music played after winning the game.")]
		public AudioClip SuccessMusic;
        /// <summary>
        /// The track name replaces {0}, so "BGM-01" is loaded from Audio/MUSIC/BGM-01 inside a
        /// Resources folder.
        /// </summary>
        private const string UNFORMATTED_PATH = "Audio/MUSIC/{0}";
        private AudioClip[] loadedClips;
        [Tooltip("Reference to the current AudioSource.")]
		[SerializeField]
		private AudioSource source;
		int _currentIndex;
		float volume;
        /// <summary>
        /// The playback time seen on the previous frame; Update compares against it to tell when a
        /// track has ended.
        /// </summary>
        float previousTime;
        bool _inJukeboxMode;

		public void Awake () 
		{
            Messenger.Accept<string[]> ("MissionStart", MissionSelected);
            Messenger.Accept<string, bool> ("GameOver", OnGameOver);
            Messenger.Accept ("PlayOpeningMusic", OnPlayOpening);
            Messenger.Accept<float> ("SetMusicVolume", SetMusicVolume);
            Messenger.Accept<float>("ChangeMainMusicPitch", ChangePitch);
        }

        public void OnDestroy()
        {
            Messenger.Ignore<string[]>("MissionStart", MissionSelected);
            Messenger.Ignore<string, bool>("GameOver", OnGameOver);
            Messenger.Ignore("PlayOpeningMusic", OnPlayOpening);
            Messenger.Ignore<float>("SetMusicVolume", SetMusicVolume);
            Messenger.Ignore<float>("ChangeMainMusicPitch", ChangePitch);

            // Entries that Resources.Load could not find are null and are skipped; the rest are
            // released with Resources.UnloadAsset.
            if (loadedClips != null)
            {
                for (int i = 0; i < loadedClips.Length; i++)
                {
                    if (loadedClips[i] == null)
                    {
                        continue;
                    }

                    Resources.UnloadAsset(loadedClips[i]);
                    loadedClips[i] = null;
                }

                loadedClips = null;
            }
        }

        void SetMusicVolume(float volume)
        {
            source.volume = volume;
        }

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine; each yield waits one frame, so the saved
		/// volume is read only once loading is done.
		/// </summary>
		public IEnumerator Start () 
		{
            while (!SaveLoadManager.Initialized)
            {
                yield return 0;
            }

            source.volume = SaveLoadManager.MusicVolume;
            OnPlayOpening();
		}

        public void OnPlayOpening ()
        {
            // The title track loops with jukebox mode off, so Update never replaces it.
            PlayMusic(OpeningMusic, true, false);
        }

        public void MissionSelected (string[] missionSoundCollection)
        {
            if (missionSoundCollection == null || missionSoundCollection.Length == 0)
            {
                // A copy is taken so that the shuffle below never reorders defaultArray itself.
                missionSoundCollection = new string[defaultArray.Length];
                defaultArray.CopyTo(missionSoundCollection, 0);
            }

            loadedClips = new AudioClip[missionSoundCollection.Length];

            for (int i = 0; i < missionSoundCollection.Length; i++)
            {
                string finalPath = string.Format(UNFORMATTED_PATH, missionSoundCollection[i]);
                loadedClips[i] = Resources.Load<AudioClip>(finalPath);
            }

            // Each pass takes a random clip from those not yet placed, so every clip appears once.
            // With 4 clips the first pick uses Random.Range(0, 4), whose upper bound is exclusive,
            // then Range(0, 3), and so on down to Range(0, 1).
            List<AudioClip> remainingClips = new List<AudioClip>(loadedClips);

            for (int i = 0; i < loadedClips.Length; i++)
            {
                int rndIndex = UnityEngine.Random.Range(0, remainingClips.Count);
                loadedClips[i] = remainingClips[rndIndex];
                remainingClips.RemoveAt(rndIndex);
            }
            _currentIndex = 0;
            // Played without looping so that Update can advance to the next clip when this one
            // ends.
            PlayMusic(loadedClips[_currentIndex], false);
        }

        void PlayMusic(AudioClip clip, bool loop = true, bool jukebox = true)
        {
            // Reset so that Update does not compare the new track's time with the old track's last
            // time.
            previousTime = 0;
            source.Stop();
            source.clip = clip;
            source.loop = loop;
            source.Play();
            _inJukeboxMode = jukebox;
        }

        void Update()
        {
            // Only a non-looping track started in jukebox mode is advanced; title and end music
            // are left alone.
            if(!source.loop && _inJukeboxMode)
            {
                // A playback time lower than on the previous frame is taken as the current track
                // having finished.
                if (source.time < previousTime)
                {
                    // Wraps round the shuffled list: with 4 clips, index 3 becomes (3 + 1) % 4 =
                    // 0.
                    _currentIndex = (_currentIndex + 1) % loadedClips.Length;
                    source.clip = loadedClips[_currentIndex];
                    source.Play();
                    previousTime = 0;
                }
                previousTime = source.time;
            }
        }

        public void ChangePitch(float newPitch)
        {
            source.pitch = newPitch;
        }

        /// <summary>
        /// Only goodOutcome is used; reason plays no part in choosing the clip.
        /// </summary>
        void OnGameOver (string reason, bool goodOutcome)
        {
            // End game music plays once, but the start of the game will also reset the music
            PlayMusic(goodOutcome ? SuccessMusic : FailureMusic, false, false);
        }
	}
}
