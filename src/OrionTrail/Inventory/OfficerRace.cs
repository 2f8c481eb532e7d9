/*
 * Bit-flag officer races, so values combine, e.g. Human | Alien is 3.
 */
using System;

namespace LanleVan.OrionTrail.Inventory
{
    [Flags]
    public enum OfficerRace
    {
        Human = 1,
        Alien = 2,
        Unique = 4
    }
}
