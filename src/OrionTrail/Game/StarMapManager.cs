/*
 * Builds and runs an interactive star map for one mission, then moves the ship along it in real
 * time. AssignMission starts a chain of coroutines that walks the mission's destination tree depth
 * first. That walk fills two parallel lists, destinations and planets, where index i of each is
 * the same stop and index 0 is the mission root. It then lays the planet cards out, places tick
 * markers along each route and subscribes to the travel messages. OpenPlanetPanel picks a route
 * from the current stop, and GoToDestination or BeginTraveling start it. Update then advances the
 * ship tick by tick, stopping for random encounters, for arrival and for the no-fuel SOS drift.
 */
namespace LanleVan.OrionTrail.Game
{
	using Framework.Managers;
	using Framework.MathUtility;
using Framework.Messenger;
	using Framework.Sound;
	using Inventory;
	using Inventory.Data;
	using SO;
using System;
using System.Collections;
	using System.Collections.Generic;
	using UI;
	using UnityEngine;
	using UnityEngine.UI;
	using Gameplay.OrionTrail.UI;
	using SaveLoad;

	public class StarMapManager : MonoBehaviour
	{
        #region SerializedFields

        public const int FINAL_STAR_MAP_RANK = 6;

		[SerializeField]
		private OTMission mission;
        [SerializeField]
        private Animator tickAnimatorPrefab;
        [SerializeField]
		PlanetCard planetCardPrefab;
		public Planet defaultPlanet;
		public Image ship;
		public Vector2 border;

		private Vector2 size;
		private Vector2 focusPoint;

		[SerializeField]
		private ScrollRect sr;

		/// <summary>
		/// When set and not traveling, Update eases the scroll view toward focusPoint each frame;
		/// dragging or the intro clears it so the view stays put.
		/// </summary>
		bool focusOnPlanet;
		/// <summary>
		/// Filled by AddMissionPoints in depth-first order without duplicates; each index matches
		/// the card at the same index in planets.
		/// </summary>
		List<OTMissionDestination> destinations;
		List<PlanetCard> planets;
		/// <summary>
		/// Index of the stop the ship is at or leaving from, and index of the chosen target; -1 in
		/// nextDestinationIndex means no target is chosen.
		/// </summary>
		int currentDestinationIndex;
		int nextDestinationIndex;
		/// <summary>
		/// Position of the chosen stop among the current stop's children, which also selects its
		/// travelRouteInfo entry and its row of tick markers.
		/// </summary>
		int travelIndex;

		TravelRouteInfo travelInfo;
		bool isTraveling;

		[SerializeField]
		private Image planetBackdrop;

        [SerializeField]
        [Tooltip("The time, in seconds, to pause before transitioning from the goal to the planet.")]
        private float introTransitionDelay = 2f;
        [Tooltip("The time, in seconds, that the star map intro from goal to planet takes.")]
        [SerializeField]
        private float introTransitionLength = 10f;
        
		[SerializeField]
        private AnimationCurve introCurve;
        [SerializeField]
        private AudioClip shipEvent;
        [SerializeField]
        private AudioClip shipArrived;
        [SerializeField]
        private GameObject goalIndicator;

        public AudioClip shipExplosionSFX;
        #endregion

        #region NonSerializedFields

        // Travel vars
        float travelTime;
		/// <summary>
		/// Route tick distance plus one, so the ship crosses one more segment than there are tick
		/// markers and arrives on the last one.
		/// </summary>
		int totalNumberOfTicks;
		public float speed;
		int currentTick;
		/// <summary>
		/// Next slot to hand out from randomEventPool; wraps to 0 when the pool runs out.
		/// </summary>
		int currentRandomEvent;

        /// <summary>
        /// Tick numbers, from 1 to the route's tick distance, at which a random encounter
        /// interrupts this leg.
        /// </summary>
        List<int> currentEncounterTicks;
		/// <summary>
		/// Travel only advances while this is at or above zero; negative values count up toward
		/// zero in real seconds.
		/// </summary>
		public float travelFreeze;
		
		[SerializeField]
		private float defaultFreezeDelay;

        private RectTransform childRectTransform;
        bool isDragging;
        public OTEncounter initialTradePostEncounter;

        /// <summary>
        /// False while an SOS drift runs with no chosen target, even though isTraveling is set
        /// then.
        /// </summary>
        public bool IsTraveling
        {
	        get { return isTraveling && nextDestinationIndex > -1; }
        }

        public OTMission Mission
        {
	        get { return mission; }
        }

        /// <summary>
        /// First destination with no children, used as the mission goal for the intro and goal
        /// marker.
        /// </summary>
        private int _finalPlanetIndex;
        /// <summary>
        /// Last fuel state given to TestFuel, so repeated calls with the same value do nothing.
        /// </summary>
        bool runningOnEmpty;

