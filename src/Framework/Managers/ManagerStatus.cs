/*
 * Byte-backed manager states: NotReady at zero, then Ready and Failure.
 */
namespace LanleVan.Framework.Managers
{
    public enum ManagerStatus : byte
    {
        NotReady = 0,
        Ready,
        Failure
    }
}
