/*
 * Animates UI feedback through coroutines run on one singleton: resource-change flashes, pooled
 * popup text, and move, rotate, scale and fade transitions on any transform passed in.
 * ShowResourceAdjustment turns a nested target-to-stat-to-amount dictionary into flash entries. It
 * then sorts them, gives them offsets and feeds them into a shared queue. BeginFlashQueue drains
 * that queue one entry at a time while ShowingResults is true. Popup text objects come from a pool
 * filled in Initialize, and each one is returned when it finishes. Initialize reads UIManager's
 * MainMenu, so that manager must be set up first; the static entry points all go through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using LanleVan.Framework.Configuration;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.Inventory.Data;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.SO;
using LanleVan.OrionTrail.UI;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace LanleVan.OrionTrail.Game
{
	[System.Serializable]
	public struct TransitionInfo
	{
		public TransitionType transitionType;
		public Vector3 startingValue;
		public float delay;
		public float timeToComplete;
		public float spacing;
		/// <summary>
		/// Seconds from the start until the transition ends; for example, a delay of 0.5 with
		/// timeToComplete 1 gives 1.5.
		/// </summary>
		public float TotalLength { get { return delay + timeToComplete; } }
	}

	public class TransitionManager : BaseSingletonManager<TransitionManager>
	{
		/// <summary>
		/// Extra wait, loaded from the settings' resourcePopupDelay in Initialize, added before the
		/// first loss that follows any gains.
		/// </summary>
		public static float defaultDelay = 0f;

		/// <summary>
		/// Pool of inactive popups. IntShowPopupText takes one from here and puts it back when
		/// done, creating a new one when the pool is empty, so the pool grows to the peak number
		/// shown at once.
		/// </summary>
		private Queue<PopupTextBehaviour> popUpText = new Queue<PopupTextBehaviour>();

        /// <summary>
        /// Flashes waiting to be shown; ShowResourceAdjustment fills this queue and BeginFlashQueue
        /// empties it.
        /// </summary>
        Queue<FlashOutcomeResult> flashResultQueue = new Queue<FlashOutcomeResult>();
		/// <summary>
		/// Side the next flash is marked for; it flips after each flash and is kept across calls,
		/// so sides keep alternating between batches.
		/// </summary>
		static bool toLeft = false;

		/// <summary>
		/// True while BeginFlashQueue is draining the queue, including its short wait at the end.
		/// </summary>
		public static bool ShowingResults
		{
			get; private set;
		}

		private PopupTextBehaviour popupPrefab;
		private Transform textParent;

		public override void Initialize()
		{
			base.Initialize();
			// Popups live under their own object placed beside the main menu, so MainMenu must
			// already be assigned by UIManager.Setup.
			textParent = new GameObject("TransitionManager_TextPopups").transform;
			textParent.SetParent(UIManager.Instance.MainMenu.transform.parent);
			textParent.localScale = Vector3.one;
			// The prefab has to be loaded before the pool is filled, because CreateNewText
			// instantiates it.
			popupPrefab = Resources.Load<PopupTextBehaviour>("UI/PopupText");

			// Ten popups are made up front; more are created on demand.
			for (int i = 0; i < 10; i++)
				popUpText.Enqueue(CreateNewText());

			defaultDelay = Config.Get<OTSettings>().resourcePopupDelay;

			IsReady = true;
		}

		private void OnDestroy()
		{
			popupPrefab = null;
		}

		/// <summary>
		/// Makes one hidden popup under the shared parent and resets its scale after reparenting.
		/// </summary>
		private PopupTextBehaviour CreateNewText()
		{
			PopupTextBehaviour combatText = Instantiate(popupPrefab);
			combatText.transform.SetParent(textParent);
			combatText.transform.localScale = Vector3.one;
			combatText.gameObject.SetActive(false);
			return combatText;
		}

		/// <summary>
		/// Places a popup either beside the star map ship or under the main menu; passing false for
		/// worldPositionStays keeps its local values rather than its world placement.
		/// </summary>
		public static void SetTextParent(Transform popup, bool ship)
		{
			if (ship)
				popup.SetParent(UIManager.Instance.StarMap.ship.transform.parent, false);
			else
				popup.SetParent(UIManager.Instance.MainMenu.transform, false);
		}

		internal static void ShowResourceAdjustment(float initialDelay, Dictionary<OutcomeTarget, Dictionary<StatType, int>> outcomes)
		{
			OutcomeTarget[] targetArray = new OutcomeTarget[outcomes.Count];
			outcomes.Keys.CopyTo(targetArray, 0);

			// Checked before anything is enqueued: if the queue already holds entries, the running
			// BeginFlashQueue loop picks up the new ones, so no second drain is started.
			bool startQueue = Instance.flashResultQueue.Count == 0;
			// While the ship travels, per-flash delays are zeroed and losses stack upward instead
			// of alternating.
			bool delayResults = UIManager.Instance.StarMap.IsTraveling;

			Vector3 positiveTransitionOffset = Vector3.zero;
			Vector3 negativeTransitionOffset = Vector3.up * 60;

			StatType[] statTypeArray = null;
			float runningDelay = initialDelay;

			// Show all results
			List<FlashOutcomeResult> allResults = new List<FlashOutcomeResult>();
			for (int i = 0; i < targetArray.Length; i++)
			{
				statTypeArray = new StatType[outcomes[targetArray[i]].Count];
				outcomes[targetArray[i]].Keys.CopyTo(statTypeArray, 0);

				for (int j = 0; j < statTypeArray.Length; j++)
				{
					// Every flash gets the same initialDelay, or none while traveling. The queue
					// waits that long before each flash, so with 0.5 and three flashes they appear
					// about 0.5, 1.0 and 1.5 seconds in.
					FlashOutcomeResult result = Instance.ShowResourcePopup(targetArray[i], statTypeArray[j], outcomes[targetArray[i]][statTypeArray[j]], toLeft, delayResults ? 0f : runningDelay, positiveTransitionOffset, negativeTransitionOffset);
					toLeft = !toLeft;

					allResults.Add(result);
				}
			}

			// Sort them by value (largest -> least)
			allResults.Sort((FlashOutcomeResult x, FlashOutcomeResult y)=> { return y.value - x.value; });

			// Setup offsets for all results accordingly
			Vector3 currentPositiveOffset = new Vector3(0, 60f, 0);
			// Gains move from a height of 60 or 100 down to zero; losses move the other way, from
			// zero up to 60 or 100.
			Vector3 currentPositiveEndOffset = Vector3.zero;

			Vector3 currentNegativeOffset = Vector3.zero;
			Vector3 currentNegativeEndOffset = new Vector3(0, 60f, 0);

			// After the descending sort (for example, 2, -3, 5 becomes 5, 2, -3), every gain comes
			// before every loss; a value of 0 counts as a loss because positive requires value >
			// 0.
			int positiveCount = 0;
			int negativeCount = 0;
            // Set by each gain and cleared by the first loss after it. Since gains come first,
            // only the first loss of the batch gets the extra defaultDelay, and no loss gets it if
            // there are no gains.
            bool cycled = false;

			for (int i = 0; i < allResults.Count; i++)
			{
				FlashOutcomeResult flash = allResults[i];

				if (flash.positive)
				{
					cycled = true;
                    positiveCount++;
					flash.startingOffset = currentPositiveOffset;
					flash.endingOffset = currentPositiveEndOffset;

					// Alternates the start heights of gains: the first at 60, the second at 100,
					// the third at 60 again, and so on.
					if (positiveCount % 2 == 1)
						currentPositiveOffset += Vector3.up * 40;
					else
						currentPositiveOffset = new Vector3(0, 60f, 0);
				}
				else
				{
					negativeCount++;
					flash.startingOffset = currentNegativeOffset;
					flash.endingOffset = currentNegativeEndOffset;

					if (cycled)
					{
						cycled = false;
						flash.delay += defaultDelay;
					}

					// When not traveling, losses alternate their end heights between 60 and 100.
					// While traveling, both start and end climb by 40 each time, so the third loss
					// runs from 80 to 140.
					if (!delayResults)
					{
						if (negativeCount % 2 == 1)
							currentNegativeEndOffset += Vector3.up * 40;
						else
							currentNegativeEndOffset = new Vector3(0, 60f, 0);
					}
					else
					{
						currentNegativeOffset += Vector3.up * 40;
						currentNegativeEndOffset += Vector3.up * 40;
					}
					
				}

				Instance.flashResultQueue.Enqueue(flash);
			}

			// An empty outcomes dictionary still starts a drain when the queue is idle, which only
			// switches ShowingResults on and off.
			if (startQueue)
				Instance.StartCoroutine(Instance.BeginFlashQueue());
		}

		/// <summary>
		/// Only builds the flash data; nothing is shown here. A value of zero or less is marked as
		/// a loss.
		/// </summary>
		private FlashOutcomeResult ShowResourcePopup(OutcomeTarget target, StatType stat, int value, bool toLeft, float delay, Vector3 startPos, Vector3 endPos)
		{
			FlashOutcomeResult flashResult = new FlashOutcomeResult
			{
				stat = stat,
				target = target,
				value = value,
				statIcon = OTSettings.GetStatSprite(stat),
				portraitIcon = PlayerManager.Instance.GetPortrait(target),
				toLeft = toLeft,
				positive = value > 0,
				delay = delay,
			};
			return flashResult;
		}
		
        /// <summary>
        /// Dequeues while entries remain, so flashes added during the drain are shown in the same
        /// run. Each flash first waits its own delay, then its good or bad flash message is sent
        /// and its sound played.
        /// </summary>
        private IEnumerator BeginFlashQueue()
        {
            ShowingResults = true;

            while(flashResultQueue.Count > 0)
            {
                FlashOutcomeResult flashResult = flashResultQueue.Dequeue();

                if (flashResult.delay > 0f)
                {
					yield return new WaitForSeconds(flashResult.delay);
                }

                Messenger.Send<FlashOutcomeResult>(flashResult.positive ? "ShowGoodFlash" : "ShowBadFlash", flashResult);
                UIManager.Instance.MainMenu.PlayResultSFX(flashResult);
            }
			// Outside travel, ShowingResults stays true for a further quarter second after the
			// last flash.
			if (!UIManager.Instance.StarMap.IsTraveling)
				yield return new WaitForSeconds(0.25f);
            ShowingResults = false;
        }

		internal static void MoveTransition(Transform transform, Vector3 startPos, Vector3 goalPos, float time)
		{
			Instance.StartCoroutine(Instance.MoveTransform(transform, startPos, goalPos, time, null));
		}

		internal static void MoveTransition(Transform transform, Vector3 startPos, Vector3 goalPos, float time, System.Action callback)
		{
			Instance.StartCoroutine(Instance.MoveTransform(transform, startPos, goalPos, time, callback));
		}

		/// <summary>
		/// Lerps localPosition by elapsed time and snaps to goalPos at the end, so a zero or
		/// negative time moves straight there and calls back at once.
		/// </summary>
		private IEnumerator MoveTransform(Transform transform, Vector3 startPos, Vector3 goalPos, float totalTime, System.Action callback)
		{
			float time = 0f;
			while(time < totalTime)
			{
				transform.localPosition = Vector3.Lerp(startPos, goalPos, Mathf.InverseLerp(0, totalTime, time));
				time += Time.deltaTime;
				yield return 0f;
			}

			transform.localPosition = goalPos;

			if (callback != null)
				callback();
		}

		/// <summary>
		/// Same timing as MoveTransform, applied to an Image's color.
		/// </summary>
		private IEnumerator TransitionColor(Image image, Color startColor, Color endColor, float totalTime)
		{
			float time = 0f;
			while(time < totalTime)
			{
				image.color = Color.Lerp(startColor, endColor, Mathf.InverseLerp(0, totalTime, time));
				time += Time.deltaTime;
				yield return 0f;
			}

			image.color = endColor;
		}

		internal static void ShowPopupText(string text, Color color, Vector3 startPos, Vector3 endPos, FlashOutcomeResult flash, bool useCurve)
		{
			Instance.StartCoroutine(Instance.IntShowPopupText(text, color, startPos, endPos, flash, useCurve));
		}
		
		/// <summary>
		/// Each popup moves for the transition time from the settings, then waits for its
		/// animator's current state to finish before going back to the pool.
		/// </summary>
		private IEnumerator IntShowPopupText(string text, Color color, Vector3 startPos, Vector3 endPos, FlashOutcomeResult flash, bool useCurve)
		{
			PopupTextBehaviour go = null;
			if (popUpText.Count > 0)
				go = popUpText.Dequeue();
			else
				go = CreateNewText();

			// With useCurve the popup sits beside the ship and moves in local space; otherwise it
			// moves in world space.
			SetTextParent(go.transform, useCurve);
			go.transform.position = startPos;
			go.gameObject.SetActive(true);

			go.SupplyInfo(flash.portraitIcon, text, flash.statIcon);
			Text currentText = go.text;
			currentText.color = color;
			Image currentPortraitImage = go.officerPortrait;
			Image currentStatImage = go.statImage;
			// Colors are reset because a pooled popup keeps whatever its previous use left on it.
			currentStatImage.color = Color.white;
			currentPortraitImage.color = Color.white;

			Animator anim = go.GetComponent<Animator>();
			anim.SetTrigger(flash.positive ? "GainResource" : "LoseResource");

			float time;
			float curTime;
			// Movement starts at curTime within time, so a non-zero curTime begins part way along
			// the path.
			OTSettings.GetPopupTransitionTime(flash.positive, out time, out curTime);

			while (curTime <= time)
			{
				float percent = Mathf.InverseLerp(0f, time, curTime);

				if (!useCurve)
					go.transform.position = Vector3.Lerp(startPos, endPos, percent);
				else
					go.transform.localPosition = Vector3.Lerp(startPos, endPos, percent);

				curTime += Time.deltaTime;
				yield return 0;
			}

			AnimatorStateInfo asI = anim.GetCurrentAnimatorStateInfo(0);

			// Normalized time reaches 1 when the first loop of layer 0's current state completes.
			while (asI.normalizedTime < 1)
			{
				asI = anim.GetCurrentAnimatorStateInfo(0);
				yield return 0;
			}

			go.gameObject.SetActive(false);
			// Reactivated so the next use of this pooled popup starts with the stat icon visible.
			currentStatImage.gameObject.SetActive(true);
			popUpText.Enqueue(go);
		}

		/// <summary>
		/// Only the Scale case uses closeOnFinish. Rotation ignores it, and any other type snaps
		/// the transform to unit scale and zero rotation at once.
		/// </summary>
		internal static void TransitionWithInfo(Transform t, TransitionInfo info, bool closeOnFinish, AudioClip clip)
		{
			switch (info.transitionType)
			{
				case TransitionType.Rotation:
					Instance.StartCoroutine(Instance.IntRotateTransition(t, info.startingValue, info.delay, info.timeToComplete, clip));
					break;
				case TransitionType.Scale:
					ScaleTransition(t, info.startingValue, info.delay, info.timeToComplete, closeOnFinish, clip);
					break;
				default:
					t.localScale = Vector3.one;
					t.eulerAngles = Vector3.zero;
					break;
			}
		}

		internal static void RotateTransition(Transform t, Vector3 startingEuler, float initialDelay, float timeToComplete, AudioClip clip)
		{
			Instance.StartCoroutine(Instance.IntRotateTransition(t, startingEuler, initialDelay, timeToComplete, clip));
		}

		IEnumerator IntRotateTransition(Transform t, Vector3 startingEuler, float initialDelay, float timeToComplete, AudioClip clip)
		{
			// The start rotation is applied before the delay, so the object holds that pose while
			// it waits.
			t.eulerAngles = startingEuler;

			yield return new WaitForSeconds(initialDelay);
			if (clip != null)
				SoundManager.Play2DClip(clip, null, SaveLoadManager.SFXVolume);

			float time = 0f;
			while (time <= timeToComplete)
			{
				time += Time.deltaTime;

				// time is advanced before it is used, so the first frame is already part way
				// through; Slerp clamps values past 1 on the last frame.
				t.eulerAngles = Vector3.Slerp(startingEuler, Vector3.zero, time / timeToComplete);

				yield return 0;
			}

			t.eulerAngles = Vector3.zero;
		}

		internal static void ScaleTransition(Transform transform, Vector3 startVector, float delay, float duration, bool closeOnFinish, AudioClip clip)
		{
			Instance.StartCoroutine(Instance.IntScaleTransition(transform, startVector, Vector3.one, delay, duration, closeOnFinish, clip));
		}

		internal static void ScaleTransition(Transform transform, Vector3 startVector, Vector3 endVector, float delay, float duration, bool closeOnFinish, AudioClip clip)
		{
			Instance.StartCoroutine(Instance.IntScaleTransition(transform, startVector, endVector, delay, duration, closeOnFinish, clip));
		}

		/// <summary>
		/// Scale is set to the start value before the delay, then eased in by squaring progress.
		/// Halfway through the time the scale is a quarter of the way, so a change from 0 to 1
		/// gives 0.25.
		/// </summary>
		IEnumerator IntScaleTransition(Transform t, Vector3 startingScale, Vector3 endingScale, float initialDelay, float timeToComplete, bool closeOnFinish, AudioClip clip)
		{
			t.localScale = startingScale;

			yield return new WaitForSeconds(initialDelay);
			if (clip != null)
				SoundManager.Play2DClip(clip, null, SaveLoadManager.SFXVolume);

			float time = 0f;
			while (time <= timeToComplete)
			{
				time += Time.deltaTime;
				t.localScale = Vector3.Lerp(startingScale, endingScale, Mathf.Pow(time / timeToComplete, 2f));

				yield return 0;
			}

			t.localScale = endingScale;
			if (closeOnFinish)
				t.gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs the fade on coroutineBehaviour, or on the manager if none is given, so deactivating
		/// or destroying that behaviour's GameObject stops the fade.
		/// </summary>
		internal static void FadeInCanvasGroup(CanvasGroup canvasGroup, float delay, float timeToComplete, MonoBehaviour coroutineBehaviour = null, string completeMessage = "", bool valid = false)
		{
			if (coroutineBehaviour == null)
				coroutineBehaviour = TransitionManager.Instance;
			coroutineBehaviour.StartCoroutine(Instance.FadeInCanvasGroup(canvasGroup, delay, timeToComplete, completeMessage, valid));
		}

		/// <summary>
		/// valid sets interactability only during the fade. The group always ends fully visible and
		/// interactable, and completeMessage, if any, is sent afterwards.
		/// </summary>
		IEnumerator FadeInCanvasGroup(CanvasGroup canvasGroup, float delay, float timeToComplete, string completeMessage = "", bool valid = false)
		{
			canvasGroup.interactable = valid;
			canvasGroup.alpha = 0;

			if (delay > 0)
				yield return new WaitForSeconds(delay);

			float time = 0f;
			while(time < timeToComplete)
			{
				canvasGroup.alpha = Mathf.InverseLerp(0, timeToComplete, time);
				time += Time.deltaTime;
				yield return 0;
			}

			canvasGroup.alpha = 1;
			canvasGroup.interactable = true;

			if (!string.IsNullOrEmpty(completeMessage))
				Messenger.Send(completeMessage);
		}
	}
}
