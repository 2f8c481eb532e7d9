/*
 * Key-value store kept as two parallel lists inside a ScriptableObject, so Unity can serialize it
 * as an asset, which it does not do for Dictionary. Entry i of keys pairs with entry i of values,
 * and each member here changes both lists together. Lookups are linear searches with IndexOf.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.OrionTrail.Localization
{
    public class SerializedDictionary<T, U> : ScriptableObject
    {
        [SerializeField]
        private List<T> keys = new List<T>();

        [SerializeField]
        private List<U> values = new List<U>();

        public U this[T key]
        {
            // A missing key reads as default(U); setting a missing key appends a new pair.
            get
            {
                int index = keys.IndexOf(key);
                if (index >= 0)
                {
                    return values[index];
                }
                return default(U);
            }
            set
            {
                int index = keys.IndexOf(key);
                if (index >= 0)
                {
                    values[index] = value;
                }
                else
                {
                    keys.Add(key);
                    values.Add(value);
                }
            }
        }

        public int Count
        {
            get { return keys.Count; }
        }

        public bool GetPair(int index, out T key, out U value)
        {
            // An index at or past Count returns false with default outputs.
            if (index >= keys.Count)
            {
                key = default(T);
                value = default(U);
                return false;
            }
            key = keys[index];
            value = values[index];
            return true;
        }

        public void SetPair(int i, T key, U value)
        {
            // Out-of-range indices are ignored. The key written here may already exist at another
            // index.
            if (i < keys.Count)
            {
                keys[i] = key;
                values[i] = value;
            }
        }

        public void Add(T key, U value, bool force = false)
        {
            int index = keys.IndexOf(key);
            if (index >= 0)
            {
                // An existing key keeps its value unless force is true.
                if (force)
                {
                    values[index] = value;
                }
            }
            else
            {
                keys.Add(key);
                values.Add(value);
            }
        }

        public void Remove(T key, U value)
        {
            // Matches by key only; the value argument is not compared.
            int index = keys.IndexOf(key);
            if (index >= 0)
            {
                keys.RemoveAt(index);
                values.RemoveAt(index);
            }
        }

        public Dictionary<T, U> CreateDictionary()
        {
            Dictionary<T, U> dictionary = new Dictionary<T, U>();
            for(int i = 0; i < keys.Count; ++i)
            {
                // Dictionary.Add throws ArgumentException if the same key appears twice, which
                // SetPair can cause.
                dictionary.Add(keys[i], values[i]);
            }
            return dictionary;
        }
    }
}
