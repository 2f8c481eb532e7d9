using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.UI;

namespace LanleVan.Gameplay.OrionTrail.Game{
	/// <summary>
	/// Manages the state of the officer animations, locations and assets
	/// </summary>
	public class BridgeManager : MonoBehaviour {
		public const int STATE_IDLE = 0;
		public const int STATE_EMERGENCY = 1;
		public const int STATE_FAIL = 2;
		public const int STATE_CELEBRATE = 3;

		public const string SET_CREW_VALUE_MESSAGE = "SetCrewValue";
		public const string SET_HULL_VALUE_MESSAGE = "SetHullValue";

		public OfficerUILocator captainLocator;                // Where to place the captain. 
		public OfficerUILocator[] officerLocators;				// The UI Locators that will be instantiating the actual officer GameObjects
		public System.Collections.Generic.List <Animator> animators;
		int _onFireHash;
		public Animator fireAnimator;
		int _celebrateHash;
		public Animator bonesAnimator;
		public GameObject[] redShirtGameObjects;


		void Awake() {
			Messenger.Accept("SetCrewValue", new System.Action<int>(SetCrewValue));
			Messenger.Accept("SetHullValue", new System.Action(SetHullValue));
			Messenger.Accept("GameOver", new System.Action<string, bool>(OnGameOver));

			_onFireHash = Animator.StringToHash ("onFire");
		}

		void OnDestroy() {
			Messenger.Ignore("SetCrewValue", new System.Action<int>(SetCrewValue));
			Messenger.Ignore("SetHullValue", new System.Action(SetHullValue));
			Messenger.Ignore("GameOver", new System.Action<string, bool>(OnGameOver));
		}

		void SetCrewValue (int crewValue) {
			for (int i = 0; i < redShirtGameObjects.Length; i++) {
				redShirtGameObjects [i].SetActive (crewValue > i);
			}
		}

		void SetHullValue () {
			bool onFire = !UIManager.Instance.MainMenu.statPanel.IsAboveCriticalValue (StatType.Hull);
			fireAnimator.SetBool (_onFireHash, onFire);
			bonesAnimator.SetBool (_onFireHash, onFire);
		}

		/// <summary>
		/// Adds the officer to an available OfficerUILocator 
		/// </summary>
		/// <param name="officer">The officer who will be displayed by the animators.</param>
		public void AssignOfficer(Officer officer){
			// Inherently assumes that there are not more officers than locators...
			int locatorIndex = Random.Range(0, officerLocators.Length); 
			while(officerLocators[locatorIndex].IsInstantiated){
				locatorIndex = (locatorIndex + 1) % officerLocators.Length;
			}
			officerLocators[locatorIndex].prefabIndex = (int)officer.visualOfficerRace;
			officer.bridgeOfficerIndex = locatorIndex;
			AssignPalette(officer, officerLocators[locatorIndex]);
			// Assign the Animator so we can decide what animation to use
			Animator officerAnimator = officerLocators[locatorIndex].GetInstance<Animator>();
			officerAnimator.SetInteger("state", Random.Range(0, officerAnimator.GetInteger("idle_count")));
		
			animators.Add(officerAnimator);
		}

		void OnGameOver (string reason, bool win) {
			if (win) {
				bonesAnimator.SetBool ("celebrate", true);
			}
		}

		void AssignPalette(Officer officer, OfficerUILocator locator) {
			locator.gameObject.SetActive(true);
			Image image = locator.GetInstance<Image>();
			Material newOfficerMat = Object.Instantiate(image.material);
			if (officer.officerPalette != null) {
				newOfficerMat.SetTexture("_PaletteTex", officer.officerPalette);
			}
			if (officer.animatorOverrideController != null) {
				Animator officerAnimator = image.GetComponent <Animator>();
				officerAnimator.runtimeAnimatorController = officer.animatorOverrideController;
			}
			if (image != null) {
				Image[] allImages = image.GetComponentsInChildren <Image> ();
				if (allImages.Length > 0) {
					// the first image is taken to be the body
					allImages[0].material = newOfficerMat;
					// the rest of the images are taken to be accessories
					for (int j = 1; j < allImages.Length; j++) {
						if (allImages [j].name.Contains ("Warp")) {
							allImages [j].gameObject.SetActive (true);
						} else {
							allImages [j].material = newOfficerMat;
							bool equipped = officer.officerAccessories.Contains (allImages [j].name);
							allImages [j].gameObject.SetActive (equipped);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the Officer.
		/// </summary>
		internal void RemoveOfficer (int locatorIndex) {
			officerLocators[locatorIndex].gameObject.SetActive (false);
		}

		/// <summary>
		/// Assigns the captain GameObject prefab.
		/// </summary>
		internal void AssignCaptain(Officer captain)
		{
			captainLocator.prefabIndex = (int)captain.visualOfficerRace;
			AssignPalette(captain, captainLocator);
			animators.Add(captainLocator.GetInstance<Animator>());
		}

		internal void SetState(int state, string trigger) {
			for (int i = 0; i < animators.Count; i++) {
				animators[i].SetInteger("state", (state >= 0) ? Random.Range(0, animators[i].GetInteger("idle_count")) : state);
				if (!string.IsNullOrEmpty(trigger)) {
					animators[i].SetTrigger(trigger);
				}
			}
		}
	}
}
