/*
 * Fades the Image on its own GameObject with CrossFadeAlpha and toggles the object when the fade
 * ends. FadeOut activates it at alpha 0 and raises alpha to 1, leaving it active, while FadeIn
 * lowers alpha to 0 and then deactivates it. Awake must have cached the Image before either call.
 */
namespace LanleVan.OrionTrail.UI {
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    public class LazyFader : MonoBehaviour {
        protected Image emptyImage;
        public void Awake() {
            this.emptyImage = base.GetComponent<Image>();
        }

        public void FadeOut(float duration, Action callback) {
            // Stopping any running fade keeps its callback and activation change from firing after
            // this one.
            base.StopAllCoroutines();
            this.emptyImage.canvasRenderer.SetAlpha(0f);
            base.gameObject.SetActive(true);
            base.StartCoroutine(this.Fade(1f, duration, callback, true));
        }

        public void FadeIn(float duration, Action callback) {
            base.StopAllCoroutines();
            base.StartCoroutine(this.Fade(0f, duration, callback, false));
        }

        public void FadeIn(float duration) {
            this.FadeIn(duration, delegate {
            });
        }

        private IEnumerator Fade(float toAlpha, float duration, Action callback, bool activeOnFinish) {
            yield return 0;
            this.emptyImage.CrossFadeAlpha(toAlpha, duration, false);
            while(true) {
                yield return 0;
                float alpha = this.emptyImage.canvasRenderer.GetAlpha();
                // Polled once per frame; the loop ends only when the renderer's alpha equals the
                // target exactly.
                if(alpha == toAlpha) {
                    break;
                }
            }
            base.gameObject.SetActive(activeOnFinish);
            if(callback != null) {
                callback();
            }
        }
    }
}
