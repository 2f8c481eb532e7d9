/*
 * Decodes URL query strings into a dictionary of keys and values. Parse splits the input on '&',
 * drops empty pairs, splits each pair at its first '=', and passes both sides through
 * StripEncoding. StripEncoding turns '+' into a space and each '%XX' hex pair into a single
 * character.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanleVan.Framework.WebClient
{
    public class HtmlQueryString
    {
        public static Dictionary<string, string> Parse(string queryString)
        {
            // RemoveEmptyEntries skips stray separators, so "a=1&&b" yields just two pairs.
            string[] pairs = queryString.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i++)
            {
                // The limit of 2 keeps any later '=' inside the value: "k=a=b" gives key k and
                // value "a=b". A pair with no '=' maps to an empty string, and a repeated key
                // keeps its last value.
                string[] keyValue = pairs[i].Split(new char[] { '=' }, 2);
                dictionary[StripEncoding(keyValue[0])] = keyValue.Length > 1 ? StripEncoding(keyValue[1]) : string.Empty;
            }
            return dictionary;
        }

        public static string StripEncoding(string queryStringValue)
        {
            // The output can never be longer than the input, because each three-character escape
            // yields one character.
            char[] buffer = new char[queryStringValue.Length];

            int buffLength = 0;
            for (int i = 0; i < queryStringValue.Length; )
            {
                if (queryStringValue[i] == '+')
                {
                    buffer[buffLength] = ' ';
                }
                else if (queryStringValue[i] == '%')
                {
                    // Throws when fewer than two characters follow the '%', e.g. "%4" at the end
                    // of the string.
                    if (i + 2 >= queryStringValue.Length)
                    {
                        throw new InvalidOperationException(string.Format("Malformed query string at position {0}", i));
                    }
                    string value = queryStringValue.Substring(i + 1, 2);
                    // Each hex pair becomes one char code, e.g. "%41" gives 'A'. Non-hex digits
                    // make int.Parse throw, and a multi-byte sequence becomes several separate
                    // chars.
                    buffer[buffLength] = (char)(int.Parse(value, NumberStyles.HexNumber));
                    // Skips the two hex digits; the shared ++i below then steps past the last of
                    // them.
                    i = i + 2;
                }
                else
                {
                    buffer[buffLength] = queryStringValue[i];
                }

                ++i;
                ++buffLength;
            }
            return new string(buffer, 0, buffLength);
        }
    }
}
