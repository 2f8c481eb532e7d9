/*
 * Build configuration and target platform values. Platform numbers are explicit and not
 * sequential, and both enums use -1 for Unknown.
 */
namespace LanleVan.Framework.Build
{
    public enum BuildType
    {
        Unknown = -1,
        Debug = 0,
        Release = 1
    }

    public enum BuildPlatform
    {
        Unknown = -1,
        Android = 13,
        FlashPlayer = 18,
        iPhone = 9,
        NaCl = 16,
        PS3 = 10,
        StandaloneGLESEmu = 14,
        StandaloneLinux = 17,
        StandaloneOSXIntel = 4,
        StandaloneWindows = 5,
        StandaloneWindows64 = 19,
        WebPlayer = 6,
        WebPlayerStreamed = 7,
        Wii = 8,
        XBOX360 = 11
    }
}
