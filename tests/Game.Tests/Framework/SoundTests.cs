using System.Collections.Generic;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class SoundTests : System.IDisposable
    {
        public SoundTests()
        {
            Player.Reset();
            GameObject go = new GameObject("_managers");
            GlobalManager.Register<SoundManager>(go);
            GlobalManager.Register<AudioClipSettingsManager>(go);
        }

        public void Dispose()
        {
            GlobalManager.ShutdownAll();
        }

        static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        }

        [Fact]
        public void A2DClipPlaysAndCallsBackWhenItsLengthHasPassed()
        {
            AudioClip click = Clip("click", 0.5f);
            List<AudioClip> done = new List<AudioClip>();

            SoundManager.Play2DClip(click, done.Add, 0.8f);
            Player.Wait(0.2f);
            Assert.Equal(0.8f, SoundManager.GetVolume(click));
            Assert.Empty(done);

            Player.Wait(0.5f);
            Assert.Equal(new[] { click }, done);
        }

        [Fact]
        public void ACategoryVolumeIsSavedAndRescalesPlayingSources()
        {
            List<float> musicVolumes = new List<float>();
            System.Action<float> onMusicVolume = musicVolumes.Add;
            Messenger.Accept("SetMusicVolume", onMusicVolume);
            AudioClip click = Clip("click", 5f);
            SoundManager.Play2DClip(click);

            SoundManager.Volume(AudioTypes.Effect, 0.25f);
            SoundManager.Volume(AudioTypes.Music, 0.4f);
            Messenger.Ignore("SetMusicVolume", onMusicVolume);

            Assert.Equal(0.25f, SoundManager.GetVolume(click));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundManager_EffectVolume", 1f));
            Assert.Equal(new[] { 0.4f }, musicVolumes);
            SoundManager.Volume(AudioTypes.Effect, 1f);
            SoundManager.Volume(AudioTypes.Music, 1f);
        }

        [Fact]
        public void AMusicCrossfadeFadesOneStateOutAndTheNextIn()
        {
            SoundManager sound = SoundManager.Instance;
            AudioClip first = Clip("first", 30f), second = Clip("second", 30f);
            sound.FadeToMusic(first, 1f, 1f, 1f, 1f);
            Player.Wait(2f);
            AudioState firstState = sound.musicStateQueue.GetHeadElement();
            Assert.Equal(1f, firstState.Source.volume);

            sound.FadeToMusic(second, 2f, 1f, 2f, 0.5f);
            Player.Wait(1f);
            AudioState secondState = sound.musicStateQueue.GetHeadElement();
            Assert.Same(second, sound.GetCurrentMusic());
            Assert.InRange(secondState.Source.volume, 0.2f, 0.3f);
            Assert.InRange(firstState.Source.volume, 0.4f, 0.6f);

            Player.Wait(1.1f);
            Assert.Equal(0.5f, secondState.Source.volume);
            Assert.False(firstState.IsPlaying());
            Assert.Null(firstState.Clip);
        }

        [Fact]
        public void MusicBelowFullVolumeRestartsAndFadesOutFromItsLevel()
        {
            SoundManager sound = SoundManager.Instance;
            SoundManager.Volume(AudioTypes.Music, 0.5f);
            AudioClip theme = Clip("theme", 30f);
            sound.FadeToMusic(theme, 1f, 1f, 1f, 1f);
            Player.Wait(2f);
            AudioState state = sound.musicStateQueue.GetHeadElement();
            sound.FadeToMusic(new MusicSequence(null, theme), 1f, 1f, 1f, 1f);
            Player.Frames(1);
            float restarted = state.Source.volume;
            state.FadeOut(2f);
            Player.Wait(1f);
            SoundManager.Volume(AudioTypes.Music, 1f);

            Assert.Equal(0.5f, restarted);
            Assert.InRange(state.Source.volume, 0.2f, 0.3f);
        }

        [Fact]
        public void AFollowingSoundStopsAloneWithItsObjectAndLeavesItsSourceWhenReused()
        {
            AudioClipSettings follow = new AudioClipSettings("engine", 1f);
            follow.follow = true;
            AudioClipSettingsManager.Instance.Add("engine", follow);
            AudioClip engine = Clip("engine", 1f), ping = Clip("ping", 9f);
            GameObject ship = new GameObject("ship"), probe = new GameObject("probe");
            SoundManager.PlayClipAt(engine, ship);
            SoundManager.PlayClipAt(engine, probe);
            Object.Destroy(probe);
            Player.Frames(2);
            AudioSource first = GameObject.Find("AudioSource0").GetComponent<AudioSource>();
            Assert.True(first.isPlaying);

            Player.Wait(1f);
            for (int i = 0; i < 29; i++)
                SoundManager.Play2DClip(ping);
            Object.Destroy(ship);
            Player.Frames(2);
            Assert.Same(ping, first.clip);
            Assert.True(first.isPlaying);
        }

        [Fact]
        public void AClipsSettingsEntryChangesHowItPlays()
        {
            AudioClip boop = Clip("boopSFXClip", 1f);
            List<AudioClip> done = new List<AudioClip>();

            SoundManager.Play2DClip(boop);
            SoundManager.Play2DClip(boop, done.Add);

            Assert.Equal(0.6f, SoundManager.GetVolume(boop));
            Assert.Equal(new[] { boop }, done);
            Assert.Equal(1f, SoundManager.GetSettings(Clip("other", 1f)).volume);
        }

        [Fact]
        public void ALoopingSourceOutOfRangeStopsAndComesBack()
        {
            Player.RegisterScene(7, "culling", () =>
            {
                new GameObject("listener").AddComponent<AudioListener>();
                AudioSource hum = new GameObject("hum").AddComponent<AudioSource>();
                hum.clip = Clip("hum", 2f);
                hum.loop = true;
                hum.maxDistance = 10f;
                hum.Play();
            });
            Player.Load(7);
            GlobalManager.Register<AudioSourceDistanceCullingManager>(GameObject.Find("_managers"));
            Player.Load(7);
            AudioSource source = GameObject.Find("hum").GetComponent<AudioSource>();

            source.transform.position = new Vector3(30f, 40f, 0f);
            Player.Frames(1);
            Assert.False(source.isPlaying);

            source.transform.position = new Vector3(3f, 4f, 0f);
            Player.Frames(1);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void AnAnimationEventPlaysTheCollectionsSound()
        {
            GameObject robot = new GameObject("robot");
            AudioSource source = robot.AddComponent<AudioSource>();
            SoundEventListener listener = robot.AddComponent<SoundEventListener>();
            SoundCollection steps = ScriptableObject.CreateInstance<SoundCollection>();
            steps.Sounds = new[] { Clip("step0", 1f), Clip("step1", 1f) };

            listener.PlaySoundAdvanced(new AnimationEvent { objectReferenceParameter = steps, floatParameter = 0.7f, intParameter = 2 });

            Assert.Same(steps.Sounds[1], source.clip);
            Assert.Equal(0.7f, source.volume);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void TheSoundDebugWindowShowsAVolumeSliderForEachCategoryAndSetsATypedVolume()
        {
            string screen = Player.Execute("call SoundDebugWindow.Toggle");

            Assert.Contains("[GUI Label] Audio", screen);
            Assert.Contains("[GUI Slider] Global Volume: 1", screen);
            Assert.Contains("[GUI Slider] Music Volume: 1", screen);

            Assert.Contains("[GUI Slider] Music Volume: 0.5", Player.Execute("type \"Music Volume\" 0.5"));
            Assert.Equal(0.5f, SoundManager.GetVolume(AudioTypes.Music));
            SoundManager.Volume(AudioTypes.Music, 1f);
            SoundDebugWindow.Close();
        }
    }
}