        // No fuel vars
        public Button noFuelBtn;
        /// <summary>
        /// No-fuel drift clock: noFuelTime gathers fractional ticks, noFuelTick counts whole ones,
        /// and the fuel encounter fires when it reaches noFuelEventTick.
        /// </summary>
        float noFuelTime;
        int noFuelEventIndex;
        float noFuelEventTick;
        int noFuelTick;
        [SerializeField]
        private GameObject noFuelSOS;

        /// <summary>
        /// Sum, over all destinations, of the largest possible encounter count on any of their
        /// routes; used to size randomEventPool.
        /// </summary>
        int totalRandomEvents;

        List<OTEncounter> randomEventPool = new List<OTEncounter>();

        #endregion

        #region Unity Messages

        /// <summary>
        /// Drops the three subscriptions that CreateStarMapPoints adds, so messages sent after this
        /// object is gone are not delivered to it.
        /// </summary>
        private void OnDestroy()
        {
	        Framework.Messenger.Messenger.Ignore("BeginTravel", GoToDestination);
	        Framework.Messenger.Messenger.Ignore("CancelTravel", CancelDestination);
	        Framework.Messenger.Messenger.Ignore<Transform, Vector3>("FocusOnPlanet", FocusOnPlanet);
        }
        #endregion

        /// <summary>
        /// Starts a leg to the stop already picked by OpenPlanetPanel; it resets the clocks, draws
        /// the encounter ticks from the route's encounter range, and dims everything not reachable
        /// from the target.
        /// </summary>
        void GoToPlanet(int currentIndex, int nextIndex)
        {
	        isTraveling = true;
			travelTime = 0;
			currentTick = 0;
			SetupRandomIntList(travelInfo.tickDistance, travelInfo.possibleEncounters.RandomInt);
			Framework.Messenger.Messenger.Send("ship_travel_start", 0f);

	        HideUnavalablePlanets();
		}

