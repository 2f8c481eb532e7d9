using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LanleVan.Framework.Utility
{
    public static class StringUtil
    {
        /// <summary>
        /// A duration for a log: "850 ms", "2.35 s" or "3 min 4.5 s".
        /// </summary>
        public static string PrettyPrint(TimeSpan span)
        {
            if (span.TotalSeconds < 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0} ms", span.TotalMilliseconds);
            }
            if (span.TotalMinutes < 1)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0.##} s", span.TotalSeconds);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0} min {1:0.#} s", (int)span.TotalMinutes, span.TotalSeconds % 60);
        }

        /// <summary>
        /// Whether input matches pattern, where '*' stands for any run of characters and '?' for one character.
        /// </summary>
        public static bool MatchWildcardString(this string pattern, string input)
        {
            string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(input, regex, RegexOptions.Singleline);
        }
    }
}
