/*
 * Fills a popup with an officer portrait, text and a stat icon, and hides either image when its
 * sprite is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanleVan.OrionTrail.UI
{
	public class PopupTextBehaviour : MonoBehaviour
	{
		public Image officerPortrait;
		public Text text;
		public Image statImage;

		public void SupplyInfo(Sprite officerSprite, string textValue, Sprite statIcon)
		{
			this.officerPortrait.sprite = officerSprite;
			this.officerPortrait.gameObject.SetActive(officerSprite != null);

			this.text.text = textValue;

			this.statImage.sprite = statIcon;
			this.statImage.gameObject.SetActive(statIcon != null);
		}
	}
}
