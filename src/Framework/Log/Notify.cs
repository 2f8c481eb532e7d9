using System;
using System.Collections.Generic;

namespace LanleVan.Framework.Log
{
    /// <summary>
    /// A class's logger. Each message passes the filters of its severity's NotifyProcess, which may drop it or
    /// change it, is formatted by that process's formatter and handed to its handlers. By default every severity
    /// goes to the engine's log at the matching level.
    /// </summary>
    public class Notify
    {
        private static readonly Dictionary<Type, Notify> _instances = new Dictionary<Type, Notify>();
        private static readonly Dictionary<MessageTypes, NotifyProcess> _processes = new Dictionary<MessageTypes, NotifyProcess>();

        private readonly string _className;

        static Notify()
        {
            foreach (MessageTypes severity in Enum.GetValues(typeof(MessageTypes)))
            {
                ResetProcess(severity);
            }
        }

        private Notify(Type type)
        {
            _className = type.Name;
        }

        public static Notify GetInstance(Type type)
        {
            Notify notify;
            if (!_instances.TryGetValue(type, out notify))
            {
                notify = new Notify(type);
                _instances[type] = notify;
            }
            return notify;
        }

        public static void SetProcess(MessageTypes severity, NotifyProcess process)
        {
            _processes[severity] = process;
        }

        public static void ResetProcess(MessageTypes severity)
        {
            _processes[severity] = new NotifyProcess(new ILogHandler[] { new UnityLogHandler(severity) }, new DefaultLogFormatter(), new ILogFilter[0]);
        }

        public void Debug(string msg)
        {
            Write(MessageTypes.Debug, null, msg);
        }

        public void Debug(UnityEngine.Object context, string format, params object[] args)
        {
            Write(MessageTypes.Debug, context, Format(format, args));
        }

        public void Warning(UnityEngine.Object context, string format, params object[] args)
        {
            Write(MessageTypes.Warning, context, Format(format, args));
        }

        public void Error(UnityEngine.Object context, string format, params object[] args)
        {
            Write(MessageTypes.Error, context, Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            return args != null && args.Length > 0 ? string.Format(format, args) : format;
        }

        private void Write(MessageTypes severity, UnityEngine.Object context, string msg)
        {
            NotifyProcess process = _processes[severity];
            string className = _className;
            bool generateTrace = false;
            if (process._logFilters != null)
            {
                foreach (ILogFilter filter in process._logFilters)
                {
                    if (!filter.FilterMessage(ref msg, ref className, ref severity, ref generateTrace))
                    {
                        return;
                    }
                }
            }
            string trace = generateTrace ? Environment.StackTrace : null;
            string text = process._logFormatter != null ? process._logFormatter.Parse(msg, className, severity, trace) : msg;
            if (process._logHandlers != null)
            {
                foreach (ILogHandler handler in process._logHandlers)
                {
                    handler.Log(context, text);
                }
            }
        }
    }
}
