/*
 * Turns raw per-frame pointer input into a fixed pool of TrackedInput slots and feeds them to a
 * replaceable stack of listeners. The constructor picks a mouse or multi-touch collector by
 * platform. Each Update ages every slot, lets the collector write new state into the pool, then
 * ticks every listener before any of them processes the pool. The manager starts disabled, so
 * nothing happens until Enabled is set or SetInputListenerStack is called; disabling or swapping
 * the stack abandons every listener and resets the pool. OnGUI draws an optional debug overlay
 * toggled by a console command.
 */
using UnityEngine;
using LanleVan.Framework.InputManagement.InputCollectors;
using LanleVan.Framework.DebugConsole;
using LanleVan.Framework.Managers;

namespace LanleVan.Framework.InputManagement
{
    public class InputManager : BaseSingletonManager<InputManager>
    {
        private const string GAME_OBJECT_NAME = "_InputManager";
        /// <summary>
        /// Size of the slot pool handed to the collector and listeners; the debug table draws one
        /// row per slot.
        /// </summary>
        public const int MAX_INPUTS = 10;

        /// <summary>
        /// Builds an empty listener stack and a pool of reset slots before choosing a collector; on
        /// an unlisted platform it throws after marking PlatformInputType Invalid.
        /// </summary>
        private InputManager()
        {
            Console.RegisterCommand("debuginput", ToggleDebugData);
            listenerStack = new InputListenerStack();
            trackedInput = new TrackedInput[MAX_INPUTS];
            for (int i = 0; i < trackedInput.Length; i++) {
                // TrackedInput is a struct, so this resets the array element in place; each slot
                // starts with InputID -1 and phase Canceled.
                trackedInput[i].Reset();
            }
            // isEnabled is left false, so Update does nothing until Enabled becomes true;
            // wasEnabled starts true, so the first-frame discard happens only after a real
            // false-to-true change.
            wasEnabled = true;
            lastTime = Time.realtimeSinceStartup;

            switch (UnityEngine.Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    // use multi touch
                    PlatformInputType = InputType.MultiTouch;
                    inputCollector = new MultiTouchInputCollector();
                    break;
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    PlatformInputType = InputType.Mouse;
                    inputCollector = new MouseInputCollector();
                    break;
                default:
                    PlatformInputType = InputType.Invalid;
                    inputCollector = null;
                    throw new System.Exception("Platform " + Application.platform + " is not supported!");
            }
        }

        public enum InputType
        {
            Invalid,
            Mouse,
            SingleTouch,
            MultiTouch
        }

        public InputType PlatformInputType { get; private set; }

        public bool Enabled
        {
            get { return isEnabled; }
            set
            {
                // Acts only on a change of value, so setting true while already enabled neither
                // restarts timing nor discards a frame.
                if (isEnabled != value) {
                    isEnabled = value;

                    if (!isEnabled) {
                        AbandonCurrentInputs();
                    } else {
                        // reset out "was enabled" so that we discard the input received on the first frame of enabling
                        wasEnabled = false;
                        // Restarting the clock keeps the first enabled frame's deltaTime from
                        // spanning the disabled period; after 5 s disabled, the next delta is one
                        // frame, not 5 s.
                        lastTime = Time.realtimeSinceStartup;
                    }
                }
            }
        }

        [CommandDescription("Toggles a debug view of all the screen touches.")]
        void ToggleDebugData()
        {
            startupDebugData = !startupDebugData;
        }

        public override string ObjectName { get { return GAME_OBJECT_NAME; } }

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();

            IsReady = true;
        }

        public override void Shutdown()
        {
            base.Shutdown();
        }

        /// <summary>
        /// Order matters: slots are aged before collection, so last frame's one-frame flags are
        /// cleared and durations grow from the previous phase, and all listeners are ticked before
        /// any of them receives input.
        /// </summary>
        void Update()
        {
            // deltaTime is measured with realtimeSinceStartup, so it is unaffected by
            // Time.timeScale.
            if (!Enabled) return;
            if (inputCollector == null) return;

            // track time
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;

            // update the tracked input
            for (int i = 0; i < trackedInput.Length; i++) {
                trackedInput[i].Update(deltaTime);
            }

            // collect the actual input
            inputCollector.CollectInput(ref trackedInput);

            // check if we just began receiving input this frame
            // so that inputs that may have occurred while skipping don't have influence
            if (!wasEnabled) {
                // Only EndedThisFrame is cleared; the positions and phases the collector wrote are
                // kept, so a press still in progress carries through.
                for (int i = 0; i < trackedInput.Length; i++) {
                    trackedInput[i].EndedThisFrame = false;
                }
            }

            // give the stack a frame tick
            for (int i = 0; i < listenerStack.Listeners.Count; i++) {
                listenerStack.Listeners[i].Update(deltaTime);
            }

            // collect and send input
            for (int i = 0; i < listenerStack.Listeners.Count; i++) {
                // Every listener receives the same array, so if one listener changes a slot's
                // Consumed flag, later listeners see the change this frame; the next frame's slot
                // update clears it.
                listenerStack.Listeners[i].ProcessInput(trackedInput);
            }

            // The overlay flag is copied only here, so the console toggle takes effect on the next
            // enabled Update, and the overlay keeps its last state while input is disabled.
            showDebugData = startupDebugData;

            // Set last so the discard check above applies to exactly one frame after enabling.
            wasEnabled = true;
        }

