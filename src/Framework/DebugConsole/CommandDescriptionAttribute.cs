using System;

namespace LanleVan.Framework.DebugConsole
{
    /// <summary>
    /// Describes what a debug console command does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandDescriptionAttribute : Attribute
    {
        public CommandDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
