using System.Reflection;
using System.Text.RegularExpressions;

namespace LanleVan.Framework.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces each "{Name}" in format with the value of the property or field Name of replacements;
        /// a name that replacements lacks stays as it is.
        /// </summary>
        public static string FormatByName(this string format, object replacements)
        {
            if (format == null || replacements == null)
            {
                return format;
            }
            return Regex.Replace(format, @"\{(\w+)\}", match =>
            {
                string name = match.Groups[1].Value;
                PropertyInfo property = replacements.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    return System.Convert.ToString(property.GetValue(replacements, null));
                }
                FieldInfo field = replacements.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                return field != null ? System.Convert.ToString(field.GetValue(replacements)) : match.Value;
            });
        }
    }
}
