/*
 * Shows resource-loss animations. Fuel plays on its own parent, while food and crew share the food
 * parent and differ in which icon is visible.
 */
using UnityEngine;

namespace LanleVan.OrionTrail.UI {
	public class ResourceComsuptionUI : MonoBehaviour {

		public GameObject FuelComsuptionParent;
		public GameObject FoodComsuptionParent;
		public GameObject FoodIcon;
		public GameObject CrewIcon;

		public string AnimationName;
		public void Awake()
		{
			FuelComsuptionParent.gameObject.SetActive(false);
			FoodComsuptionParent.gameObject.SetActive(false);
		}

		public void PlayLoseFuelAnimation()
		{
			// Each play method activates this object first, so the animation can run even if the
			// object was hidden.
			gameObject.SetActive(true);
			// A clip name joins a prefix with AnimationName; if AnimationName were "Loss", this
			// line would play "FuelLoss".
			FuelComsuptionParent.animation.Play("Fuel" + AnimationName);
		}

		public void PlayLoseFoodAnimation()
		{
			gameObject.SetActive(true);
			FoodIcon.gameObject.SetActive(true);
			CrewIcon.gameObject.SetActive(false);
			FoodComsuptionParent.animation.Play("Food" + AnimationName);
			FoodIcon.animation.Play("Food" + AnimationName + "Icon");

		}

		public void PlayLoseCrewAnimation()
		{
			gameObject.SetActive(true);
			FoodIcon.gameObject.SetActive(false);
			CrewIcon.gameObject.SetActive(true);
			FoodComsuptionParent.animation.Play("Food" + AnimationName);
		}
	}
}
