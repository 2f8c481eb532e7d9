/*
 * Turns short presses into tap and double-tap messages. ProcessInput checks each input that ended
 * this frame. It skips inputs that lasted too long, moved too far, were consumed (unless
 * processConsumed is set) or were released in an ignore region. Then, by tapMode, it sends a
 * screen message with the release position, an object message for what a ray from Camera.main hits
 * on layerMask, or both. The send methods decide between single and double tap from the time since
 * lastTapTime, which ProcessInput updates only after sending.
 */
using UnityEngine;
using LanleVan.Framework.Messenger;
using System.Collections.Generic;

namespace LanleVan.Framework.InputManagement.InputListeners
{
    public class TapInputListener : InputListener
    {
        public const float DEFAULT_TAP_DELAY = 0.15f;
        public const float DEFAULT_DOUBLE_TAP_DELAY = 0.5f;
        public const float DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX = 0.025f;

        /// <summary>
        /// ScreenOnly never raycasts; ObjectOnly sends nothing when the ray misses; ScreenAndObject
        /// sends the screen message whether or not the ray hits; ScreenOrObject sends it only on a
        /// miss.
        /// </summary>
        public enum TapMode { ScreenOnly, ObjectOnly, ScreenAndObject, ScreenOrObject }

        private string screenTapMessage;
        private string screenDoubleTapMessage;
        private string objectTapMessage;
        private string objectDoubleTapMessage;
        private bool singleTap;
        private bool doubleTap;
        private float tapDelay;
        private float doubleTapDelay;
        /// <summary>
        /// Real time of the previous accepted tap. It starts at zero, so with doubleTap on, a tap
        /// within doubleTapDelay seconds of startup counts as a double tap.
        /// </summary>
        private float lastTapTime;
        private float tapPercentageTraveledMax;
        private bool processConsumed;
        private int layerMask;
        private TapMode tapMode;
        private List<IIgnoreRegion> _ignoreRegions = new List<IIgnoreRegion>();

        public TapInputListener(string screenTapMessage, string objectTapMessage, string screenDoubleTapMessage, string objectDoubleTapMessage, bool singleTap, bool doubleTap, float tapDelay, float doubleTapDelay, bool processConsumed, TapMode tapMode, int layerMask, float tapPercentageTraveledMax)
        {
            this.screenTapMessage = screenTapMessage;
            this.objectTapMessage = objectTapMessage;
            this.screenDoubleTapMessage = screenDoubleTapMessage;
            this.objectDoubleTapMessage = objectDoubleTapMessage;
            this.singleTap = singleTap;
            this.doubleTap = doubleTap;
            this.tapDelay = tapDelay;
            this.doubleTapDelay = doubleTapDelay;
            this.processConsumed = processConsumed;
            this.tapMode = tapMode;
            this.layerMask = layerMask;
            this.tapPercentageTraveledMax = tapPercentageTraveledMax;
        }

