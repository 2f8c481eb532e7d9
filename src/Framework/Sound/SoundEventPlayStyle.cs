/*
 * Ways a sound event can play: one-shot or main on a local source, or through the sound manager.
 */
using LanleVan;
using LanleVan.Framework;
using LanleVan.Extensions;


namespace LanleVan.Framework.Sound
{
    public enum SoundEventPlayStyle
    {
        PlayOnLocalSourceOneShot,
        PlayOnSoundManager,
        PlayOnLocalSourceMain
    }
}
