namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    /// <summary>
    /// Identifies the run, by ARI and storm duration, and the time and level of the governing peak.
    /// </summary>
    public class MostCriticalRoutingEntry
    {
        /// <summary>
        /// The assigned ARI
        /// </summary>
        public float ARI { get; set; }
        /// <summary>
        /// The storm duration
        /// </summary>
        public double StormDuration { get; set; }
        public double Time { get; set; }
        /// <summary>
        /// The water level
        /// </summary>
        public double WaterLevel { get; set; }        
    }
}