        public TapInputListener(string screenTapMessage, string objectTapMessage, string screenDoubleTapMessage, string objectDoubleTapMessage, bool singleTap, bool doubleTap, float tapDelay, float doubleTapDelay, bool processConsumed, TapMode tapMode, int layerMask) :
            this(screenTapMessage, objectTapMessage, screenDoubleTapMessage, objectDoubleTapMessage, singleTap, doubleTap, tapDelay, doubleTapDelay, processConsumed, tapMode, layerMask, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public TapInputListener(string screenTapMessage, string objectTapMessage, string screenDoubleTapMessage, string objectDoubleTapMessage, bool singleTap, bool doubleTap, TapMode tapMode, int layerMask)
            : this(screenTapMessage, objectTapMessage, screenDoubleTapMessage, objectDoubleTapMessage, singleTap, doubleTap, DEFAULT_TAP_DELAY, DEFAULT_DOUBLE_TAP_DELAY, true, tapMode, layerMask, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public TapInputListener(string screenTapMessage, string objectTapMessage, TapMode tapMode, int layerMask)
            : this(screenTapMessage, objectTapMessage, null, null, true, false, DEFAULT_TAP_DELAY, DEFAULT_DOUBLE_TAP_DELAY, true, tapMode, layerMask, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        /// <summary>
        /// The screen-only constructors pass a layer mask of zero, which is never read because
        /// ScreenOnly returns before raycasting.
        /// </summary>
        public TapInputListener(string screenTapMessage, float tapDelay, bool processConsumed)
            : this(screenTapMessage, null, null, null, true, false, tapDelay, DEFAULT_DOUBLE_TAP_DELAY, processConsumed, TapMode.ScreenOnly, 0, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public TapInputListener(string screenTapMessage)
            : this(screenTapMessage, null, null, null, true, false, DEFAULT_TAP_DELAY, DEFAULT_DOUBLE_TAP_DELAY, true, TapMode.ScreenOnly, 0, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public TapInputListener(string objectTapMessage, float tapDelay, bool processConsumed, int layerMask)
            : this(null, objectTapMessage, null, null, true, false, tapDelay, DEFAULT_DOUBLE_TAP_DELAY, processConsumed, TapMode.ObjectOnly, layerMask, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public TapInputListener(string objectTapMessage, int layerMask)
            : this(null, objectTapMessage, null, null, true, false, DEFAULT_TAP_DELAY, DEFAULT_DOUBLE_TAP_DELAY, true, TapMode.ObjectOnly, layerMask, DEFAULT_TAP_PERCENTAGE_TRAVELED_MAX) { }

        public void AddIgnoreRegion(IIgnoreRegion newRegion)
        {
            _ignoreRegions.Add(newRegion);
        }

        public void AddIgnoreCircle(Vector2 center, float radius)
        {
            AddIgnoreRegion(new IgnoreCircle(center, radius));
        }

        public void AddIgnoreRect(Rect newRect)
        {
            AddIgnoreRegion(new IgnoreRect(newRect));
        }

        /// <summary>
        /// Tests the release position, not where the press began. With no regions, nothing is
        /// ignored.
        /// </summary>
        public bool InIgnoreRegion(TrackedInput input)
        {
            for (int i = 0; i < _ignoreRegions.Count; i++)
            {
                if (_ignoreRegions[i].PointIgnored(input.Position))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool ProcessInput(TrackedInput[] inputs)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                // The travel between down and release positions is converted by ToScreenPercentage
                // and compared as a magnitude: a converted difference of (0.02, 0.015) has
                // magnitude 0.025, equal to the default limit, and still counts.
                float distTraveledPercent = (TrackedInput.ToScreenPercentage(inputs[i].DownPosition - inputs[i].Position)).magnitude;
                bool validHandling = !inputs[i].Consumed || this.processConsumed;
                // DurationDown must be above zero and at most tapDelay; with the default 0.15, a
                // 0.1 second press qualifies and a 0.2 second one does not.
                bool isTap = !inputs[i].Discarded && inputs[i].EndedThisFrame && inputs[i].DurationDown <= tapDelay && inputs[i].DurationDown > 0 && distTraveledPercent <= tapPercentageTraveledMax;
                bool inIgnoreRegion = InIgnoreRegion(inputs[i]);

                if (validHandling && isTap && !inIgnoreRegion)
                {
                    Vector2 position = inputs[i].Position;
                    // Without a main camera, every mode takes the screen path; ObjectOnly then
                    // sends nothing but still records the tap time. The early return leaves any
                    // later inputs in the array unchecked this frame.
                    if (Camera.main == null || tapMode == TapMode.ScreenOnly)
                    {
                        if (tapMode != TapMode.ObjectOnly)
                        {
                            SendScreenMessage(position);
                        }
                        lastTapTime = Time.realtimeSinceStartup;
                        return true;
                    }

                    Ray ray = Camera.main.ScreenPointToRay(position);
                    RaycastHit hit = new RaycastHit();
                    if (UnityEngine.Physics.Raycast(ray, out hit, float.MaxValue, this.layerMask))
                    {
                        // The object message goes first and carries the RaycastHit, so receivers
                        // get the hit point as well as the object.
                        SendObjectMessage(hit.collider.gameObject, hit);
                        if (tapMode == TapMode.ScreenAndObject)
                        {
                            SendScreenMessage(position);
                        }
                    }
                    else if(tapMode != TapMode.ObjectOnly)
                    {
                        SendScreenMessage(position);
                    }
                    // Set after the messages so that they compare against the previous tap, not
                    // this one.
                    lastTapTime = Time.realtimeSinceStartup;
                }
            }
            return true;
        }

        private void SendScreenMessage(Vector2 screenPosition)
        {
            // With doubleTap on and doubleTapDelay 0.5, taps at 10.0 and 10.3 seconds give a
            // single tap, then a double tap with no single. A third tap at 10.6 is again 0.3 after
            // the last and is another double. The single message is sent at once, not held until
            // the double-tap window has passed.
            float lastTapDiff = Time.realtimeSinceStartup - lastTapTime;
            if (singleTap)
            {
                // With doubleTap off, every tap sends the single message whatever its timing.
                if (!doubleTap || lastTapDiff > doubleTapDelay)
                {
                    // A null or empty message name turns that message off, which the
                    // single-purpose constructors rely on.
                    if (!string.IsNullOrEmpty(screenTapMessage))
                    {
                        Messenger.Messenger.Send<Vector2>(screenTapMessage, screenPosition);
                    }
                }
            }
            if (doubleTap && lastTapDiff < doubleTapDelay)
            {
                if (!string.IsNullOrEmpty(screenDoubleTapMessage))
                {
                    Messenger.Messenger.Send<Vector2>(screenDoubleTapMessage, screenPosition);
                }
            }
        }

        private void SendObjectMessage(GameObject go, RaycastHit hit)
        {
            // Follows the same timing rules as SendScreenMessage, but the messages carry the hit
            // object and its RaycastHit.
            float lastTapDiff = Time.realtimeSinceStartup - lastTapTime;
            if (singleTap)
            {
                if (!doubleTap || lastTapDiff > doubleTapDelay)
                {
                    if (!string.IsNullOrEmpty(objectTapMessage))
                    {
                        Messenger.Messenger.Send<GameObject, RaycastHit>(objectTapMessage, go, hit);
                    }
                }
            }
            if (doubleTap && lastTapDiff < doubleTapDelay)
            {
                if (!string.IsNullOrEmpty(objectDoubleTapMessage))
                {
                    Messenger.Messenger.Send<GameObject, RaycastHit>(objectDoubleTapMessage, go, hit);
                }
            }
        }
    }
}
