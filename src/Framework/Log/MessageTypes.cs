/*
 * Byte-backed log severities numbered Debug 0, Info 1, Warning 2 and Error 3.
 */
namespace LanleVan.Framework.Log
{
    public enum MessageTypes : byte
    {
        Debug = 0,
        Info,
        Warning,
        Error
    }
}
