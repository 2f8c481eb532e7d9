/*
 * Animates by enabling one frame GameObject's Renderer at a time, stepping through frames at
 * frameRate per second and wrapping back to the first. Play resets to frame 0, Pause and Resume
 * shift the timing so the current frame keeps its remaining time, and Stop hides every frame.
 * Every entry in frames needs a Renderer.
 */
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    public class Flipbook : MonoBehaviour
    {
        // Public fields
        public bool playOnStart;
        public GameObject[] frames;
        public float frameRate;

        // Private fields
        private int currentIndex;
        private float lastFlipTime;
        private float pauseTime;

        // Accessors
        public bool Running { get; private set; }

        // Public methods
        public void Play()
        {
            this.HideAllFrames();

            this.currentIndex = 0;
            this.lastFlipTime = Time.time;
            this.frames[this.currentIndex].GetComponent<Renderer>().enabled = true;
            this.Running = true;
        }

        public void Stop()
        {
            this.Running = false;
            this.HideAllFrames();
        }

        public void Pause()
        {
            this.pauseTime = Time.time;
            this.Running = false;
        }

        public void Resume()
        {
            // Pushes the last flip forward by the paused duration; paused at 5.0 and resumed at
            // 7.0, the next flip comes two seconds later than it would have.
            this.lastFlipTime += Time.time - this.pauseTime;
            this.Running = true;
        }

        // Unity methods
        private void Start()
        {
            if (this.playOnStart)
            {
                this.Play();
            }
        }

        private void Update()
        {
            // With frameRate 12, a flip is due about 0.083 s after the last one, and a frameRate
            // of 0 gives an infinite interval, so the frame never advances. At most one step
            // happens per Update, so a long frame does not skip frames.
            if (this.Running && Time.time >= this.lastFlipTime + (1f / this.frameRate))
            {
                this.frames[this.currentIndex].GetComponent<Renderer>().enabled = false;

                this.currentIndex = (this.currentIndex + 1) % this.frames.Length;
                this.frames[this.currentIndex].GetComponent<Renderer>().enabled = true;

                this.lastFlipTime = Time.time;
            }
        }

        // Private methods
        private void HideAllFrames()
        {
            foreach (GameObject frame in this.frames)
            {
                frame.GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
