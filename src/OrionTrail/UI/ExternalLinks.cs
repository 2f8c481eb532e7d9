/*
 * Opens one of two fixed external pages. Inside the web player it has the hosting page's
 * JavaScript open a new window; on every other platform it passes the address to
 * Application.OpenURL.
 */
namespace LanleVan.OrionTrail.UI {
    using UnityEngine;
    public class ExternalLinks {
        /// <summary>
        ///   <para>URL to Kickstarter page.</para>
        /// </summary>
        public const string GREENLIGHT_URL = "https://campaign.example/projects/studio/game";
        /// <summary>
        ///   <para>URL to soundcloud page</para>
        /// </summary>
        public const string BANDCAMP_URL = "https://music.example/composer/sets/soundtrack";
        public static void OpenGreenlight() {
            ExternalLinks.Open("https://campaign.example/projects/studio/game");
        }
        public static void OpenBandcamp() {
            ExternalLinks.Open("https://music.example/composer/sets/soundtrack");
        }
        /// <summary>
        /// Both public openers go through here, so the platform check is made in one place for
        /// either link.
        /// </summary>
        private static void Open(string url) {
            if(Application.isWebPlayer) {
                Application.ExternalEval(string.Format("window.open(\"{0}\");", url));
            }
            else {
                Application.OpenURL(url);
            }
        }
    }
}
