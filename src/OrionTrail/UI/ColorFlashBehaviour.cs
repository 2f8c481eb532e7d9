/*
 * Tints this card's Image through a colour gradient whenever the messenger broadcasts a good or
 * bad flash for the card's outcome target, and shows floating "+n" or "-n" popup text for the
 * change. Start subscribes both handlers and OnDestroy removes them, so a destroyed card gets no
 * messages. Each handler filters by target and by the stats listed in gradients, then starts
 * FlashRoutine. FlashRoutine places the popup near the star-map ship or near the card, depending
 * on whether the encounter screen is displayed. It then animates the colour over flashTime and, if
 * set, shakes the card when the value is negative.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanleVan.Framework.IO;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.OrionTrail.Game;
using LanleVan.OrionTrail.Inventory;
using LanleVan.OrionTrail.SO;
using LanleVan.OrionTrail.SaveLoad;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace LanleVan.OrionTrail.UI
{
    /// <summary>
    /// FlashRoutine fetches this Image with GetComponent on every flash.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ColorFlashBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Senders of these messages pass a FlashOutcomeResult; every subscribed card hears every
        /// message.
        /// </summary>
        public const string GOOD_FLASH = "ShowGoodFlash";
        public const string BAD_FLASH = "ShowBadFlash";
        
        public OutcomeTarget target;
        /// <summary>
        /// Only stats that appear in this list react at all; a good flash uses the matching entry's
        /// gradient, while a bad flash uses badGradient but still needs the stat listed here.
        /// </summary>
        [SerializeField] private List<GradientStatSet> gradients;
        [SerializeField] private Gradient badGradient;
        [SerializeField] private bool shakeOnNegative;
        [SerializeField] private bool ignorePortrait;

        public float flashTime = 1.0f;

        /// <summary>
        /// Offsets from the card's world position, used only while the encounter UI is displayed;
        /// the positive or negative pair is picked by the result's positive flag.
        /// </summary>
        [SerializeField] private Vector3 posStartOffset = Vector3.zero;
        [SerializeField] private Vector3 posEndOffset = Vector3.zero;
        [SerializeField] private Vector3 negStartOffset = Vector3.zero;
        [SerializeField] private Vector3 negEndOffset = Vector3.zero;

        public void Start()
        {
            Messenger.Accept<FlashOutcomeResult>(GOOD_FLASH,  GoodFlash);
            Messenger.Accept<FlashOutcomeResult>(BAD_FLASH, BadFlash);
        }

        private void GoodFlash(FlashOutcomeResult flashResult)
        {
            // Many cards share one message, so only the card whose target matches handles it.
            if (target != flashResult.target)
                return;

            // A positive crew gain aimed at the away-mission officer is re-sent with the Ship
            // target, so the ship card shows it and this card does not flash.
            if (flashResult.value > 0 && target == OutcomeTarget.AwayMissionOfficer && flashResult.stat == StatType.Crew)
            {
                flashResult.target = OutcomeTarget.Ship;
                Messenger.Send(GOOD_FLASH, flashResult);
                return;
            }

            var gradientIndex = gradients.FindIndex(x => x.stat == flashResult.stat);

            // FindIndex returns -1 when no entry matches, meaning this card has no gradient for
            // the stat.
            if (gradientIndex < 0)
                return;

            if (ignorePortrait)
                flashResult.portraitIcon = null;

            // Unity cannot start a coroutine on an inactive object, so hidden cards skip the flash
            // entirely.
            if(gameObject.activeInHierarchy)
                StartCoroutine(FlashRoutine(gradients[gradientIndex].gradient, flashResult));
        }

        private void BadFlash(FlashOutcomeResult flashResult)
        {
            if (target != flashResult.target)
                return;

            var exists = gradients.Exists(x => flashResult.stat == x.stat);

            if (!exists)
                return;

            if (ignorePortrait)
                flashResult.portraitIcon = null;

            if (gameObject.activeInHierarchy)
                StartCoroutine(FlashRoutine(badGradient, flashResult));
        }

        private IEnumerator FlashRoutine(Gradient gradient, FlashOutcomeResult flashResult)
        {
            // A positive value gets a leading plus, e.g. 5 becomes "+5"; -3 already carries its
            // minus and 0 stays "0".
            var str = flashResult.value.ToString();
            if (flashResult.value > 0)
                str = str.Insert(0,"+");

            // Reward cards only change colour and show no popup text.
            if (target != OutcomeTarget.Reward)
            {
                Vector3 startPos, endPos;

                // On the star map the popup is placed relative to the ship's local position, using
                // offsets from the result; in an encounter it uses this card's own offsets.
                if (!UIManager.Instance.EncounterUI.IsDisplayed)
                {
                    startPos = UIManager.Instance.StarMap.ship.transform.localPosition + flashResult.startingOffset;
                    endPos = UIManager.Instance.StarMap.ship.transform.localPosition + flashResult.endingOffset;
                }
                else
                {
                    startPos = this.transform.position + (flashResult.positive ? this.posStartOffset : this.negStartOffset);
                    endPos = this.transform.position + (flashResult.positive ? this.posEndOffset : this.negEndOffset);
                }
                // The popup is tinted with the gradient's starting colour; the last argument is
                // true while on the star map.
                TransitionManager.ShowPopupText(str, gradient.Evaluate(0), startPos, endPos, flashResult, !UIManager.Instance.EncounterUI.IsDisplayed);
            }

            var img = GetComponent<Image>();

            var time = 0f;

            // The shake runs as its own coroutine, alongside the colour change.
            if (shakeOnNegative && flashResult.value < 0)
                StartCoroutine(ShakeCard());

            while (time < flashTime)
            {
                // InverseLerp maps elapsed time onto 0..1, e.g. with flashTime 1 and time 0.25 the
                // colour comes from 25% along the gradient.
                img.color = gradient.Evaluate(Mathf.InverseLerp(0, flashTime, time));
                time += Time.deltaTime;
                yield return 0;
            }
            // The loop can exit before reaching exactly flashTime, so the end colour is set
            // explicitly.
            img.color = gradient.Evaluate(1);
        }

        private IEnumerator ShakeCard()
        {
            var startRotation = Quaternion.identity;
            // Fifteen random tilts of up to 10 degrees either way about the z axis, 0.03 seconds
            // apart, about 0.45 seconds in scaled time.
            for (var shakeValue = 15; shakeValue > 0; --shakeValue)
            {
                transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-10f, 10f), Vector3.forward);
                yield return new WaitForSeconds(0.03f);
            }
            // The card ends at identity rotation, not at whatever rotation it had before the
            // shake.
            transform.rotation = startRotation;
        }


        private void OnDestroy()
        {
            Messenger.Ignore<FlashOutcomeResult>(GOOD_FLASH, GoodFlash);
            Messenger.Ignore<FlashOutcomeResult>(BAD_FLASH, BadFlash);
        }
    }

    /// <summary>
    /// Serializable so the list can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class GradientStatSet
    {
        public StatType stat;
        public Gradient gradient;
    }
}
