namespace LanleVan.Framework.Log
{
    /// <summary>
    /// "[Class] message", followed by the stack trace when a filter asked for one.
    /// </summary>
    public class DefaultLogFormatter : ILogFormatter
    {
        public string Parse(string msg, string className, MessageTypes severity, string trace)
        {
            string text = "[" + className + "] " + msg;
            return string.IsNullOrEmpty(trace) ? text : text + "\n" + trace;
        }
    }
}
