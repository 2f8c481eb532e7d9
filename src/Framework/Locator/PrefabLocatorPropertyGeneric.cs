/*
 * Keeps a typed serialized value behind the untyped FieldValue of the base class.
 */
using UnityEngine;

namespace LanleVan.Framework.Locator {
    public class PrefabLocatorPropertyGeneric<T> : PrefabLocatorProperty
    {
        #region Private Fields

        [SerializeField]
        private T _fieldValue;

        #endregion

        #region Public Properties

        public override object FieldValue
        {
            get { return _fieldValue; }
            // A value of another type throws InvalidCastException; null throws when T is a value
            // type.
            set { _fieldValue = (T)value; }
        }

        #endregion
    }
}
