/*
 * Serializable route data: a distance in ticks and a range of possible encounters.
 */
using System;
using LanleVan.OrionTrail.Game;

namespace LanleVan.OrionTrail.Inventory
{
    [Serializable]
    public struct TravelRouteInfo
    {
        public int tickDistance;
        public RangeStruct possibleEncounters;
    }
}
