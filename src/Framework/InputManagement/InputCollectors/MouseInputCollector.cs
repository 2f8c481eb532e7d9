using UnityEngine;

namespace LanleVan.Framework.InputManagement.InputCollectors
{
    /// <summary>
    /// Tracks the mouse buttons as inputs 0 to 2 at the mouse position: Began on the frame a button goes down,
    /// Moved or Stationary while it is held, Ended on the frame it comes up.
    /// </summary>
    public class MouseInputCollector : IInputCollector
    {
        private const int ButtonCount = 3;

        public void CollectInput(ref TrackedInput[] inputs)
        {
            Vector2 position = UnityEngine.Input.mousePosition;
            for (int button = 0; button < ButtonCount && button < inputs.Length; button++)
            {
                if (UnityEngine.Input.GetMouseButtonDown(button))
                {
                    inputs[button].SetInput(button, TouchPhase.Began, position);
                }
                else if (UnityEngine.Input.GetMouseButton(button))
                {
                    TouchPhase phase = position == inputs[button].Position ? TouchPhase.Stationary : TouchPhase.Moved;
                    inputs[button].SetInput(button, phase, position);
                }
                else if (UnityEngine.Input.GetMouseButtonUp(button))
                {
                    inputs[button].SetInput(button, TouchPhase.Ended, position);
                }
            }
        }
    }
}
