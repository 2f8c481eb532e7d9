/*
 * Carries a planet's revealed and mystery text and sprites, passes interactability through to an
 * optional OTButton, and offsets its animation when it starts.
 */
using LanleVan.OrionTrail.UI;
using System;
using UnityEngine;

namespace LanleVan.Gameplay.OrionTrail.UI
{
	public class Planet : MonoBehaviour
	{
		public string displayName;
		public string mysteryDisplayName;

		public string displayDescription;
		public string mysteryDescription;

		public Sprite planetSurfaceSprite;
		public Sprite planetBackdropSprite;
		[SerializeField]
		OTButton button;


		private void Start()
		{
			Animator animator = GetComponent<Animator>();
			if(animator != null)
			{
				// Advancing the Animator by 0 to 3 seconds puts this planet at a random point in
				// its animation, out of phase with other planets.
				var randomSpeedModifier = UnityEngine.Random.value * 3.0f;

				animator.Update(randomSpeedModifier);
			}
		}


		/// <summary>
		/// Reads false and ignores writes when no button is assigned.
		/// </summary>
		public bool Interactable
		{
			get
			{
				if (button == null)
				{
					return false;
				}
				return button.interactable;
			}
			set
			{
				if (button != null)
				{
					button.interactable = value;
				}
			}
		}
	}
}
