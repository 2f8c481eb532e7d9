namespace LanleVan.Framework.InputManagement
{
    /// <summary>
    /// Turns the tracked inputs into messages. InputManager gives each listener of its stack a frame tick, then
    /// the inputs, in the stack's order.
    /// </summary>
    public abstract class InputListener
    {
        public virtual void Update(float deltaTime)
        {
        }

        public abstract bool ProcessInput(TrackedInput[] inputs);

        /// <summary>
        /// Drops whatever input the listener follows, as when input is disabled or the stack changes.
        /// </summary>
        public virtual void Abandon()
        {
        }

        public virtual void DrawDebugGUI(TrackedInput[] inputs, bool details)
        {
        }
    }
}
