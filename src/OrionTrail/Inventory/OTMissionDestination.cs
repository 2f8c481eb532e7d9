using System;
using System.Collections.Generic;
using LanleVan.OrionTrail.Inventory.Data;
using UnityEngine;

namespace LanleVan.OrionTrail.Inventory
{
    /// <summary>
    /// A place on the star map. Its child destinations are where one can travel next, each by the route at the
    /// same index of travelRouteInfo.
    /// </summary>
    public class OTMissionDestination : InventoryItem
    {
        public Vector2 destPosition;
        public TravelRouteInfo[] travelRouteInfo = new TravelRouteInfo[0];

        [Tooltip("The encounter met here; when empty the star map draws one.")]
        public OTEncounter encounter;

        [NonSerialized]
        public OTEncounter assignedEncounter;

        [Tooltip("Which kinds of encounter may be drawn for this destination.")]
        public bool useAwayMission;
        public bool useSkillCheck;
        public bool useTradePost;

        [Tooltip("The chances of each dice difficulty for this destination's encounter.")]
        public float normalPercent = 1f;
        public float hardPercent;
        public float extremePercent;

        public bool revealedOnStart;
        public bool isGoal;

        [NonSerialized]
        public bool isRevealed;

        public List<OTMissionDestination> GetChildDestinations()
        {
            List<OTMissionDestination> destinations = new List<OTMissionDestination>();
            foreach (Vignette.Graph.VignetteNode child in Children)
            {
                OTMissionDestination destination = child as OTMissionDestination;
                if (destination != null)
                {
                    destinations.Add(destination);
                }
            }
            return destinations;
        }
    }
}
