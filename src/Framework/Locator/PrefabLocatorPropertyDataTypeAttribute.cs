/*
 * Marks a class with a single Type, fixed at construction and exposed through a read-only
 * property.
 */
using System;

namespace LanleVan.Framework.Locator
{
    /// <summary>
    /// At most one per class, and derived classes inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PrefabLocatorPropertyDataTypeAttribute : Attribute
    {
        public PrefabLocatorPropertyDataTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
