using LanleVan.Framework.Configuration;

namespace LanleVan.OrionTrail.Game
{
    public class MissionSettings : ConfigSettings
    {
        public float SecondsPerTravelingTicks;
        /// <summary>
        /// Base Amount to change the fuel every tick. 
        /// (Tick is calculated by dividing total mission time by OT_AVERAGE_TICKS). 
        /// Typical range == 100 - 
        /// 400
        /// </summary>
        public int FuelComsuptionRatePerTick;

        /// <summary>
        /// Base Amount to change the food every tick (also depdendant on amount of FoodPerCrewComsuptionRatePerTick)
        /// </summary>
        public int BaseFoodComsuptionRatePerTick;
        /// <summary>
        /// Multipled by amount of crew members to increase amount of food consumed per tick
        /// </summary>
        public float FoodPerCrewComsuptionRatePerTick;

        public int CrewPerOfficerConsumption = 5;

        /// <summary>
        /// Base Amount to change the crew every tick (also depdendant on amount of CrewPerCrewComsuptionRatePerTick)
        /// </summary>
        public int BaseCrewComsuptionRatePerTick;
        /// <summary>
        /// Multipled by amount of crew members to increase amount of crew consumed per tick
        /// </summary>
        public int CrewPerCrewComsuptionRatePerTick;

        public RangeStruct TotalTravelTimeMaxRange;

        public RangeStruct EncounterRange;
    }
}
