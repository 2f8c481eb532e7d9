/*
 * Callback signature for log events that receives a LogEventArgs instance.
 */
namespace LanleVan.Framework.GameDebug
{
    public delegate void ApplicationLogEventHandler(LogEventArgs args);
}
