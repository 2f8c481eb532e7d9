/*
 * Groups log handlers, one formatter and log filters into a single value.
 */
namespace LanleVan.Framework.Log {
    public struct NotifyProcess
    {
        public ILogHandler[] _logHandlers;
        public ILogFormatter _logFormatter;
        public ILogFilter[] _logFilters;

        /// <summary>
        /// Keeps the given array references as passed, without copying.
        /// </summary>
        public NotifyProcess(ILogHandler[] logHandlers, ILogFormatter logFormatter, ILogFilter[] logFilters)
        {
            _logHandlers = logHandlers;
            _logFormatter = logFormatter;
            _logFilters = logFilters;
        }
    }
}
