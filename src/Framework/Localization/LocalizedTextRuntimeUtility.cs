/*
 * Reports which instance fields of an object that hold a LocalizedText, or a type derived from it,
 * are currently null, by scanning the object's runtime type with reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LanleVan.Framework.Localization {
    public static class LocalizedTextRuntimeUtility {

        /// <summary>
        /// Throws ArgumentNullException on a null object. Example: an object with two LocalizedText
        /// fields, one of them null, yields that one field's name and true; none null yields an
        /// empty array and false.
        /// </summary>
        public static bool HasNullLocalizationFields(object anyObject, out string[] fieldNames)
        {
            if (anyObject == null)
            {
                throw new System.ArgumentNullException("anyObject", "The specified object must be an non null reference.");
            }

            var type = anyObject.GetType();

            var localizedTextType = typeof (LocalizedText);

            var results = new List<string>();
            // Public and non-public instance fields of the runtime type are read, which includes
            // inherited public fields but not private fields declared in base classes.
            var fieldInfos = type.GetFields(
                  BindingFlags.GetField |
                  BindingFlags.NonPublic |
                  BindingFlags.Public |
                  BindingFlags.Instance);
            foreach (var fieldInfo in fieldInfos)
            {
                if (localizedTextType.IsAssignableFrom(fieldInfo.FieldType) && fieldInfo.GetValue(anyObject) == null)
                {
                    results.Add(fieldInfo.Name);
                }
            }
            fieldNames = results.ToArray();
            return fieldNames.Length > 0;
        }
    }
}
