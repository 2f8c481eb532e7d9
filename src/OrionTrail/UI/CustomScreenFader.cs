/*
 * Hides LazyFader's Instance, Awake and Start with new, so the overlay is reached as this type and
 * starts inactive.
 */
using UnityEngine;
using UnityEngine.UI;


namespace LanleVan.OrionTrail.UI
{
	public class CustomScreenFader : LazyFader
	{
        public new static CustomScreenFader Instance {
            get;
            private set;
        }

		public new void Awake()
		{
            base.Awake();
			
			// Renderer alpha multiplies the colour's alpha, so the opaque colour stays hidden
			// until a fade raises it.
			emptyImage.canvasRenderer.SetAlpha(0f); // Make visible image transparent
			emptyImage.color = new Color(0f, 0f, 0f, 1f); // Make any fades that occur black
            Instance = this;
		}

        public new void Start()
        {
            
            gameObject.SetActive(false);
        }
	}
}