        void OnGUI()
        {
            if (!showDebugData) return;

            // Listener rows start 150 px above the bottom and move down 30 px each, so a fourth
            // listener starts at the screen height minus 60.
            float y = Screen.height - 150;

            // Draw the trackers
            for (int i = 0; i < listenerStack.Listeners.Count; i++) {
                InputListener listener = listenerStack.Listeners[i];

                GUI.BeginGroup(new Rect(10, y, 400, 200));
                listener.DrawDebugGUI(trackedInput, debugDetails);
                GUI.EndGroup();

                y += 30;
            }

            // The Details toggle sits centred on the bottom edge; its state persists across frames
            // and gates the slot table below.
            debugDetails = GUI.Toggle(new Rect(Screen.width / 2f - 30, Screen.height - 30, 60, 30), debugDetails, "Details");

            if (!debugDetails) return;

            // The table fills a 550 by 300 box anchored to the bottom-right corner: a header row,
            // then one row per slot.
            GUI.BeginGroup(new Rect(Screen.width - 550, Screen.height - 300, 550, 300));

            GUILayout.BeginHorizontal();

            GUILayout.Label("ID", GUILayout.Width(40));
            GUILayout.Label("active", GUILayout.Width(65));
            GUILayout.Label("cnsmed", GUILayout.Width(65));
            GUILayout.Label("discrd", GUILayout.Width(65));
            GUILayout.Label("position", GUILayout.Width(90));
            GUILayout.Label("down", GUILayout.Width(65));
            GUILayout.Label("up", GUILayout.Width(65));
            GUILayout.Label("phase", GUILayout.Width(65));

            GUILayout.EndHorizontal();

            for (int i = 0; i < trackedInput.Length; i++) {
                GUILayout.BeginHorizontal();

                GUILayout.Label(trackedInput[i].InputID.ToString(), GUILayout.Width(40));
                GUILayout.Label(trackedInput[i].Active.ToString(), GUILayout.Width(65));
                GUILayout.Label(trackedInput[i].Consumed.ToString(), GUILayout.Width(65));
                GUILayout.Label(trackedInput[i].Discarded.ToString(), GUILayout.Width(65));

                GUILayout.Label(trackedInput[i].Position.ToString(), GUILayout.Width(90));

                string time = trackedInput[i].DurationDown.ToString();
                // Durations are cut to at most five characters, so 1.234567 shows as 1.234 and 0.5
                // stays 0.5.
                GUILayout.Label(time.Substring(0, Mathf.Min(time.Length, 5)), GUILayout.Width(65));
                time = trackedInput[i].DurationUp.ToString();
                GUILayout.Label(time.Substring(0, Mathf.Min(time.Length, 5)), GUILayout.Width(65));

                GUILayout.Label(trackedInput[i].Phase.ToString(), GUILayout.Width(65));

                GUILayout.EndHorizontal();
            }

            GUI.EndGroup();
        }

        #endregion

        /// <summary>
        /// Abandons listeners on the old stack before swapping, then enables input. If input was
        /// disabled, this also triggers the first-frame discard; if it was already enabled, the
        /// setter does nothing.
        /// </summary>
        public void SetInputListenerStack(InputListenerStack stack)
        {
            AbandonCurrentInputs();
            listenerStack = stack;
            Enabled = true;
        }

        /// <summary>
        /// Runs both when disabling and when swapping stacks: every listener on the current stack
        /// is told first, then every slot returns to its reset state.
        /// </summary>
        public void AbandonCurrentInputs()
        {
            for (int i = 0; i < listenerStack.Listeners.Count; i++) {
                listenerStack.Listeners[i].Abandon();
            }
            for (int i = 0; i < trackedInput.Length; i++) {
                trackedInput[i].Reset();
            }
        }

