/*
 * Serializable integer range whose Contains test includes both ends; a Minimum above Maximum
 * contains nothing.
 */
using UnityEngine;
using System;

namespace LanleVan.Framework.Utility
{
    [Serializable]
    public class IntRange
    {
        public int Minimum;
        public int Maximum;
        public bool Contains(int input)
        {
            return (Minimum <= input) && (input <= Maximum);
        }
    }
}
