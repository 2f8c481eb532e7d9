/*
 * Binds a map card to a Planet scene object and an OTMissionDestination, and fills in the name,
 * description, resource icons and threat level. SetPlanet must run before SetData, because SetData
 * reads the planet's text. SetPlanet also routes the planet's Button clicks to OnBtnPressed. Each
 * card subscribes to one click message in Awake. A press broadcasts that message; the pressed card
 * then toggles its description panel and sends a focus message, and the other cards close their
 * panels. The travel callbacks send travel messages and rebroadcast the click.
 */
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using LanleVan.Gameplay.OrionTrail.UI;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.SO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace LanleVan.OrionTrail.UI
{
	public class PlanetCard : BaseCard<OTMissionDestination>
	{
		public const string PLANET_CLICK_MESSAGE = "OnPlanetClick";
		public const string PLANET_FOCUS = "FocusOnPlanet";

		public Transform descriptionPanel;
		public Image foodResource;
		public Image crewResource;
		public Image shieldResource;
		public Image fuelResource;
		public Image mysteryResource;
		public Image goalIcon;

		public Image plusIcon;
		public Image creditsIcon;
		public GameObject setCourseGameObject;
		public List<Image> difficultyImages;
		public Sprite threatActive;
		public Sprite threatInactive;


		/// <summary>
		/// Sent with this card's transform in the focus message.
		/// </summary>
		[SerializeField]
		Vector3 viewOffset = Vector3.zero;

		Planet planet;
		public Animator[][] ticks;

		void Awake()
		{
            descriptionPanel.gameObject.SetActive(false);
			// The subscription lasts until OnDestroy removes it.
			Messenger.Accept<PlanetCard>(PLANET_CLICK_MESSAGE, OnPlanetClickedMessage);
		}

		private void OnDestroy()
		{
			Messenger.Ignore<PlanetCard>(PLANET_CLICK_MESSAGE, OnPlanetClickedMessage);
		}

		public void SetPlanet(Planet planet)
		{
			this.planet = planet;
            this.CardBtn = planet.GetComponent<UnityEngine.UI.Button>();

			// The listener goes on the planet's own Button, not on a button of the card.
			this.CardBtn.onClick.AddListener(OnBtnPressed);
		}

		public Planet GetPlanet()
		{
			return this.planet;
		}

        public override void SetData(OTMissionDestination data, Action<OTMissionDestination> Callback)
        {
            base.SetData(data, Callback);

            // Every SetData resets the reveal state from revealedOnStart, and that state chooses
            // between the mystery text and the real text.
            data.isRevealed = data.revealedOnStart;

            if (!data.isRevealed)
            {
                Name.text = planet.mysteryDisplayName;
                Description.text = planet.mysteryDescription;
            }
            else
            {
                Name.text = planet.displayName;
                Description.text = planet.displayDescription;
            }

            setCourseGameObject.gameObject.SetActive(false);

            foodResource.enabled = data.assignedEncounter.foodResource;
            crewResource.enabled = data.assignedEncounter.crewResource;
            fuelResource.enabled = data.assignedEncounter.fuelResource;
            shieldResource.enabled = data.assignedEncounter.shieldResource;
            // The mystery icon shows only when the encounter offers none of the four resources and
            // is not the goal. For a fuel-only encounter the fuel icon shows and the mystery icon
            // is hidden.
            mysteryResource.enabled = !(data.assignedEncounter.shieldResource || 
                                        data.assignedEncounter.fuelResource || 
                                        data.assignedEncounter.crewResource || 
                                        data.assignedEncounter.foodResource || 
                                        data.isGoal);
            goalIcon.enabled = data.isGoal;
            SetDifficultyInfo();

        }

        public void OnPlanetClickedMessage(PlanetCard card)
        {
            if (this == card)
            {
                // Clicking the same card again toggles its panel closed.
                descriptionPanel.gameObject.SetActive(!descriptionPanel.gameObject.activeSelf);
                Messenger.Send<Transform, Vector3>(PLANET_FOCUS, transform, viewOffset);

				// With no fuel left, the set-course control stays hidden even when the panel
				// opens.
				if (PlayerManager.Instance.Fuel <=0)
                {
					setCourseGameObject.gameObject.SetActive(false);
				}
            }
            else
            {
                if (descriptionPanel.gameObject.activeSelf)
                {
                    descriptionPanel.gameObject.SetActive(false);
                }
            }
        }

        public override void OnBtnPressed()
        {
            // Presses are ignored while the star map is travelling or an encounter is running.
            if(UIManager.Instance.StarMap.IsTraveling || GameManager.Instance.FSM.CurrentState == GameManager.GameState.Encounter)
			{
				return;
            }


            // As the last sibling, the card draws above the other cards.
            transform.SetAsLastSibling();
			// Falls back to the default ping when the card has no pressed sound; nothing plays if
			// both are null.
			AudioClip clip = this.pressedSFx;
			if(clip == null)
			{
				clip = OTSettings.GetDefaultPing();
            }

			if(clip != null)
			{
				SoundManager.Play2DClip(clip, null, SaveLoadManager.SFXVolume);
			}
            Messenger.Send(PLANET_CLICK_MESSAGE, this);
            base.OnBtnPressed();
        }


		public void OnReveal()
		{
			if(planet != null)
			{
				Name.text = planet.displayName;
				Description.text = planet.displayDescription;
			}
		}
        #region Travel CallBacks
		public void TravelTo()
		{
			// As the first sibling, the card draws behind the others; the repeated click message
			// toggles its description panel.
			transform.SetAsFirstSibling();
            Messenger.Send("BeginTravel");
            Messenger.Send(PLANET_CLICK_MESSAGE, this);
		}

        public void CancelTravel()
        {
            Messenger.Send("CancelTravel");
            Messenger.Send(PLANET_CLICK_MESSAGE, this);
        }

        #endregion

        public bool Interactable
		{
			get
			{
				if(this.planet == null)
				{
					return false;
				}
				return planet.Interactable;
			}
			set
			{
				if (this.planet != null)
				{
					planet.Interactable = value;
				}
				// Applies the alpha change even when no planet is bound.
				this.SetToGreyscale(value);
			}
		}

		/// <summary>
		/// Sets alpha to 1 when value is true and to 0 when it is false on each child Image, but
		/// skips images that carry an enabled Mask.
		/// </summary>
		public void SetToGreyscale(bool value)
		{
			Image[] imagesInChildren = this.GetComponentsInChildren<Image>();

			for (int i = 0; i < imagesInChildren.Length; i++)
			{
				Mask mask = imagesInChildren[i].GetComponent<Mask>();

				if(mask == null || mask.enabled == false)
				{
					Color imageColor = imagesInChildren[i].color;
					imageColor.a = value ? 1 : 0;
					imagesInChildren[i].color = imageColor;
				}
			}
		}

		internal void SetTravelInfo(int totalNumberOfTicks)
        {
			setCourseGameObject.SetActive(true);
        }

		void SetResourceInfo(int? value, Text text)
        {
			if(value != null)
            {
				text.transform.parent.gameObject.SetActive(true);
				text.text = value.ToString();
            }
            else
            {
				text.transform.parent.gameObject.SetActive(false);
			}
        }

		/// <summary>
		/// Starts with every threat image inactive and the credits icon hidden. It checks the
		/// trade-post flag before the dice string, so a trade post shows credits and no threat row.
		/// Extreme lights three images and Hard lights two; for example, Hard sets images 0 and 1
		/// and leaves image 2 inactive. Normal, or an away mission with any other dice value,
		/// lights one. Any other case hides the threat row and the plus icon. Extreme needs at
		/// least three entries.
		/// </summary>
		public void SetDifficultyInfo()
		{
			creditsIcon.gameObject.SetActive(false);
			foreach (Image image in difficultyImages)
			{
				image.sprite = threatInactive;
			}

			string dificulty = this._data.assignedEncounter.dice;
			bool isTradingPost = this._data.assignedEncounter.IsTradePost;
			if (isTradingPost)
			{
				// The threat row is the grandparent of the first difficulty image.
				difficultyImages[0].transform.parent.parent.gameObject.SetActive(false);
                plusIcon.gameObject.SetActive(false);
                creditsIcon.gameObject.SetActive(true);
			}
			else if (dificulty == "Extreme")
			{
				
				difficultyImages[2].sprite = threatActive;
				difficultyImages[1].sprite = threatActive;
				difficultyImages[0].sprite = threatActive;
			}
			else if (dificulty == "Hard")
			{
				difficultyImages[1].sprite = threatActive;
				difficultyImages[0].sprite = threatActive;
			}
            else if (dificulty == "Normal" || this._data.assignedEncounter.IsAwayMission)
			{
				difficultyImages[0].sprite = threatActive;
			}
			else
            {
				difficultyImages[0].transform.parent.parent.gameObject.SetActive(false);
				plusIcon.gameObject.SetActive(false);
			}
        }
    }
}
