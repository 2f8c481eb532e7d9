/*
 * Follows one press that begins inside ActivationArea and reports its position and movement while
 * it is held. The updater delegate moves through three states: OffProcess looks for a press,
 * PendingProcess waits until the press has been down for activationDelay, and ActiveProcess
 * refreshes updateData each frame. Activation sends GetUpdateData with activateMessage, so
 * receivers call it to read the current values. Release, a consumed input or Abandon sends
 * deactivateMessage. Each state change runs the new state on the same inputs right away, so no
 * frame is lost in the hand-over.
 */
using System;
using UnityEngine;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.OnGUI;
using LanleVan.Framework.Messenger;

namespace LanleVan.Framework.InputManagement.InputListeners
{
    public class SingleInputListener : InputListener
    {
        public const string DEFAULT_ACTIVATE_MESSAGE = "SingleInput_Activate";
        public const string DEFAULT_DEACTIVATE_MESSAGE = "SingleInput_Deactivate";

        public delegate UpdateData UpdateDelegate();
        public struct UpdateData
        {
            public Vector2 Position { get; set; }
            public Vector2 DownPosition { get; set; }
            public float DurationDown { get; set; }
            public Vector2 Translation { get; set; }
            public Vector2 DeltaTranslation { get; set; }

            /// <summary>
            /// Converts pixels to fractions of the current screen: on a 1920 by 1080 screen, (960,
            /// 540) becomes (0.5, 0.5).
            /// </summary>
            public Vector2 ToScreenPercentage(Vector2 pixelPosition)
            {
                return new Vector2(pixelPosition.x / Screen.width, pixelPosition.y / Screen.height);
            }
        }

        private string activateMessage;
        private string deactivateMessage;

        /// <summary>
        /// The state the listener is in: OffProcess, PendingProcess or ActiveProcess.
        /// </summary>
        private Func<TrackedInput[], bool> updater;

        private float activationDelay;

        /// <summary>
        /// The full-screen area is read from the screen size at construction, so a later resolution
        /// change does not resize it.
        /// </summary>
        public SingleInputListener()
            : this(DEFAULT_ACTIVATE_MESSAGE, DEFAULT_DEACTIVATE_MESSAGE, new Rect(0, 0, Screen.width, Screen.height), 0)
        { }

        public SingleInputListener(Rect listenArea)
            : this(DEFAULT_ACTIVATE_MESSAGE, DEFAULT_DEACTIVATE_MESSAGE, listenArea, 0)
        { }

        public SingleInputListener(string activateMessage, string deactivateMessage)
            : this(activateMessage, deactivateMessage, new Rect(0, 0, Screen.width, Screen.height), 0)
        { }

        public Rect ActivationArea { get; set; }

        public SingleInputListener(string activateMessage, string deactivateMessage, Rect listenArea, float delay)
        {
            this.activateMessage = activateMessage;
            this.deactivateMessage = deactivateMessage;
            this.ActivationArea = listenArea;
            updater = OffProcess;
            activationDelay = delay;
        }

        //State Info
        private int trackedID = -1;
        /// <summary>
        /// trackedID is the array index of the followed press, and -1 when there is none.
        /// updateData keeps its last values after release.
        /// </summary>
        private UpdateData updateData = new UpdateData();

        private UpdateData GetUpdateData()
        {
            return updateData;
        }

        /// <summary>
        /// Picks the first active, unconsumed input whose down position lies in the area, so a
        /// press that starts outside and slides in is never picked up.
        /// </summary>
        private bool OffProcess(TrackedInput[] inputs)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                bool validInput = inputs[i].Active && !inputs[i].Consumed;
                if (validInput)
                {
                    if (ActivationArea.Contains(inputs[i].DownPosition))
                    {
                        trackedID = i;
                        updater = PendingProcess;
                        // With a zero delay, this call activates the press in the same frame it is
                        // found.
                        updater(inputs);
                        return true;
                    }
                }
            }
            return true;
        }

        private bool PendingProcess(TrackedInput[] inputs)
        {
            // A released or consumed slot ends tracking, and the inputs are searched again at
            // once.
            if(!inputs[trackedID].Active || inputs[trackedID].Consumed)
            {
                trackedID = -1;
                updater = OffProcess;
                updater(inputs);
                return true;
            }
            else if(inputs[trackedID].DurationDown >= activationDelay)
            {
                // Translation starts at zero, so a receiver that reads during the activate message
                // sees no movement; the ActiveProcess call below then fills in this frame's
                // values.
                updater = ActiveProcess;
                updateData.Position = inputs[trackedID].Position;
                updateData.DownPosition = inputs[trackedID].DownPosition;
                updateData.Translation = Vector2.zero;
                updateData.DeltaTranslation = Vector2.zero;
                Messenger.Messenger.Send<UpdateDelegate>(activateMessage, GetUpdateData);
                updater(inputs);
                return true;
            }
            return true;
        }

        private bool ActiveProcess(TrackedInput[] inputs)
        {
            if (!inputs[trackedID].Active || inputs[trackedID].Consumed)
            {
                trackedID = -1;
                Messenger.Messenger.Send(deactivateMessage);
                updater = OffProcess;
                updater(inputs);
            }
            else
            {
                inputs[trackedID].Consumed = true;
                updateData.Position = inputs[trackedID].Position;
                updateData.DownPosition = inputs[trackedID].DownPosition;
                Vector2 oldTranslation = updateData.Translation;
                // Translation is measured from the down position, and DeltaTranslation is its
                // change since the last frame: down at (100, 100), last frame at (110, 100) and
                // now at (130, 105) give Translation (30, 5) and DeltaTranslation (20, 5).
                updateData.Translation = updateData.Position - updateData.DownPosition;
                updateData.DeltaTranslation = updateData.Translation - oldTranslation;
            }
            return true;
        }

        public override void Abandon()
        {
            // Only an active press has had an activate message for the deactivate to pair with.
            if (updater == ActiveProcess)
            {
                trackedID = -1;
                Messenger.Messenger.Send(deactivateMessage);
                updater = OffProcess;
            }
        }

        public override bool ProcessInput(TrackedInput[] inputs)
        {
            return updater(inputs);
        }

        public override void DrawDebugGUI(TrackedInput[] inputs, bool details)
        {
            if (details)
            {
                GUI.Label(new Rect(0, 0, 80, 30), "SingleInput");
                GUI.Label(new Rect(80, 0, 80, 30), updater.Method.Name.Replace("Process", string.Empty));
                GUI.Label(new Rect(160, 0, 200, 30), updateData.Position.ToString());
            }
            // Ends the enclosing GUI group so the line is drawn in screen coordinates, then opens
            // an empty group so a later EndGroup still has one to close.
            GUI.EndGroup();
            if (updater == ActiveProcess)
            {
                // Input y counts up from the bottom and GUI y counts down from the top, hence
                // Screen.height minus y.
                OnGUIUtils.DrawLine(new Vector2(updateData.DownPosition.x, Screen.height - updateData.DownPosition.y), new Vector2(updateData.Position.x, Screen.height - updateData.Position.y), Color.green);
            }
            GUI.BeginGroup(new Rect(0, 0, 0, 0));
        }
    }
}
