/*
 * Overwrites a key's value in a Dictionary when the key is present and adds the pair otherwise, so
 * callers never hit the duplicate-key exception from Add.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.Framework.Utility
{
    public static class DictionaryUtility
    {
        public static void SetAddKey<T, J>(Dictionary<T, J> dict, T key, J value)
        {
            if (dict.ContainsKey(key))
            {
                dict[key] = value;
            }
            else
            {
                dict.Add(key, value);
            }
        }
    }
}
