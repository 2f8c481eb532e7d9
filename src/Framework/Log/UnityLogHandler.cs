namespace LanleVan.Framework.Log
{
    /// <summary>
    /// Writes messages to the engine's log at the level of the severity it was made for.
    /// </summary>
    public class UnityLogHandler : ILogHandler
    {
        private readonly MessageTypes _severity;

        public UnityLogHandler(MessageTypes severity)
        {
            _severity = severity;
        }

        public void Log(UnityEngine.Object source, string msg)
        {
            switch (_severity)
            {
                case MessageTypes.Error:
                    UnityEngine.Debug.LogError(msg, source);
                    break;
                case MessageTypes.Warning:
                    UnityEngine.Debug.LogWarning(msg, source);
                    break;
                default:
                    UnityEngine.Debug.Log(msg, source);
                    break;
            }
        }
    }
}
