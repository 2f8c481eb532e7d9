/*
 * Transition kinds with None as zero: scale, rotation, fade in and fade out.
 */
namespace LanleVan.OrionTrail.Game
{
    public enum TransitionType
    {
        None = 0,
        Scale,
        Rotation,
        FadeIn,
        FadeOut
    }
}
