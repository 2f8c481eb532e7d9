/*
 * Contract that turns a message, class name, severity and trace into one string.
 */
namespace LanleVan.Framework.Log
{
    public interface ILogFormatter
    {
        string Parse(string msg, string className, MessageTypes severity, string trace);
    }
}
