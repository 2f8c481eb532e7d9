/*
 * Reads and writes the system clipboard by reflecting on GUIUtility's non-public static
 * systemCopyBuffer property. Both setters do exactly the same thing.
 */
using System.Reflection;
using UnityEngine;

namespace LanleVan.Framework.Utility {
    public class ClipboardUtility {
        public static void SetClipboardData(string newCopyData) {
            System.Type type = typeof(GUIUtility);
            PropertyInfo property;
            // GetProperty returns null when no non-public static property has that name, and the
            // following SetValue call then throws NullReferenceException.
            property = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            property.SetValue(null, newCopyData, null);
        }

        public static void SetClipboardURL(string newCopyData) {
            System.Type type = typeof(GUIUtility);
            PropertyInfo property;
            property = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            property.SetValue(null, newCopyData, null);
        }

        public static string GetClipboardData( ) {
            System.Type type = typeof(GUIUtility);
            PropertyInfo property;
            property = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            // The "as string" cast yields null, rather than throwing, if the value is not a
            // string.
            return property.GetValue(null, null) as string;
        }
    }

}
