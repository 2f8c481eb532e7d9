/*
 * A singleton debug window for the sound manager. Toggle<T> creates a GameObject with a T
 * component and calls InitInternal, which adds a GUIWindow whose draw callback shows one volume
 * slider per AudioTypes value and whose close callback runs Close. Close calls DestroyInternal,
 * destroys the object and clears the static instance so the next Toggle builds a fresh one.
 * Separately, OnGUI draws a column for each entry of the sound manager's music and ambient state
 * queues along the bottom of the screen, with the head entry highlighted.
 */
using System;
using LanleVan.Framework.OnGUI;
using LanleVan.Framework.Managers;
using UnityEngine;
using LanleVan.Framework.DebugConsole;
using Object = UnityEngine.Object;

namespace LanleVan.Framework.Sound
{

    /// <summary>
    /// Debug component for the sound manager that allows us to easily set volumes and stop samples.
    /// </summary>
    public class SoundDebugWindow : MonoBehaviour
    {

        private const string gameObjectName = "SoundDebugWindow";

        private GUIWindow guiWindow;

        private static SoundDebugWindow instance;

        private GUIStyle labelStyle;

        /// <summary>
        /// Multiplies every pixel size in DrawAudioState and the spacing in OnGUI; at 3, columns
        /// sit 60 * 3 = 180 px apart.
        /// </summary>
        private float scaleFactor = 3;

        protected virtual void InitInternal()
        {

            guiWindow = gameObject.AddComponent<GUIWindow>();
            // The window opens at (4, 150), sized 300x400. Its close action goes through the
            // static Close so the instance field is cleared as well.
            guiWindow.Init("Audio", new Rect(4, 150, 300, 400),
                 DrawDebugWindow, null, new Action(() => Close()));
        }

        protected virtual void DestroyInternal()
        {

        }

        /// <summary>
        /// Close the debug window.
        /// </summary>
        public static void Close()
        {

            // With no open window this does nothing. Clearing instance after Destroy lets the next
            // Toggle create a new window.
            if (instance != null)
            {

                instance.DestroyInternal();
                Destroy(instance.gameObject);
                instance = null;
            }
        }

        /// <summary>
        /// Toggles the debug window for viewing and editing sound manager track and volume data.
        /// </summary>
        [CommandDescription("Toggles a debug window for viewing and editing sound manager track and volume data.")]
        public static void Toggle<T>() where T : SoundDebugWindow
        {

            // An open window is closed whatever T is, so a second Toggle call acts as a close.
            if (instance != null)
            {

                Close();
                return;
            }

            GameObject go = new GameObject(gameObjectName);
            // The instance is assigned before InitInternal, so subclass overrides of InitInternal
            // and DestroyInternal can pair setup with teardown.
            instance = go.AddComponent<T>();
            instance.InitInternal();

        }



        private void DrawDebugWindow(bool expanded, Rect innerRect)
        {
            if (expanded)
            {
                GUILayout.Space(20);

                // Global uses the overall volume overloads; every other track uses the per-track
                // overloads.
                foreach (AudioTypes track in Enum.GetValues(typeof(AudioTypes)))
                {
                    if (track == AudioTypes.Global)
                    {
                        GUILayout.Label("Global Volume");

                        var oldVol = SoundManager.GetVolume();
                        var newVol = GUILayout.HorizontalSlider(oldVol, 0, 1);

                        // Writes only when the slider moved, so repaints with no input leave
                        // SoundManager untouched.
                        if (newVol != oldVol)
                        {
                            SoundManager.Volume(newVol);
                        }

                    }
                    else
                    {

                        GUILayout.Label(track + " Volume");

                        var oldVol = SoundManager.GetVolume(track);
                        var newVol = GUILayout.HorizontalSlider(oldVol, 0, 1);

                        if (newVol != oldVol)
                        {
                            SoundManager.Volume(track, newVol);
                        }
                    }
                }

            }
        }

        private void DrawAudioState(AudioState s, bool isHead, float x)
        {

            // Created on the first draw and reused for all later labels.
            if (labelStyle == null)
            {


                labelStyle = new GUIStyle();
                labelStyle.fontSize = 10;
            }

            // Bar height in pixels, e.g. Percent 0.5 gives 50 * 3 = 150 px.
            var height = (s.Percent * 100) * scaleFactor;
            var clipName = s.Clip == null ? "<none>" : s.Clip.name.Replace("music_", string.Empty);
            var vol = s.Clip == null ? 0 : s.Source.volume;
            // Playhead as a fraction of clip length, from 0 to 1; it is 0 when there is no clip or
            // the source is stopped.
            var time = (s.Clip == null || !s.Source.isPlaying) ? 0 : s.Source.time / s.Clip.length;

            // A bottom-anchored bar that grows upward from just above the 30 * scale footer; white
            // for the head state, gray otherwise.
            OnGUIUtils.DrawBox(new Rect(x + (10 * scaleFactor),
                Screen.height - (30 * scaleFactor) - height,
                30 * scaleFactor,
                height),
                string.Empty, isHead ? Color.white : Color.gray, Color.black);

            OnGUIUtils.DrawBox(new Rect(x, Screen.height - (30 * scaleFactor), 50 * scaleFactor, 10 * scaleFactor), string.Empty,
             Color.white, Color.black);

            OnGUIUtils.DrawBox(new Rect(x, Screen.height - (20 * scaleFactor), 50 * scaleFactor, 20 * scaleFactor), string.Empty,
                  Color.white, Color.black);

            // Progress fill over the name strip, e.g. time 0.5 gives 0.5 * 150 = 75 px.
            OnGUIUtils.DrawBox(new Rect(x, Screen.height - (30 * scaleFactor), time * 50 * scaleFactor, 10 * scaleFactor), string.Empty,
                   Color.gray, Color.black);

            GUI.Label(new Rect(x + (2 * scaleFactor), Screen.height - (28 * scaleFactor), 50 * scaleFactor, 20 * scaleFactor), clipName, labelStyle);

            GUI.Label(new Rect(x + (2 * scaleFactor), Screen.height - (18 * scaleFactor), 50 * scaleFactor, 20 * scaleFactor), vol + string.Empty, labelStyle);
        }


        private void OnGUI()
        {

            // Music columns come first, then a 20 * scale gap, then ambient columns.
            double x = 10;
            var headMusicTrack = SoundManager.Instance.musicStateQueue.GetHeadElement();

            for (int i = 0; i < SoundManager.Instance.musicStateQueue.Count; i++)
            {

                var s = SoundManager.Instance.musicStateQueue.Get(i);
                // Reference comparison with the queue head marks the active state.
                DrawAudioState(s, s == headMusicTrack, (float)x);
                x += 60 * scaleFactor;
            }

            x += 20 * scaleFactor;

            var headAmbientTrack = SoundManager.Instance.ambientStateQueue.GetHeadElement();
            for (int i = 0; i < SoundManager.Instance.ambientStateQueue.Count; i++)
            {

                var s = SoundManager.Instance.ambientStateQueue.Get(i);
                DrawAudioState(s, s == headAmbientTrack, (float)x);
                x += 60 * scaleFactor;
            }
        }
    }
}
