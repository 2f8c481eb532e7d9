using UnityEngine;

namespace LanleVan.Framework.InputManagement.InputCollectors
{
    /// <summary>
    /// Tracks each touch in the slot that follows its finger, or in a free slot when the touch begins.
    /// </summary>
    public class MultiTouchInputCollector : IInputCollector
    {
        public void CollectInput(ref TrackedInput[] inputs)
        {
            for (int t = 0; t < UnityEngine.Input.touchCount; t++)
            {
                Touch touch = UnityEngine.Input.GetTouch(t);
                int slot = FindSlot(inputs, touch);
                if (slot >= 0)
                {
                    inputs[slot].SetInput(touch);
                }
            }
        }

        private static int FindSlot(TrackedInput[] inputs, Touch touch)
        {
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i].InputID == touch.fingerId && (inputs[i].Active || touch.phase != TouchPhase.Began))
                {
                    return i;
                }
            }
            for (int i = 0; i < inputs.Length; i++)
            {
                if (!inputs[i].Active)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
