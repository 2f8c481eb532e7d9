using System.Collections.Generic;

namespace LanleVan.Framework.InputManagement
{
    /// <summary>
    /// The listeners that receive input, in the order they receive it.
    /// </summary>
    public class InputListenerStack
    {
        public InputListenerStack()
        {
            Listeners = new List<InputListener>();
        }

        public List<InputListener> Listeners { get; private set; }
    }
}
