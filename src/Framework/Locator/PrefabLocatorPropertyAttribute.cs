/*
 * Tags a prefab field with the fixed Guid that stored property values use to find it.
 */
using System;

namespace LanleVan.Framework.Locator {
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
        public class PrefabLocatorPropertyAttribute : Attribute
        {
            public PrefabLocatorPropertyAttribute(string guid)
            {
                // A malformed string throws FormatException.
                Guid = new Guid(guid);
            }

            public Guid Guid { get; private set; }
        }
    }
