/*
 * Byte-backed states for a connected Android target, with Unknown as zero.
 */
namespace LanleVan.Android.Tools
{
    public enum DeviceState : byte
    {
        Unknown = 0,
        Device,
        Emulator,
        Offline,
        Bootloader,
        Recovery,
    }
}
