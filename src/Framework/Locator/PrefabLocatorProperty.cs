/*
 * Stores one serialized value for a prefab field, bound by a Guid plus the component's type and
 * field name, and exposes the value untyped for subclasses to keep.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace LanleVan.Framework.Locator {
    [ExecuteInEditMode]
    public abstract class PrefabLocatorProperty : MonoBehaviour
    {
        #region Private Fields

        [SerializeField]
        private string _propertyGuid;

        [SerializeField]
        private string _componentType;

        [SerializeField]
        private string _fieldName;

        #endregion

        #region Public Properties

        public abstract object FieldValue { get; set; }

        /// <summary>
        /// Copies the field's current value from the component, so the stored value starts equal to
        /// the prefab's own.
        /// </summary>
        public void Initialize(Guid guid, MonoBehaviour component, FieldInfo field)
        {
            _propertyGuid = guid.ToString();
            UpdateBindingInformation(component, field);

            FieldValue = field.GetValue(component);
        }

        public void UpdateBindingInformation(MonoBehaviour component, FieldInfo field)
        {
            _componentType = component.GetType().AssemblyQualifiedName;
            _fieldName = field.Name;
        }

        /// <summary>
        /// Parsed on each read; an unset or malformed string throws.
        /// </summary>
        public Guid PropertyGuid { get { return new Guid(_propertyGuid); } }
        
        public string ComponentAssemblyQualifiedName { get { return _componentType; } }

        public string FieldName { get { return _fieldName; } }

        #endregion
    }
}
