/*
 * Contract for filtering log messages; all four parameters are ref, so a filter can rewrite any of
 * them.
 */
namespace LanleVan.Framework.Log
{
    public interface ILogFilter
    {
        bool FilterMessage(ref string msg, ref string className, ref MessageTypes severity, ref bool generateTrace);
    }
}
