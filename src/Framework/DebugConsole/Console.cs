using System;
using System.Collections.Generic;

namespace LanleVan.Framework.DebugConsole
{
    /// <summary>
    /// The debug console's commands, each run by its name.
    /// </summary>
    public static class Console
    {
        private static readonly Dictionary<string, Action> _commands = new Dictionary<string, Action>();

        public static void RegisterCommand(string name, Action handler)
        {
            _commands[name] = handler;
        }

        public static bool Run(string name)
        {
            Action handler;
            if (!_commands.TryGetValue(name, out handler))
            {
                UnityEngine.Debug.LogWarning("No debug console command " + name);
                return false;
            }
            handler();
            return true;
        }
    }
}
