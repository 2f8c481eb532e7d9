/*
 * Plays game audio through three paths: a fixed pool of one-off sources for sound effects, and two
 * small circular queues of AudioState objects, one for music and one for ambient, each wrapping a
 * pair of sources so a new track can crossfade with the old one. An effect request looks up
 * per-clip settings, applies the per-frame-window and simultaneous limits, and takes a pool source
 * round-robin. It can also record follow and frame-count data, which Update maintains every frame.
 * Music and ambient requests start a state in their queue and fade out the others, and Update
 * ticks every state. Global and per-type volumes are saved in PlayerPrefs and restored by
 * Initialize, which has to run before any other member because they all use the pool, queues and
 * dictionaries it builds.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using LanleVan.Framework.Extensions;
using LanleVan.Framework.DebugConsole;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Log;
using LanleVan.Framework.Utility;
using LanleVan.Framework.Managers;

using UnityEngine;

namespace LanleVan.Framework.Sound
{
    /// <summary>
    /// Singleton reached through Instance; most static members go through Instance and assume
    /// Initialize has completed.
    /// </summary>
    public class SoundManager : BaseSingletonManager<SoundManager>
    {
        static Notify Log = Notify.GetInstance(typeof(SoundManager));

        /// <summary>
        /// Size of the one-off effect pool; GetSource wraps its cursor at this value and steals a
        /// source once all of them are busy.
        /// </summary>
        static int MAX_SOURCE = 30;
        /// <summary>
        /// Max distance given to the four music and ambient sources in Initialize; ResetSource does
        /// not apply it to the effect pool.
        /// </summary>
        static float SOURCE_2D_MAX_DISTANCE = 2000.0f;

        private AudioSource[] _oneOffSources;
        /// <summary>
        /// Round-robin cursor into _oneOffSources; GetSource starts its search here and leaves it
        /// one past the source it returns.
        /// </summary>
        private int _nextSource;

        /// <summary>
        /// Fallback settings for clips with no entry in AudioClipSettingsManager; ResetSource also
        /// applies them to clear a pool source.
        /// </summary>
        public AudioClipSettings defaultSettings;

        public CircularQueue<AudioState> musicStateQueue;
        public CircularQueue<AudioState> ambientStateQueue;

        private AudioSource _primaryMusicSource;
        private AudioSource _secondaryMusicSource;

        private AudioSource _primaryAmbientSource;
        private AudioSource _secondaryAmbientSource;

        /// <summary>
        /// Per-type flag set while the FadeOut coroutine runs for that type; IsFadingSFX reads the
        /// Effect entry.
        /// </summary>
        private Dictionary<AudioTypes, bool> _isFading;

        /// <summary>
        /// Keyed by the int value of each AudioTypes member; ResetCollections adds one entry per
        /// enum value, so lookups for any defined type succeed after Initialize.
        /// </summary>
        private Dictionary<int, AudioTypeCollection> _audioTypesToCollections = new Dictionary<int, AudioTypeCollection>();
        /// <summary>
        /// Lookup by source into the list below; both must be edited together, and every add or
        /// remove in this class touches both.
        /// </summary>
        private Dictionary<AudioSource, FollowAudioData> _followAudioSourcesToAudioData = new Dictionary<AudioSource, FollowAudioData>();
        private List<FollowAudioData> _followAudioData = new List<FollowAudioData>();

        /// <summary>
        /// Same dictionary-plus-list pairing as the follow data, used by the per-frame-window limit
        /// in PlayClipInternal.
        /// </summary>
        private Dictionary<AudioSource, FrameCountData> _audioSourceToFrameCountData = new Dictionary<AudioSource, FrameCountData>();
        private List<FrameCountData> _frameCountData = new List<FrameCountData>();
        /// <summary>
        /// Mirrors the last global volume set through Volume(float); GetVolume() reads
        /// AudioListener.volume rather than this field.
        /// </summary>
        public float volume = 1.0f;

        /// <summary>
        /// Applies the global volume to the listener and saves it under one fixed PlayerPrefs key,
        /// which Initialize reads back with a default of 1.
        /// </summary>
        [CommandDescription("Sets the SoundManager global volume to a particular float value.")]
        public static void Volume(float v)
        {
            Log.Debug(null, "volume " + v);
            Instance.volume = v;
            AudioListener.volume = v;
            PlayerPrefs.SetFloat("SoundManager_GlobalVolume", v);
        }

        /// <summary>
        /// Sets one type's collection volume and saves it under a key built from the type name, for
        /// example "SoundManager_MusicVolume" for Music. Only Music also broadcasts the value
        /// through the Messenger.
        /// </summary>
        public static void Volume(AudioTypes type, float v) {
            Instance._audioTypesToCollections[(int)type].Volume = v;
            PlayerPrefs.SetFloat(string.Format("SoundManager_{0}Volume", type.ToString()), v);

            if (type == AudioTypes.Music) {
                Messenger.Messenger.Send<float>("SetMusicVolume", v);
            }
        }

        public static float GetVolume(AudioTypes type) {
            return Instance._audioTypesToCollections[(int)type].Volume;
        }

        public static float GetVolume() {
            return AudioListener.volume;
        }

        /// <summary>
        /// Stops every pool source, clears its clip so GetSource and the clip counters treat it as
        /// free, and moves it back to its parent's origin.
        /// </summary>
        public static void OnSceneCleanup()
        {
            Log.Debug(null, "Sound Cleanup");
            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                AudioSource audio = Instance._oneOffSources[i];

                audio.Stop();
                audio.clip = null;
                audio.gameObject.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Rebuilds the per-type collections from saved volumes and drops all follow tracking after
        /// a level load.
        /// </summary>
        public override void OnLevelLoadComplete()
        {
            Instance.ResetCollections();
            Instance.ResetFollowAudioData();
        }

        /// <summary>
        /// All current-music getters read the head of the music queue, which FadeToMusic moves when
        /// it starts a different sequence.
        /// </summary>
        public AudioClip GetCurrentMusic() {
            return musicStateQueue.GetHeadElement().Clip;
        }

        public MusicSequence GetCurrentSequence() {
            return musicStateQueue.GetHeadElement().Sequence;
        }

        public float GetCurrentMusicTargetVolume() {
            AudioState state = musicStateQueue.GetHeadElement();
            return state.TargetVolume;
        }

        /// <summary>
        /// Reports playback time across a two-part sequence. Once the opening clip has finished and
        /// the loop clip is playing, the opening length is added. For example, a 12 s opening with
        /// the loop source at 3 s returns 15 s.
        /// </summary>
        public float GetCurrentMusicTime() {
            AudioState state = musicStateQueue.GetHeadElement();
            if (state.Sequence.opening != null) {
                if (state.Clip != state.Sequence.opening) {
                    return state.Sequence.OpeningLength + state.Source.time;
                }
            }
            return state.Source.time;
        }

        public bool IsCurrentSelfTriggeredFadeout() {
            AudioState state = musicStateQueue.GetHeadElement();
            return state.IsSelfTriggeredFadeout();
        }

        /// <summary>
        /// A zero fade stops every music state at once; either way FadeToMusic is then called with
        /// no clip to fade out whatever is still playing.
        /// </summary>
        public void StopMusic(float fadeTime = 0.0f) {
            if(fadeTime == 0.0f) 
            {
                for (int i = 0; i < musicStateQueue.Count; i++) {
                    musicStateQueue.Get(i).Stop();
                }
            }

            // The bool in the sixth position picks the AudioClip overload, where it is the loop
            // flag.
            FadeToMusic(null, fadeTime, fadeTime, fadeTime, 1.0f, true);
        }

        /// <summary>
        /// Skips the call when the clip is already current unless force is set; force is passed on
        /// as restartTrackIfNotPlaying.
        /// </summary>
        public void PlayMusic(AudioClip clip, bool loop = true, bool force = false)
        {
            if(GetCurrentMusic() == clip && !force)
            {
                Log.Debug(Instance.gameObject, "Already playing music " + (clip == null ? "null" : clip.name));
                return;
            }

            // Hard stop first, so the new clip starts without a crossfade from the old one.
            StopMusic();
            FadeToMusic(clip, 1.0f, 1.0f, 1.0f, 1.0f, loop, 0.0f, 0.0f, force);
        }

        /// <summary>
        /// Crossfades to a sequence. If the head state already holds the same clips, it is
        /// restarted in place with no start delay. Otherwise the next queue element becomes the
        /// head and starts with the given delay. Then every other state that is playing and not
        /// already fading out fades over prevFadeOut. An empty sequence starts nothing and only
        /// fades the rest out.
        /// </summary>
        public void FadeToMusic(MusicSequence seq, float fadeIn, float fadeOut, float prevFadeOut, float targetVolume, float position = 0, float startDelay = 0, bool restartTrackIfNotPlaying = false, Action<AudioState> triggerFadeoutCallback = null, Action<AudioState> playbackCompleteCallback = null, Guid? guid = null) {
            Log.Debug(Instance.gameObject, "Playing music: \"{0}\", pos: {1}, time: {2}, target volume: {3}", seq, position, fadeIn, targetVolume);
            
            AudioState current = musicStateQueue.GetHeadElement();
            AudioState head = null;
            if (!seq.IsEmpty()) {
                // Reusing the current state avoids fading a track out and back in when the same
                // music is requested again.
                if (current.Sequence.HasSameClips(seq)) {
                    head = current;
                    head.Start(seq, position, fadeIn, fadeOut, targetVolume, 0, guid);
                    head.TriggerFadeoutCallback = triggerFadeoutCallback;
                    head.PlaybackCompleteCallback = playbackCompleteCallback;
                } else {
                    // restartTrackIfNotPlaying discards the requested position only on this
                    // branch, where a different sequence is starting.
                    position = restartTrackIfNotPlaying ? 0 : position;
                    head = musicStateQueue.GetNextElement();
                    head.Start(seq, position, fadeIn, fadeOut, targetVolume, startDelay, guid);
                    head.TriggerFadeoutCallback = triggerFadeoutCallback;
                    head.PlaybackCompleteCallback = playbackCompleteCallback;
                }
            }

            // Compares against head, so with an empty sequence head stays null and every playing
            // state is faded.
            for (int i = 0; i < musicStateQueue.Count; i++) {
                AudioState item = musicStateQueue.Get(i);
                if (item != head && !item.IsFadingOut() && item.IsPlaying()) {
                    item.FadeOut(prevFadeOut);
                }
            }
        }

        /// <summary>
        /// Wraps a single clip in a sequence. It returns early when that clip is already current,
        /// or when nothing plays and no clip is given, unless restartTrackIfNotPlaying is set.
        /// </summary>
        public void FadeToMusic(AudioClip clip, float fadeIn, float fadeOut, float prevFadeOut, float targetVolume, bool loop = true, float position = 0, float startDelay = 0, bool restartTrackIfNotPlaying = false, Action<AudioState> triggerFadeoutCallback = null, Action<AudioState> playbackCompleteCallback = null) {
            if(GetCurrentMusic() == clip && !restartTrackIfNotPlaying)
            {
                if(clip == null)
                {
                    Log.Debug(Instance.gameObject, "We are not playing music at the moment.");
                }
                else
                {
                    Log.Debug(Instance.gameObject, "Already playing music " + clip.name);
                }
                return;
            }

            // A looping clip goes in the loop slot and a one-shot clip in the opening slot of the
            // sequence.
            MusicSequence seq = loop ? new MusicSequence(null, clip) : new MusicSequence(clip, null);
            FadeToMusic(seq, fadeIn, fadeOut, prevFadeOut, targetVolume, position, startDelay, restartTrackIfNotPlaying, triggerFadeoutCallback, playbackCompleteCallback);
        }

        /// <summary>
        /// Starts ambient with no fade time at full target volume.
        /// </summary>
        public void PlayAmbient(AudioClip clip)
        {
            FadeToAmbient(clip, 0.0f, 1.0f);
        }

        /// <summary>
        /// Always takes the next ambient state, even for the clip already playing, and fades every
        /// other state over the same time.
        /// </summary>
        public void FadeToAmbient(AudioClip clip, float time, float targetVolume)
        {
            // Target is scaled by the Ambient collection volume; for example 0.8 requested with a
            // type volume of 0.5 gives 0.4.
            float v = targetVolume * _audioTypesToCollections[(int)AudioTypes.Ambient].Volume;

            MusicSequence seq = new MusicSequence(null, clip);

            AudioState head = ambientStateQueue.GetNextElement();
            head.Start(seq, time, v, 0.0f);

            for (int i = 0; i < ambientStateQueue.Count; i++) {
                AudioState item = ambientStateQueue.Get(i);
                if (item != head) {
                    item.FadeOut(time);
                }
            }
        }

        /// <summary>
        /// Stops all ambient states immediately, then starts an empty-clip sequence on the next
        /// state so the queue head holds no ambient clip.
        /// </summary>
        public void StopAmbient()
        {
            for (int i = 0; i < ambientStateQueue.Count; i++) {
                ambientStateQueue.Get(i).Stop();
            }
            FadeToAmbient(null, 0.0f, 1.0f);
        }

        /// <summary>
        /// Unlike the overload without arguments, this only fades existing states over fadeTime
        /// instead of stopping them first.
        /// </summary>
        public void StopAmbient(float fadeTime)
        {
            FadeToAmbient(null, fadeTime, 1.0f);
        }

        public AudioClip GetCurrentAmbient() {
            return ambientStateQueue.GetHeadElement().Clip;
        }

        /// <summary>
        /// Same opening-plus-loop time calculation as GetCurrentMusicTime, applied to the ambient
        /// head.
        /// </summary>
        public float GetCurrentAmbientTime() {
            AudioState state = ambientStateQueue.GetHeadElement();
            if (state.Sequence.opening != null) {
                if (state.Clip != state.Sequence.opening) {
                    return state.Sequence.OpeningLength + state.Source.time;
                }
            }
            return state.Source.time;
        }

        /// <summary>
        /// Advances every music and ambient state once per frame, then maintains the follow and
        /// frame-window lists.
        /// </summary>
        void Update()
        {
            for (int i = 0; i < musicStateQueue.Count; i++) {
                musicStateQueue.Get(i).Update();
            }

            for (int i = 0; i < ambientStateQueue.Count; i++) {
                ambientStateQueue.Get(i).Update();
            }
            
            // A playing, following source is moved to its target each frame. A destroyed target
            // stops the source and drops its entry.
            for(int i = 0; i < _followAudioData.Count; ++i)
            {
                FollowAudioData followData = _followAudioData[i];
                if(followData.source.isPlaying && followData.settings.follow && followData.go != null)
                {
                    followData.source.gameObject.transform.position = followData.transform.position;
                }
                else if (followData.go == null)
                {
                    followData.source.Stop();
                    _followAudioSourcesToAudioData.Remove(followData.source);
                    // The post-decrement keeps the loop from skipping the entry that slides into
                    // the removed slot.
                    _followAudioData.RemoveAt(i--);
                }

            }

            // Walks backwards so removals do not shift entries still to be visited; only the list
            // entry is removed here.
            for (int i = _frameCountData.Count-1; i >= 0; --i )
            {
                FrameCountData fcData = _frameCountData[i];

                if(!fcData.source.isPlaying)
                {
                    _frameCountData.Remove(fcData);
                }
            }
        }

        /// <summary>
        /// Copies every setting onto the source, so a pool source keeps nothing from its previous
        /// clip except its position.
        /// </summary>
        private static void SetClipSettings(AudioClip clip, AudioClipSettings settings, AudioSource s)
        {
            s.clip = clip;
            s.loop = settings.loop;
            s.priority = settings.priority;
            s.volume = settings.volume;
            s.pitch = settings.pitch;
            s.dopplerLevel = settings.dopplerLevel;
            s.rolloffMode = settings.rolloffMode;
            s.minDistance = settings.minDistance;
            s.panLevel = settings.panLevel;
            s.spread = settings.spread;
            s.maxDistance = settings.maxDistance;
        }

        public static void PlayClipAt(AudioClip clip, Transform t, Action<AudioClip> doneCallback = null, float volumeOverride = -1.0f)
        {
            PlayClipInternal(clip, t, doneCallback, volumeOverride);
        }

        /// <summary>
        /// A null object gives a null transform, so the clip plays wherever the pool source already
        /// sits, as with Play2DClip.
        /// </summary>
        public static void PlayClipAt(AudioClip clip, GameObject obj, Action<AudioClip> doneCallback = null, float volumeOverride = -1.0f) {
            Transform t = null;
            if(obj != null)
            {
                t = obj.transform;
            }
            PlayClipAt(clip, t, doneCallback, volumeOverride);
        }

        /// <summary>
        /// The only entry point that checks the singleton exists and is ready; otherwise it
        /// silently does nothing and never calls the callback.
        /// </summary>
        public static void Play2DClip(AudioClip clip, Action<AudioClip> doneCallback = null, float volumeOverride = -1.0f)
        {
            if(SoundManager.InstanceExists && SoundManager.InstanceReady)
            {
                PlayClipInternal(clip, null, doneCallback, volumeOverride);
            }
        }

        /// <summary>
        /// Looks up settings by clip name and falls back to defaultSettings when none are
        /// registered; clip must be non-null.
        /// </summary>
        public static AudioClipSettings GetSettings(AudioClip clip)
        {
            AudioClipSettings settings = AudioClipSettingsManager.Instance.GetAudioClipSettings(clip.name);
            if(settings == null) 
            {
                settings = Instance.defaultSettings;
            }
            return settings;
        }

        /// <summary>
        /// Rejects a null clip with a warning, applies the limits from the clip's settings, then
        /// configures and plays a pool source. A zero limit disables that check.
        /// </summary>
        private static void PlayClipInternal(AudioClip clip, Transform t, Action<AudioClip> doneCallback, float volumeOverride)
        {
            if(clip == null)
            {
                Log.Warning(Instance.gameObject, "clip is null in PlayClipInternal");
                return;
            }
            
            AudioClipSettings settings = GetSettings(clip);
            bool validClip = true;

            if(settings.maxPerFrameWindow > 0) 
            {
                // Counts sources with this clip started within the window. For example, with
                // frameWindow 5 and maxPerFrameWindow 2 at frame 100, two still-playing copies
                // started at frames 96 and 98 block a third.
                validClip = GetNumberOfClipsStartedWithinFrameWindow(clip, settings.frameWindow) < settings.maxPerFrameWindow;
            }

            // Checked only if the window test passed, so a rejected clip costs at most one scan of
            // the pool.
            if(validClip && settings.maxSimultaneous > 0)
            {
                validClip = GetNumberOfClipsPlaying(clip) < settings.maxSimultaneous;
            }

            if(validClip)
            {
                AudioSource s = Instance.GetSource();
                SetClipSettings(clip, settings, s);

                // The default of -1 leaves the settings volume in place; any value from 0 upward
                // replaces it.
                if(volumeOverride >= 0.0f)
                {
                    s.volume = volumeOverride;
                }

                // Without a transform the source is not moved, so its last position is kept.
                if(t != null)
                {
                    s.gameObject.transform.position = t.position;
                }

                s.Play();

                // Records the start frame for later window checks; an older entry for the same
                // reused source is removed from the list first so the list and dictionary stay
                // paired.
                if(settings.maxPerFrameWindow > 0)
                {
                    FrameCountData fcData = new FrameCountData();
                    fcData.source = s;
                    fcData.startFrame = Time.frameCount;
                    fcData.settings = settings;

                    if(Instance._audioSourceToFrameCountData.ContainsKey(s))
                    {
                        Instance._frameCountData.Remove(Instance._audioSourceToFrameCountData[s]);
                    }

                    Instance._audioSourceToFrameCountData[s] = fcData;
                    Instance._frameCountData.Add(fcData);
                }

                if(settings.follow && t != null)
                {
                    FollowAudioData data = new FollowAudioData();
                    data.source = s;
                    data.transform = t;
                    data.go = t.gameObject;
                    data.settings = settings;

                    // GetSource already drops follow data for the source it returns; this check
                    // keeps the pair consistent in any case.
                    if(Instance._followAudioSourcesToAudioData.ContainsKey(s))
                    {
                        Instance._followAudioData.Remove(Instance._followAudioSourcesToAudioData[s]);
                    }

                    Instance._followAudioSourcesToAudioData[s] = data;
                    Instance._followAudioData.Add(data);
                }

                // The callback runs when the source stops or is given another clip, whichever
                // comes first.
                if (doneCallback != null) 
                {
                    Instance.StartCoroutine(Instance.InvokeWhenDone(s, clip, doneCallback));
                }
            }
            else
            {
                // A throttled clip still reports completion at once, so callers waiting on the
                // callback are not left hanging.
                if(doneCallback != null)
                {
                    doneCallback(clip);
                }
            }
        }

        /// <summary>
        /// Counts only sources that are playing this clip and have a frame-count record with
        /// startFrame no earlier than the current frame minus the window.
        /// </summary>
        private static int GetNumberOfClipsStartedWithinFrameWindow(AudioClip clip, int frameWindow)
        {
            int count = 0;

            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                AudioSource s = Instance._oneOffSources[i];

                if(s != null && s.clip != null && s.clip == clip && s.isPlaying && Instance._audioSourceToFrameCountData.ContainsKey(s))
                {
                    FrameCountData data = Instance._audioSourceToFrameCountData[s];
                    int startRange = Time.frameCount-frameWindow;
                    if(data.startFrame >= startRange)
                    {
                        count += 1;
                    }

                }

            }

            return count;

        }

        /// <summary>
        /// Counts playing pool sources holding this clip; music and ambient sources are not
        /// counted.
        /// </summary>
        private static int GetNumberOfClipsPlaying(AudioClip clip)
        {
            int count = 0;

            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                AudioSource s = Instance._oneOffSources[i];

                if(s != null && s.clip != null && s.clip == clip && s.isPlaying)
                {
                    count += 1;
                }

            }
            return count;
        }

        IEnumerator InvokeWhenDone(AudioSource source, AudioClip clip, Action<AudioClip> doneCallback)
        {
            // Also ends when GetSource hands the source to another clip, so the callback can fire
            // before the original clip finishes.
            while (source.isPlaying && source.clip == clip)
            {
                yield return null;
            }
            if (doneCallback!=null)
            {
                doneCallback(clip);
            }
        }

        /// <summary>
        /// Stops every pool source holding the clip and removes its follow and frame-count
        /// tracking.
        /// </summary>
        public static void StopClip(AudioClip clip)
        {
            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                if(Instance._oneOffSources[i] != null && 
                    Instance._oneOffSources[i].clip != null && 
                    Instance._oneOffSources[i].clip == clip)
                {
                    // Looping is cleared before stopping so the stopped source keeps no loop
                    // setting.
                    Instance._oneOffSources[i].loop = false;
                    Instance._oneOffSources[i].Stop();

                    if(Instance._followAudioSourcesToAudioData.ContainsKey(Instance._oneOffSources[i]))
                    {
                        FollowAudioData data = Instance._followAudioSourcesToAudioData[Instance._oneOffSources[i]];

                        Instance._followAudioSourcesToAudioData.Remove(Instance._oneOffSources[i]);
                        Instance._followAudioData.Remove(data);
                    }

                    if(Instance._audioSourceToFrameCountData.ContainsKey(Instance._oneOffSources[i]))
                    {
                        FrameCountData data = Instance._audioSourceToFrameCountData[Instance._oneOffSources[i]];

                        Instance._audioSourceToFrameCountData.Remove(Instance._oneOffSources[i]);
                        Instance._frameCountData.Remove(data);
                    }
                }
            }
        }


        public static void SetVolume(AudioClip clip, float volume)
        {
            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                if(Instance._oneOffSources[i] != null && 
                    Instance._oneOffSources[i].clip != null && 
                    Instance._oneOffSources[i].clip == clip)
                {
                    Instance._oneOffSources[i].volume = volume;
                }
            }
        }

        /// <summary>
        /// Returns the volume of the first pool source holding the clip, playing or not.
        /// </summary>
        public static float GetVolume(AudioClip clip)
        {
            for(int i = 0; i < Instance._oneOffSources.Length; ++i)
            {
                if(Instance._oneOffSources[i] != null && 
                    Instance._oneOffSources[i].clip != null && 
                    Instance._oneOffSources[i].clip == clip)
                {
                    return Instance._oneOffSources[i].volume;
                }
            }

            // Also returned when the clip has a source with volume 0, so the two cases cannot be
            // told apart.
            return 0.0f;
        }

        /// <summary>
        /// Order matters: the pool array and defaultSettings must exist before ResetSource and
        /// ResetCollections use them, and the saved global volume is applied before IsReady is set.
        /// </summary>
        public override void Initialize() 
        {
            base.Initialize();
            
            _nextSource = 0;
            
            // Creates an empty array; the loop further down fills every slot.
            _oneOffSources = new AudioSource[MAX_SOURCE];

            // setup music sources
            GameObject musicGo = new GameObject("MusicSource");
            musicGo.ReparentTo(this.gameObject);

            _primaryMusicSource = musicGo.AddComponent<AudioSource>();
            _primaryMusicSource.maxDistance = SOURCE_2D_MAX_DISTANCE;
            _secondaryMusicSource = musicGo.AddComponent<AudioSource>();
            _secondaryMusicSource.maxDistance = SOURCE_2D_MAX_DISTANCE;

            // Both music sources sit on one GameObject; each AudioState wraps one of them, giving
            // the two states FadeToMusic alternates between.
            this.musicStateQueue = new CircularQueue<AudioState>(new AudioState[] {
                new AudioState(_primaryMusicSource), 
                new AudioState(_secondaryMusicSource)
            });

            // setup ambient sources
            GameObject ambientGo = new GameObject("AmbientSource");
            ambientGo.ReparentTo(this.gameObject);

            _primaryAmbientSource = ambientGo.AddComponent<AudioSource>();
            _primaryAmbientSource.maxDistance = SOURCE_2D_MAX_DISTANCE;
            _secondaryAmbientSource = ambientGo.AddComponent<AudioSource>();
            _secondaryAmbientSource.maxDistance = SOURCE_2D_MAX_DISTANCE;

            this.ambientStateQueue = new CircularQueue<AudioState>(new AudioState[] {
                new AudioState(_primaryAmbientSource), 
                new AudioState(_secondaryAmbientSource)
            });

            // Created before the pool loop because ResetSource applies these settings to each new
            // source.
            defaultSettings = new AudioClipSettings();

            for(int i = 0; i < MAX_SOURCE; ++i)
            {
                GameObject newGo = new GameObject("AudioSource" + (i));
                newGo.ReparentTo(this.gameObject);

                AudioSource newAudioSource = newGo.AddComponent<AudioSource>();

                // Clears the new source to default settings with no clip, which marks it free for
                // GetSource.
                ResetSource(newAudioSource);

                DontDestroyOnLoad(newAudioSource.gameObject);

                _oneOffSources[i] = newAudioSource;
            }

            // Every AudioTypes value starts as not fading so the IsFadingSFX lookup always finds a
            // key.
            _isFading = new Dictionary<AudioTypes, bool>();
            foreach(AudioTypes t in Enum.GetValues(typeof(AudioTypes))) 
            {
                _isFading[t] = false;
            }

            // Builds the per-type collections, which restores saved type volumes, and clears any
            // follow tracking.
            ResetCollections();
            ResetFollowAudioData();
            Volume(PlayerPrefs.GetFloat("SoundManager_GlobalVolume", 1.0f));
            // Set last so Play2DClip only starts playing once all sources and collections exist.
            IsReady = true;
        }

        private void ResetFollowAudioData()
        {
            _followAudioSourcesToAudioData.Clear();
            _followAudioData.Clear();
        }

        private void ResetFrameCountData()
        {
            _audioSourceToFrameCountData.Clear();
            _frameCountData.Clear();
        }

        /// <summary>
        /// Replaces every collection with a new one, so sources registered earlier are dropped and
        /// only pool sources are added back below.
        /// </summary>
        private void ResetCollections()
        {
            _audioTypesToCollections.Clear();
            foreach(AudioTypes t in Enum.GetValues(typeof(AudioTypes))) 
            {
                _audioTypesToCollections[(int)t] = new AudioTypeCollection();
                _audioTypesToCollections[(int)t].audioType = t;
                // Going through Volume also rewrites the saved value and, for Music, sends
                // SetMusicVolume.
                Volume(t, PlayerPrefs.GetFloat(string.Format("SoundManager_{0}Volume", t.ToString()), 1.0f));
            }

            // Every pool source joins the Effect collection with its current volume recorded as
            // its original volume.
            foreach (AudioSource audioSource in _oneOffSources)
            {
                AudioSourceInfo info = new AudioSourceInfo();
                info.audioSource = audioSource;
                info.originalVolume = info.audioSource.volume;
                _audioTypesToCollections[(int)AudioTypes.Effect].audioSourceInfos.Add(info);
            }
        }

        /// <summary>
        /// Searches round-robin from _nextSource for a free source, meaning one with no clip or not
        /// playing. If all are busy, it steals one.
        /// </summary>
        private AudioSource GetSource()
        {
            int it = 0;
            while(_oneOffSources[_nextSource].clip != null && _oneOffSources[_nextSource].isPlaying)
            {
                _nextSource++;
                it++;
                if(_nextSource >= MAX_SOURCE)
                {
                    _nextSource = 0;
                }
                // After MAX_SOURCE advances the cursor is back where it started, for example at
                // index 7 again with 30 sources, and that source is stopped and reused.
                if(it > MAX_SOURCE - 1)
                {
                    _oneOffSources[_nextSource].Stop();
                    break;
                }
            }

            AudioSource ret = _oneOffSources[_nextSource];

            ResetSource(ret);
            // Follow data from the source's previous use is removed so Update does not move it to
            // the old target.
            if(_followAudioSourcesToAudioData.ContainsKey(ret))
            {
                _followAudioData.Remove(_followAudioSourcesToAudioData[ret]);
                _followAudioSourcesToAudioData.Remove(ret);
            }

            // The cursor moves past the returned source so the next request starts its search at
            // the following slot.
            _nextSource++;
            if(_nextSource >= MAX_SOURCE)
            {
                _nextSource = 0;
            }

            return ret;
        }

        private void ResetSource(AudioSource s)
        {
            SetClipSettings(null, defaultSettings, s);
        }

        /// <summary>
        /// True only while the FadeOut coroutine for the Effect type is running.
        /// </summary>
        public bool IsFadingSFX
        {
            get
            {
                return _isFading[AudioTypes.Effect];
            }
        }

        /// <summary>
        /// Clamps the target to 0..1 and the time to zero or more. A null source returns null
        /// without calling back. A source already at the target calls back at once and returns
        /// null.
        /// </summary>
        public static Coroutine FadeSource(AudioSource source, float targetVolume, float time, Action callback, float delay = 0.0f)
        {
            if(source == null) 
            {
                return null;
            }

            targetVolume = Mathf.Clamp01(targetVolume);
            time = Mathf.Max(0.0f, time);

            if(targetVolume == source.volume) 
            {
                if(callback != null) 
                {
                    callback();
                }
                return null;
            }

            return Instance.StartCoroutine(FadeCoroutine(source, targetVolume, time, callback, delay));
        }

        /// <summary>
        /// Interpolates from the volume at start, after the optional delay, using unscaled time so
        /// fades keep running when the time scale is zero.
        /// </summary>
        private static IEnumerator FadeCoroutine(AudioSource source, float targetVolume, float time, Action callback, float delay)
        {
            if(delay > 0.0f) 
            {
                yield return new WaitForSeconds(delay);
            }

            float startVolume = source.volume;
            float t = 0f;
            // With time 2 at 60 frames per second, t grows by about 0.0083 per frame, so the fade
            // lasts about 120 frames.
            while (t < 1.0f) {
                float volume = Mathf.Lerp(startVolume, targetVolume, t);
                if (source == null) {
                    yield break;
                }
                source.volume = volume;
                // The clamp stops t at exactly 1, which ends the loop.
                t = Mathf.Clamp01(t + Time.unscaledDeltaTime / time);
                yield return null;
            }

            // The source may be destroyed during the fade; the coroutine then exits without
            // setting the final volume or calling back.
            if (source == null) {
                yield break;
            }

            source.volume = targetVolume;

            if (callback != null) 
            {
                callback();
            }
        }

        #region FadeOutMethodsGeneric

        /// <summary>
        /// Linearly lowers a type's collection volume over real time, then stops that collection
        /// and restores the starting volume so later sounds of the type play at the previous level.
        /// It returns an IEnumerator, so it only runs when passed to StartCoroutine.
        /// </summary>
        public IEnumerator FadeOut(AudioTypes type, float duration, System.Action fadeOutCompleteCallback)
        {
            float startTime = Time.realtimeSinceStartup;
            float endTime = Time.realtimeSinceStartup + duration;

            float startVolume = _audioTypesToCollections[(int)type].Volume;
            float currentTimePercent = 1.0f;

            _isFading[type] = true;

            while(Time.realtimeSinceStartup < endTime)
            {
                currentTimePercent = (Time.realtimeSinceStartup - startTime) / duration;
                // With a start volume of 0.8 and a duration of 2 s, half a second in gives 0.75 ×
                // 0.8 = 0.6.
                _audioTypesToCollections[(int)type].Volume = (1.0f - currentTimePercent) * startVolume;
                yield return null;
            }
            // A zero or negative duration skips the loop and goes straight to stopping and
            // restoring.
            _audioTypesToCollections[(int)type].Stop();
            _audioTypesToCollections[(int)type].Volume = startVolume;
            _isFading[type] = false;

            if (fadeOutCompleteCallback != null)
            {
                fadeOutCompleteCallback();
            }
        }

        #endregion FadeOutMethodsGeneric

        #region FadeOutMethodsSpecific

        /// <summary>
        /// Effect-type shortcut; the caller must still start the returned coroutine.
        /// </summary>
        public IEnumerator FadeOutSFX(float duration, System.Action fadeOutCompleteCallback)
        {
            return FadeOut(AudioTypes.Effect, duration, fadeOutCompleteCallback);
        }

        #endregion FadeOutMethodsSpecific
    }

}
