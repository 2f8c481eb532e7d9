/*
 * Maps the Guids from PrefabLocatorPropertyAttribute on a prefab instance's MonoBehaviour fields
 * to setters, then writes stored PrefabLocatorProperty values into those fields by reflection. The
 * map is built once in the constructor for that instance, so a new database is needed per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace LanleVan.Framework.Locator {
    internal class PrefabLocatorPropertyDatabase
    {
        private Dictionary<Guid, PropertySetter> _propertySetters;

        public PrefabLocatorPropertyDatabase(GameObject prefabInstance)
        {
            BuildTypeDatabase(prefabInstance);
        }

        /// <summary>
        /// Returns false, writing nothing, when no field on the instance carries the property's
        /// Guid.
        /// </summary>
        public bool SetProperty(PrefabLocatorProperty property)
        {
            PropertySetter setter;
            if (_propertySetters.TryGetValue(property.PropertyGuid, out setter))
            {
                setter.SetValue(property);
                return true;
            }
            return false;
        }

        private void BuildTypeDatabase(GameObject prefabInstance)
        {
            _propertySetters = new Dictionary<Guid, PropertySetter>();

            var components = prefabInstance.GetComponents<MonoBehaviour>();
            if (components == null)
            {
                return;
            }
            for (var i = 0; i < components.Length; i++)
            {
                var type = components[i].GetType();
                if (typeof(PrefabLocatorProperty).IsAssignableFrom(type))
                {
                    // These components hold the stored values themselves, so they are never
                    // targets.
                    continue; // Skip core PrefabLocatorProperty components
                }

                var fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (fields == null)
                {
                    continue;
                }

                for (var j = 0; j < fields.Length; j++)
                {
                    var attribute = (PrefabLocatorPropertyAttribute)Attribute.GetCustomAttribute(fields[j], typeof(PrefabLocatorPropertyAttribute));
                    // When two fields share a Guid, the first component and field scanned wins;
                    // later ones are ignored.
                    if (attribute != null && !_propertySetters.ContainsKey(attribute.Guid))
                    {
                        _propertySetters.Add(attribute.Guid, new PropertySetter(components[i], fields[j]));
                    }
                }
            }
        }

        private class PropertySetter
        {
            private MonoBehaviour _component;
            private FieldInfo _field;
            public PropertySetter(MonoBehaviour component, FieldInfo field)
            {
                _component = component;
                _field = field;
            }

            public void SetValue(PrefabLocatorProperty property)
            {
                // Throws if the stored value's type does not fit the field.
                _field.SetValue(_component, property.FieldValue);
            }
        }
    }
}