		/// <summary>
		/// Draws encounterTotal distinct ticks from 1 to tickDistance without replacement; for
		/// example, tickDistance 5 and 2 encounters could give {4, 1}. A request above the tick
		/// count is clamped to the tick count.
		/// </summary>
		void SetupRandomIntList(int tickDistance, int encounterTotal)
		{
			if (encounterTotal > tickDistance)
			{
				Debug.LogWarning("There are more encounters requested than number of ticks!");
				encounterTotal = tickDistance;
			}
			currentEncounterTicks = new List<int>();

			List<int> bingoList = new List<int>();
			for (int i = 1; i <= travelInfo.tickDistance; i++)
			{
				bingoList.Add(i);
			}

			// Each draw removes its number, so no tick is picked twice, and tick tickDistance + 1,
			// which is arrival, is never picked.
			while (bingoList.Count > 0 && currentEncounterTicks.Count < encounterTotal)
			{
				int index = UnityEngine.Random.Range(0, bingoList.Count);
				currentEncounterTicks.Add(bingoList[index]);
				bingoList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Entry point for a new mission: it resets the per-mission state and then builds the map
		/// asynchronously, so the map, ship and message handlers are not ready when this returns.
		/// </summary>
		public void AssignMission(OTMission mission)
		{
			this.mission = mission;
			// The first child is the scrolled content that holds the cards, ticks and ship.
			childRectTransform = (RectTransform)transform.GetChild(0);
            speed = OTSettings.GetShipSpeed(true);
			Framework.Messenger.Messenger.Send("MissionStart", mission.musicCollection);
			currentRandomEvent = 0;

			destinations = new List<OTMissionDestination>();
			planets = new List<PlanetCard>();
			// A fresh copy of the planet encounters; AddMissionPoints removes entries from it as
			// it assigns them, so random planets do not repeat until it is refilled.
			List<OTEncounter> randomPlanetEncounterList = InventoryManager.Instance.PlanetEncounters.GetNewMasterList(true);
            totalRandomEvents = 0;

			GameManager.Instance.StartCoroutine(CreateStarMapPoints(mission, randomPlanetEncounterList));
		}

        /// <summary>
        /// Returns 0 when no mission is assigned yet.
        /// </summary>
        public int startingCredits
        {
            get
            {
                if(this.mission == null)
                {
                    return 0;
                }
                return mission.startingCredits;
            }
        }

		/// <summary>
		/// Builds the map in order: destinations and cards first, then the event pool, then layout,
		/// ticks, ship placement and message subscriptions, and last the goal focus and the reveal
		/// of the root's children.
		/// </summary>
		IEnumerator CreateStarMapPoints(OTMission mission, List<OTEncounter> randomPlanetEncounterList)
		{
			// The mission is passed as the root destination, so it lands at index 0 of both lists.
			yield return GameManager.Instance.StartCoroutine(AddMissionPoints(mission, destinations, planets, randomPlanetEncounterList));
			if (InventoryManager.InstanceExists)
			{
				randomEventPool = EncounterManager.GetRandomList(totalRandomEvents, InventoryManager.Instance.EncounterEvents);
			}

			// Bounds use positions scaled by mapScale; the yield every fifth destination spreads
			// the loop over frames.
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
			Vector2 max = new Vector2(float.MinValue, float.MinValue);
			Vector2 sum = Vector2.zero;
			for (int i = 0; i < destinations.Count; i++)
			{
				min.x = Mathf.Min(destinations[i].destPosition.x * mission.mapScale, min.x);
				min.y = Mathf.Min(destinations[i].destPosition.y * mission.mapScale, min.y);
				max.x = Mathf.Max(destinations[i].destPosition.x * mission.mapScale, max.x);
				max.y = Mathf.Max(destinations[i].destPosition.y * mission.mapScale, max.y);
				sum += destinations[i].destPosition;

				if (i % 5 == 0)
				{
					yield return null;
				}
			}
			// The content is moved to the average of the unscaled destination positions.
			sum /= destinations.Count;

			RectTransform t = (RectTransform)transform.GetChild(0);
			t.position = sum;

			// The content area is the scaled bounding box plus the border margin on each axis.
			size = max - min;
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			t.sizeDelta = size + border;
			for (int i = 0; i < planets.Count; i++)
			{
				planets[i].transform.SetParent(t, false);
				planets[i].transform.localScale = Vector3.one;

				Vector3 localPos = Vector3.zero;
				// Maps each scaled position into a box centred on zero: with min.x 0, max.x 100
				// and a scaled x of 25, InverseLerp gives 0.25, Lerp(-100, 100, 0.25) gives -50,
				// and halving gives -25, which is 25 minus the centre 50.
				localPos.x = .5f * Mathf.Lerp(-size.x, size.x, Mathf.InverseLerp(min.x, max.x, destinations[i].destPosition.x * mission.mapScale));
				localPos.y = .5f * Mathf.Lerp(-size.y, size.y, Mathf.InverseLerp(min.y, max.y, destinations[i].destPosition.y * mission.mapScale));
				planets[i].transform.localPosition = localPos;
			}
			// Ticks are created after the cards are placed because tick positions are offset by
			// the first card's local position.
			yield return GameManager.Instance.StartCoroutine(CreateTicks(destinations, planets));
			ship.transform.SetAsLastSibling();
			// SetAsLastSibling draws the ship above the cards and ticks; it starts at the root
			// stop.
			ship.transform.position = planets[0].transform.position;
			currentDestinationIndex = 0;
			isTraveling = false;

			// Subscribed only now, so travel requests cannot arrive before the lists and ticks
			// exist.
			Framework.Messenger.Messenger.Accept("BeginTravel", GoToDestination);
			Framework.Messenger.Messenger.Accept("CancelTravel", CancelDestination);
			Framework.Messenger.Messenger.Accept<Transform, Vector3>("FocusOnPlanet", FocusOnPlanet);

			SetFinalPlanetIndex();
			// Forced focus moves the content straight to the goal; clearing focusOnPlanet and both
			// scroll axes keeps the view fixed there until StarMapIntro restores them.
			FocusOnTransform(planets[_finalPlanetIndex].transform, Vector3.zero, true);
			focusOnPlanet = false;
			sr.horizontal = false;
			sr.vertical = false;
			// Reveals the cards that are direct children of the root, which are the first choices
			// on offer.
			for (int i = 0; i < destinations[0].Children.Length; i++)
			{
				for (int j = 0; j < planets.Count; j++)
				{
					if (planets[j]._data == destinations[0].Children[i])
					{
						planets[j].OnReveal();
					}
				}
			}
		}

		/// <summary>
		/// Sets the encounter's dice label by a weighted roll: with extreme 10, hard 30 and normal
		/// 60, a roll of 5 is Extreme, a roll of 25 becomes 15 after the subtraction and is Hard,
		/// and a roll of 50 becomes 40 and is Normal. If all three weights are zero, the result is
		/// Normal.
		/// </summary>
		public static  void DetermineDiceDifficulty(OTMissionDestination destination, OTEncounter oTEncounter)
		{

			// skip if the app has coded this as an away mission
            if (oTEncounter.IsAwayMission)
            {
                oTEncounter.dice = "Away";
                return;
            }

            float totalPercent = destination.extremePercent + destination.normalPercent + destination.hardPercent;
			float roll = UnityEngine.Random.value * totalPercent;

			// peel off extremes first
			if (roll < destination.extremePercent)
			{
				oTEncounter.dice = "Extreme";
                return;
            }

			// re-assign the delta trail for the next peel
			roll -= destination.extremePercent;
			// peel off the hards
			if (roll < destination.hardPercent)
			{
				oTEncounter.dice = "Hard";
                return;
            }

            // otherwise, it's normal
			oTEncounter.dice = "Normal";
            return;
		}

		/// <summary>
		/// Keeps the first childless destination in list order; if every destination has children,
		/// the previous value stays, which starts at 0.
		/// </summary>
		void SetFinalPlanetIndex()
		{
			for (int i = 0; i < destinations.Count; ++i)
			{
				if (destinations[i].HasChildren()) continue;

				_finalPlanetIndex = i;
				break;
			}
		}

		/// <summary>
		/// For each stop and each child route j, it places travelRouteInfo[j].tickDistance markers
		/// evenly between the two stops, so that route entry j must line up with child j.
		/// </summary>
		IEnumerator CreateTicks(List<OTMissionDestination> destinations, List<PlanetCard> planets)
		{
			int tickTotal = 0;
			for (int i = 0; i < destinations.Count; i++)
			{
			    var childDestinations = destinations[i].GetChildDestinations();

			    planets[i].ticks = new Animator[childDestinations.Count][];
				for (int j = 0; j < childDestinations.Count; j++)
				{
					planets[i].ticks[j] = new Animator[destinations[i].travelRouteInfo[j].tickDistance];
					// Markers sit at fractions (k + 1) / (d + 1) of the way; with d = 3 these are
					// 0.25, 0.5 and 0.75, the same points the ship reaches at ticks 1 to 3 of a
					// leg of d + 1 segments.
					for (float k = 0; k < destinations[i].travelRouteInfo[j].tickDistance; k++)
                    {
                        Animator anim = Instantiate(tickAnimatorPrefab);
						anim.name = $"Tick:  {i} -> {j} -> {k}";
						anim.transform.SetParent(planets[i].transform.parent);
						Vector3 localPos = Vector3.Lerp(destinations[i].destPosition * mission.mapScale, childDestinations[j].destPosition * mission.mapScale, (k + 1) / (destinations[i].travelRouteInfo[j].tickDistance + 1)) + planets[0].transform.localPosition;
                        anim.transform.localPosition = localPos;
                        anim.transform.localScale = Vector3.one;
						planets[i].ticks[j][(int)k] = anim;
						// It yields on the first marker and then after every fiftieth, spreading
						// creation over frames.
						if (tickTotal++ % 50 == 0)
						{
							yield return null;
						}
					}
				}
			}
		}

		private void FocusOnPlanet(Transform planetTarget, Vector3 offset)
		{
			FocusOnTransform(planetTarget, offset, false);
		}

		/// <summary>
		/// Works out the scroll position that centres target, plus offset, by moving the content
		/// there and reading back the clamped normalized position into focusPoint. Unless forced,
		/// it then puts the content back so that Update can ease toward the point instead of
		/// jumping.
		/// </summary>
		private Vector2 FocusOnTransform(Transform target, Vector3 offset, bool force = false)
		{
			Vector3 prevPos = childRectTransform.localPosition;

			childRectTransform.localPosition = (-target.localPosition) + offset;
			// Assigning the clamped values also moves the content to the clamped position, which
			// is where a forced focus leaves it.
			sr.horizontalNormalizedPosition = Mathf.Clamp01(sr.horizontalNormalizedPosition);
			sr.verticalNormalizedPosition = Mathf.Clamp01(sr.verticalNormalizedPosition);
			focusPoint.Set(sr.horizontalNormalizedPosition, sr.verticalNormalizedPosition);

			if (!force)
			{
				childRectTransform.localPosition = prevPos;
			}

			focusOnPlanet = true;
            return focusPoint;
		}

		/// <summary>
		/// Each frame it does one of three things: when idle, it eases toward the focus point;
		/// during an SOS drift, it runs the fuel encounter clock; on a chosen leg with fuel, it
		/// moves the ship and handles ticks, encounters and arrival.
		/// </summary>
		void Update()
		{
			if (!isTraveling)
			{
				if (focusOnPlanet)
				{
					ShiftScrollRectToFocus();
				}
			}
			else
			{
				// drifting without fuel after sending an SOS
				if (noFuelSOS.activeSelf && !GameManager.Instance.GameOver && !UIManager.Instance.EncounterUI.gravestoneGameObject.activeInHierarchy)
				{
					// Drift ticks run at ship speed, and each whole tick either fires the fuel
					// encounter or costs one round of resources.
					noFuelTime += Time.deltaTime * speed;
					if (noFuelTime >= 1f)
					{
						noFuelTick++;
						noFuelTime--;
						Debug.Log(noFuelTick + ", " + noFuelEventTick);
						// When the fuel encounter fires, the drift stops, a new trigger time is
						// drawn, and the SOS indicator gives way to the no-fuel button again.
						if (noFuelTick == noFuelEventTick)
						{
							OTEncounter fuelEncounter = InventoryManager.Instance.EncounterEvents.GetFuelEncounter(ref noFuelEventIndex);
							GameManager.Instance.FSM.Request(GameManager.GameState.Encounter);
							EncounterManager.Instance.ShowCurrentEncounter(fuelEncounter);
							isTraveling = false;
							TrackingManager.TrackEncounter(true, false);
							FocusOnTransform(ship.transform, Vector3.zero);
							Framework.Messenger.Messenger.Send("ship_travel_stop");
							SoundManager.Play2DClip(shipEvent, null, SaveLoadManager.SFXVolume);
							noFuelTime = 0f;
							noFuelTick = 0;
							noFuelEventTick = OTSettings.GetFuelEventTime();
							noFuelSOS.SetActive(false);
							noFuelBtn.gameObject.SetActive(true);
						}
						else if (EncounterManager.InstanceExists)
						{
							EncounterManager.Instance.ConsumeResources(0);
						}
					}
					// While the SOS indicator is active, normal travel below never runs.
					return;
				}

				if (nextDestinationIndex > -1 && PlayerManager.Instance.Fuel > 0)
				{
					// The focus point follows the ship every frame, but the view only eases toward
					// it when the player is not dragging.
					FocusOnTransform(ship.transform, Vector3.zero);
					if (!isDragging)
					{
						ShiftScrollRectToFocus();
					}

					if (TransitionManager.ShowingResults) return;
					
					// A negative freeze holds the ship still; crossing zero charges resources once
					// before travel resumes on the next frame.
					if (travelFreeze < 0)
					{
						travelFreeze += Time.deltaTime;

						// if we just broke above zero, consume the rest cost
						if (travelFreeze >= 0)
						{
							EncounterManager.Instance.ConsumeResources(0);
						}
						return;
					}

					// Ship speed scales travel, so travelTime counts ticks; the ship's position
					// along the leg is travelTime divided by totalNumberOfTicks.
					travelTime += Time.deltaTime * speed;
					int tick = Mathf.FloorToInt(travelTime);


					ship.transform.localPosition = Vector3.Lerp(planets[currentDestinationIndex].transform.localPosition, planets[nextDestinationIndex].transform.localPosition, (travelTime / (totalNumberOfTicks)));
					// It advances at most one tick per frame, even if travelTime has skipped more
					// than one.
					if (currentTick < tick)
					{
						// Tick markers are numbered 0 to tickDistance - 1, so the final segment
						// before arrival has none to mark.
						if (travelIndex >= 0 && planets[currentDestinationIndex].ticks != null && currentTick < planets[currentDestinationIndex].ticks[travelIndex].Length)
						{
							planets[currentDestinationIndex].ticks[travelIndex][currentTick].SetInteger("tickState", (int)TickType.Flown);
						}
						currentTick++;

						// If we are at any encounter, show it
						if (currentEncounterTicks.Contains(currentTick))
						{
							// A random encounter halts the leg but keeps nextDestinationIndex, so
							// the same leg can be resumed later by BeginTraveling.
							OTEncounter randomEncounter = GetRandomEvent();
							// Dice weights for random events come from the mission's own
							// percentages.
							DetermineDiceDifficulty(mission, randomEncounter);
							GameManager.Instance.FSM.Request(GameManager.GameState.Encounter);
							EncounterManager.Instance.ShowCurrentEncounter(randomEncounter);
							isTraveling = false;
							TrackingManager.TrackEncounter(true, false);
                            FocusOnTransform(ship.transform, Vector3.zero);
						    Framework.Messenger.Messenger.Send("ship_travel_stop");
							SoundManager.Play2DClip(shipEvent, null, SaveLoadManager.SFXVolume);
							return;
						}

						// On arrival the target becomes the current stop; a stop with no children
						// ends the mission with a success, and any other stop shows its assigned
						// encounter.
						if (currentTick >= totalNumberOfTicks)
						{
                            currentDestinationIndex = nextDestinationIndex;
							nextDestinationIndex = -1;
							isTraveling = false;

							OTMissionDestination updatedPlanet = destinations[currentDestinationIndex];

                            if (updatedPlanet.Children.Length <= 0)
                            {
                                UIManager.Instance.GameOverScreen.captainName = String.IsNullOrEmpty(PlayerManager.Instance.CurrentCaptain.CustomName) ? PlayerManager.Instance.CurrentCaptain.Name : PlayerManager.Instance.CurrentCaptain.CustomName;
                                Framework.Messenger.Messenger.Send("GameOver", "Mission Successful!", true);
                            }
                            else
                            {
                                // show encounter
                                GameManager.Instance.FSM.Request(GameManager.GameState.Encounter);
                                EncounterManager.Instance.ShowCurrentEncounter(updatedPlanet.assignedEncounter);
                                TrackingManager.TrackEncounter(false, updatedPlanet.assignedEncounter.IsAwayMission);
                            }
							ship.transform.localPosition = planets[currentDestinationIndex].transform.localPosition;
							// The visited card is locked and its planet visuals hidden, so it
							// cannot be picked again.
							planets[currentDestinationIndex].Interactable = false;
							foreach (Transform t in planets[currentDestinationIndex].GetPlanet().transform)
							{
								t.gameObject.SetActive(false);
							}
                            Framework.Messenger.Messenger.Send("ship_travel_stop");
							SoundManager.Play2DClip(shipArrived, null, SaveLoadManager.SFXVolume);

							return;
						}
						else
						{
							// only perform this operation if we reached an end of a tick and DID NOT trigger an end
							if (EncounterManager.InstanceExists)
							{
								EncounterManager.Instance.ConsumeResources(0);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Before a leg starts, it locks and hides every card that is neither the target nor one of
		/// the target's descendants, and greys out their route ticks.
		/// </summary>
		void HideUnavalablePlanets()
		{
			List<OTMissionDestination> destinationChildren = destinations[nextDestinationIndex].GetAllChildrenOfTypeRecursively<OTMissionDestination>();
			for (int i = 0; i < destinations.Count; i++)
			{
				if (i == nextDestinationIndex) continue;
				if (!destinationChildren.Contains(destinations[i]))
				{
					planets[i].Interactable = false;
					foreach (Transform t in planets[i].GetPlanet().transform)
					{
						t.gameObject.SetActive(false);
					}
					
					for (int j = 0; j < planets[i].ticks.Length; j++)
					{
                        // The route being flown from the current stop keeps its ticks, so the
                        // Flown marks can still show on it.
                        if(i == currentDestinationIndex && j == travelIndex)
                        {
                            continue;
                        }

						for  (int k = 0; k < planets[i].ticks[j].Length; k++)
						{
							planets[i].ticks[j][k].SetInteger("tickState", (int)TickType.Deactivated);
						}
					}
				}
			}
		}

		void ShiftScrollRectToFocus()
		{
			// Time.deltaTime is used as the lerp factor, so the view moves a fraction of the
			// remaining gap each frame and slows as it nears the point.
			sr.horizontalNormalizedPosition = Mathf.Lerp(sr.horizontalNormalizedPosition, focusPoint.x, Time.deltaTime);
			sr.verticalNormalizedPosition = Mathf.Lerp(sr.verticalNormalizedPosition, focusPoint.y, Time.deltaTime);
        }

		/// <summary>
		/// Hands out pool entries in order; after the last one it starts again from the first.
		/// </summary>
		OTEncounter GetRandomEvent()
		{
			if (currentRandomEvent >= randomEventPool.Count)
			{
				// handle previously used events
                currentRandomEvent = 0;
				Debug.LogWarning("We are out of range for encounter.  Return the first random encounter.");
			}
			return randomEventPool[currentRandomEvent++];
		}

		public void BeginDrag()
		{
			focusOnPlanet = false;
			isDragging = true;
			
		}

		public void EndDrag()
		{
			isDragging = false;
		}

		/// <summary>
		/// Adds a destination and, depth first, all its children, once each, because a stop already
		/// in the list is skipped. Each call waits one frame before it does any work.
		/// </summary>
		IEnumerator AddMissionPoints(OTMissionDestination destination, List<OTMissionDestination> destinationList, List<PlanetCard> planets, List<OTEncounter> randomEventList)
		{
            yield return null;
			if (!destinationList.Contains(destination))
			{
				// create local path max ticks
				int possibleTicks = 0;

				for (int j = 0; j < destination.travelRouteInfo.Length; j++)
				{
					// The largest encounter maximum over this stop's routes is added to the event
					// pool size.
					possibleTicks = Mathf.Max(possibleTicks, (int)destination.travelRouteInfo[j].possibleEncounters.Max);
				}

				if (destination.encounter == null)
				{
					// Stops without a fixed encounter draw one that matches their flags from the
					// shared random list.
					destination.assignedEncounter = AssignRandomPlanetEncounter(destination.useAwayMission, destination.useSkillCheck, destination.useTradePost, ref randomEventList);
				}
				else
				{
					destination.assignedEncounter = destination.encounter;
				}

				totalRandomEvents += possibleTicks;

				PlanetCard createdCard = Instantiate(planetCardPrefab);
                // The encounter's planet visual is used when it has one; otherwise defaultPlanet
                // is used. It sits behind the card's other children.
                Planet assignedPlanet = destination.assignedEncounter.GetPlanet() == null ? Instantiate(defaultPlanet) : Instantiate(destination.assignedEncounter.GetPlanet());
                assignedPlanet.transform.SetParent(createdCard.transform);
                assignedPlanet.transform.SetAsFirstSibling();
                assignedPlanet.transform.localPosition = Vector3.zero;
                createdCard.SetPlanet(assignedPlanet);
                // Parented to the map object for now; CreateStarMapPoints reparents it into the
                // scrolled content.
                createdCard.transform.SetParent(transform);

				destinationList.Add(destination);
				planets.Add(createdCard);

                // run the dice algorithm here

                DetermineDiceDifficulty(destination, destination.assignedEncounter);
                // Dice are rolled once here, and the card gets OpenPlanetPanel as its click
                // handler.
                createdCard.SetData(destination, OpenPlanetPanel);

                // Add mission points
                List<OTMissionDestination> childDestinationList = destination.GetChildDestinations();
				for (int i = 0; i < childDestinationList.Count; i++)
				{
					yield return GameManager.Instance.StartCoroutine(AddMissionPoints(childDestinationList[i], destinationList, planets, randomEventList));
				}
			}
		}

		/// <summary>
		/// Takes and removes the first encounter that fits, in this order: away mission, then skill
		/// check, then trade post, then a plain encounter. If none fits, it tries again with every
		/// flag flipped; for example, an away request retries as skill check or trade post.
		/// </summary>
		OTEncounter AssignRandomPlanetEncounter(bool isAwayMission, bool isSkillCheck, bool isTradePost, ref List<OTEncounter> encounterList, float awayPercentage = .25f)
		{
            // If the list is emptied, we must reload to garuntee a return of at least one encounter
			if (encounterList.Count == 0)
			{
				// Removals act on the list passed in, but a refill replaces it only for this call
				// and the calls that run after it within the same AddMissionPoints call.
				Debug.LogWarning("Ran out of random planet encounters to use!  Repopulating list.");
				encounterList = InventoryManager.Instance.PlanetEncounters.GetNewMasterList(true);
            }

            // take the first matching encounter out of the list
            int index = -1;
			if (isAwayMission)
			{
				// Away missions and skill checks must not need a higher star map rank than the
				// mission has; trade posts have no rank check.
				index = encounterList.FindIndex(x => x.IsAwayMission && !(x.starmapRankRequired > mission.Rank));
			}
			else if (isSkillCheck)
			{
				index = encounterList.FindIndex(x => x.IsSkillCheck && !(x.starmapRankRequired > mission.Rank));
			}
			else if (isTradePost)
			{
				index = encounterList.FindIndex(x => x.IsTradePost);
			}

			//if we cannot find a matching type, just grab from non-away missions
			if (index < 0)
			{
				index = encounterList.FindIndex(x => (!x.IsSkillCheck && !x.IsAwayMission && !x.IsTradePost));
			}

			// otherwise, retry with the opposite encounter types
			if (index >= 0)
            {
                OTEncounter returnedEncounter = encounterList[index];
                encounterList.RemoveAt(index);
                return returnedEncounter;
            }
            else
            {
                return AssignRandomPlanetEncounter(!isAwayMission, !isSkillCheck, !isTradePost, ref encounterList, awayPercentage);
            }
        }

		/// <summary>
		/// Selects a travel target, but only when there is fuel, no leg is under way, and the
		/// destination is a direct child of the current stop; otherwise nothing changes.
		/// </summary>
		public void OpenPlanetPanel(OTMissionDestination destination)
		{
			if (PlayerManager.Instance.Fuel <= 0 || destination == null || isTraveling && nextDestinationIndex > 0)
			{
				return;
			}
			List<OTMissionDestination> children = destinations[currentDestinationIndex].GetChildDestinations();
			travelIndex = children.IndexOf(destination);
			if (travelIndex < 0)
			{
				return;
			}

			nextDestinationIndex = destinations.IndexOf(children[travelIndex]);
			travelInfo = destinations[currentDestinationIndex].travelRouteInfo[travelIndex];
			// For example, a route of 3 ticks gives 4 segments, and the card shows that count.
			totalNumberOfTicks = travelInfo.tickDistance + 1;
			planets[nextDestinationIndex].SetTravelInfo(totalNumberOfTicks);
		}

		/// <summary>
		/// Handler for the BeginTravel message; it does nothing until a target has been chosen.
		/// </summary>
		public void GoToDestination()
		{
			if (nextDestinationIndex >= 0)
			{
				GoToPlanet(currentDestinationIndex, nextDestinationIndex);
			}
		}

		public void CancelDestination()
		{
			nextDestinationIndex = -1;
		}

        /// <summary>
        /// Resumes a chosen leg, for example after an encounter, by setting travelFreeze to
        /// defaultFreezeDelay. Because travel only waits while travelFreeze is below zero, the
        /// pause depends on the sign of that delay.
        /// </summary>
        internal void BeginTraveling()
        {
			// Index 0 is the root, so a value above 0 means a target is chosen.
			if (nextDestinationIndex > 0)
			{
				travelFreeze = defaultFreezeDelay;
				isTraveling = true;
				FocusOnTransform(ship.transform, Vector3.zero, true);
				Framework.Messenger.Messenger.Send("ship_travel_start", -travelFreeze);
				ship.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Stops travel and reveals the current stop's children as the next choices; a stop whose
        /// Children is null reveals nothing.
        /// </summary>
        internal void StopTravel()
        {
            isTraveling = false;

			OTMissionDestination updatedPlanet = destinations[currentDestinationIndex];

			if (updatedPlanet.Children == null) return;
			
            for (int i = 0; i < updatedPlanet.Children.Length; i++)
            {
                for (int j = 0; j < planets.Count; j++)
                {
                    if (planets[j]._data == updatedPlanet.Children[i])
                    {
                        planets[j].OnReveal();
                    }
                }
            }
        }

        /// <summary>
        /// Plays the opening pan: both focus points are computed first, the cards are locked, and a
        /// goal marker is placed behind the goal card.
        /// </summary>
        internal void BeginIntro()
        { 
            Vector2 introStartPoint = FocusOnTransform(planets[0].transform, Vector3.zero, true);
			Vector2 introEndPoint = FocusOnTransform(planets[_finalPlanetIndex].transform, Vector3.zero, true);
            focusOnPlanet = false;
            for (int i = 0; i < planets.Count; i++)
            {
                planets[i].Interactable = false;
            }

            GameObject goalInitcator = Instantiate(goalIndicator);
            goalInitcator.transform.SetParent(planets[_finalPlanetIndex].transform);
            goalInitcator.transform.SetSiblingIndex(0);
            goalInitcator.transform.localPosition = Vector3.zero;

            // The arguments are swapped on purpose: the pan runs from the goal back to the root.
            StartCoroutine(StarMapIntro(introEndPoint, introStartPoint));
        }

		private IEnumerator StarMapIntro(Vector2 start, Vector2 end)
		{
			float time = 0f;
            float endTime = introTransitionLength;

            // The view holds on the goal for the delay before the pan starts.
            yield return new WaitForSeconds(introTransitionDelay);
            
            while(time < endTime)
			{

				// Progress from 0 to 1 over the pan length, shaped by introCurve.
				float p = Mathf.InverseLerp(0.0f, endTime, time);
				Vector2 srPos = LerpUtility.Lerp(start, end, introCurve.Evaluate(p));
				sr.horizontalNormalizedPosition = srPos.x;
				sr.verticalNormalizedPosition = srPos.y;
                time += Time.deltaTime;
				yield return null;
			}
            
            // Snaps to the final point, re-enables scrolling and shows the opening trade post
            // encounter.
            sr.horizontalNormalizedPosition = end.x;
			sr.verticalNormalizedPosition = end.y;
			sr.horizontal = true;
			sr.vertical = true;
			EncounterManager.Instance.ShowCurrentEncounter(initialTradePostEncounter);
            yield return new WaitForSeconds(introTransitionDelay);
            // Every card except the root becomes clickable after the second delay.
            for (int i = 1; i < planets.Count; i++)
            {
                planets[i].Interactable = true;
            }
        }

		/// <summary>
		/// Fades the backdrop in or out over time seconds after an optional delay, and keeps the
		/// current sprite when none is given. A time of zero skips the fade and jumps to the final
		/// colour.
		/// </summary>
		internal IEnumerator TogglePlanetBackdrop(float delay, float time, bool on, Sprite backdropSprite)
		{
			if (delay > 0)
			{
				yield return new WaitForSeconds(delay);
			}
			if (backdropSprite != null)
			{
				planetBackdrop.sprite = backdropSprite;
			}

			if (on)
			{
				planetBackdrop.color = Color.clear;
				planetBackdrop.gameObject.SetActive(true);
			}
			else
			{
				planetBackdrop.color = Color.white;
				planetBackdrop.gameObject.SetActive(true);
			}

			float t = 0;
			while (t < time)
			{
				if (on)
				{
					planetBackdrop.color = Color.Lerp(Color.clear, Color.white, t / time);
				}
				else
				{
					planetBackdrop.color = Color.Lerp(Color.white, Color.clear, t / time);
				}

				t += Time.deltaTime;
				yield return null;
			}

			// The final colour is set exactly, and the backdrop is switched off only when fading
			// out.
			planetBackdrop.color = on ? Color.white : Color.clear;
			planetBackdrop.gameObject.SetActive(on);
        }

        internal void OnShowGravestone()
        {
            if (IsTraveling)
            {
                // Negative infinity never counts back up to zero, so the ship stays frozen until
                // OnCloseGraveStone.
                travelFreeze = float.NegativeInfinity;
            }
        }

        public void OnCloseGraveStone()
        {
            if (IsTraveling)
            {
                // Resumes after half a second, with one resource charge when the freeze ends.
                travelFreeze = -.5f;
            }
        }

        /// <summary>
        /// Starts an SOS drift, unless an encounter is showing; setting isTraveling routes Update
        /// into the drift branch.
        /// </summary>
        public void OnSOSActivated()
        {
            if (GameManager.Instance.FSM.CurrentState == GameManager.GameState.Encounter)
            {
                return;
            }

            noFuelBtn.gameObject.SetActive(false);
            noFuelTime = 0f;
            noFuelTick = 0;
            noFuelEventTick = OTSettings.GetFuelEventTime();
            noFuelSOS.SetActive(true);
            isTraveling = true;
        }

		/// <summary>
		/// Reacts only to changes in fuel state: it shows or hides the no-fuel button, sends a null
		/// card on OnPlanetClick, and when fuel runs out, re-targets the view on the ship.
		/// </summary>
		internal void TestFuel(bool _runningOnEmpty)
		{
			if (runningOnEmpty == _runningOnEmpty) return;

			runningOnEmpty = _runningOnEmpty;
			noFuelBtn.gameObject.SetActive(runningOnEmpty);
			
			Framework.Messenger.Messenger.Send("OnPlanetClick", (PlanetCard)null);

			if (runningOnEmpty)
			{
                FocusOnTransform(ship.transform, Vector3.zero);
			}

		}
	}
}
