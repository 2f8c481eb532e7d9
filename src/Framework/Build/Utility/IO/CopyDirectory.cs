/*
 * Callback signature that receives a source string and a destination string.
 */
namespace LanleVan.Framework.Build.Utility.IO
{
    public delegate void CopyFileHandler(string src, string dest);
}