        /// <summary>
        /// wasEnabled false marks the single frame after re-enabling whose ended inputs are
        /// discarded.
        /// </summary>
        private bool wasEnabled, isEnabled;
        private InputListenerStack listenerStack;
        private TrackedInput[] trackedInput;
        /// <summary>
        /// startupDebugData is the console toggle, showDebugData its copy taken in Update, and
        /// debugDetails the on-screen Details toggle.
        /// </summary>
        private bool showDebugData, startupDebugData, debugDetails;
        private IInputCollector inputCollector;
        private float lastTime;
    }

    /// <summary>
    /// Per-slot state of one pointer; the manager mutates it in place inside its array, and reading
    /// an element into a local makes a copy.
    /// </summary>
    public struct TrackedInput
    {
        public bool Consumed {get ; set;}
        public bool Discarded {get ; set;}
        public float DeltaTime {get ; private set;}
        public UnityEngine.Vector2 DeltaPosition {get ; private set;}
        public int InputID {get ; set;}
        public UnityEngine.TouchPhase Phase {get ; private set;}
        public UnityEngine.Vector2 Position { get; private set;}

        public bool Active { get; private set; }
        public bool EndedThisFrame { get; set; }

        public float DurationDown { get; private set; }
        public float DurationUp { get; private set; }

        public UnityEngine.Vector2 DownPosition { get; private set; }
        public UnityEngine.Vector2 UpPosition { get; private set; }
        public UnityEngine.GameObject TargetObject { get; set; }

        public void Reset()
        {
            Consumed = false;
            Discarded = false;
            DeltaTime = 0.0f;
            DeltaPosition = UnityEngine.Vector2.zero;
            InputID = -1;
            // Resetting to Canceled means an idle slot keeps adding frame time to DurationUp on
            // each Update.
            Phase = UnityEngine.TouchPhase.Canceled;
            Position = UnityEngine.Vector2.zero;
            Active = false;
            EndedThisFrame = false;
            DurationDown = 0;
            DurationUp = 0;
            DownPosition = UnityEngine.Vector2.zero;
            UpPosition = UnityEngine.Vector2.zero;
        }

        /// <summary>
        /// Phase here is whatever the last SetInput or Reset left. A slot that began last frame
        /// adds nothing yet, while one in Moved or Stationary grows DurationDown by dt. Consumed is
        /// cleared each frame, so listeners must set it again every frame.
        /// </summary>
        public void Update(float dt)
        {
            EndedThisFrame = false;
            Discarded = false;

            if (Phase == UnityEngine.TouchPhase.Moved || Phase == UnityEngine.TouchPhase.Stationary) {
                DurationDown += dt;
            } else if (Phase == UnityEngine.TouchPhase.Ended || Phase == UnityEngine.TouchPhase.Canceled) {
                DurationUp += dt;
            }

            Consumed = false;
        }

        /// <summary>
        /// Copies the touch's own deltas before calling the shared overload; the three-argument
        /// overload leaves DeltaPosition and DeltaTime as they were.
        /// </summary>
        public void SetInput(UnityEngine.Touch touch)
        {
            DeltaPosition = touch.deltaPosition;
            DeltaTime = touch.deltaTime;

            SetInput(touch.fingerId, touch.phase, touch.position);
        }

        public void SetInput(int inputID, UnityEngine.TouchPhase touchPhase, UnityEngine.Vector2 inputPosition)
        {
            InputID = inputID;
            Phase = touchPhase;
            Position = inputPosition;

            // Began starts a fresh press: both durations restart from zero and the press point is
            // recorded. Moved and Stationary only update Position.
            if (Phase == UnityEngine.TouchPhase.Began) {
                Active = true;
                DurationDown = 0;
                DurationUp = 0;
                DownPosition = Position;
            } else if (Phase == UnityEngine.TouchPhase.Ended || Phase == UnityEngine.TouchPhase.Canceled) {
                DurationUp = 0;
                EndedThisFrame = true;
                Active = false;
                UpPosition = Position;
            }
        }

        /// <summary>
        /// Determines where the pixel position is as a percentage of the screen. Bottom-left is the origin (0,0)
        /// </summary>
        /// <returns>The screen space percentage.</returns>
        /// <param name="pixelPosition">Pixel position.</param>
        public static UnityEngine.Vector2 ToScreenPercentage(UnityEngine.Vector2 pixelPosition)
        {
            // Example: pixel (480, 270) on a 1920 by 1080 screen gives (0.25, 0.25).
            return new UnityEngine.Vector2(pixelPosition.x / UnityEngine.Screen.width, pixelPosition.y / UnityEngine.Screen.height);
        }
    }
}
