using System;

namespace LanleVan.Framework.GameDebug
{
    /// <summary>
    /// What an ApplicationLogEventHandler receives for a log message.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
    }
}
