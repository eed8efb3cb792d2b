namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    /// <summary>
    /// A group of information used for storage routing
    /// </summary>
    public class ILParam
    {
        /// <summary>
        /// IL increment
        /// </summary>
        public double DeltaIL { get; set; }
        /// <summary>
        /// Pumped level i.e. the IL at pond status
        /// </summary>
        public double PumpedWaterLevel { get; set; }
        /// <summary>
        /// Min. IL at which routing starts, this value is usually the max. 
        /// water level through which the storage cannot hold any water
        /// </summary>
        public double MinIL { get; set; }
        /// <summary>
        /// WL after pumping should be less than this value at all time
        /// </summary>
        public double CheckingLevel { get; set; }

        /// <summary>
        /// Values are stored as given and not checked here.
        /// </summary>
        public ILParam(double pumpedWaterLevel, double minIL, double deltaIL, double checkingLevel)
        {
            PumpedWaterLevel = pumpedWaterLevel;
            MinIL = minIL;
            DeltaIL = deltaIL;
            CheckingLevel = checkingLevel;
        }
    }

    /// <summary>
    /// Routing param
    /// </summary>
    public class RoutingParam
    {
        /// <summary>
        /// Storage related parameters
        /// </summary>
        public ILParam IL { get; }
        /// <summary>
        /// Time interval
        /// </summary>
        public double DeltaT { get; }   
        /// <summary>
        /// Max. time post rainfall
        /// </summary>
        public double MaxT { get; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="il">IL delta, pumped level, min. IL and checking level</param>
        /// <param name="deltaT">time interval for outflow integration</param>
        /// <param name="maxT">Max. time post rainfall</param>
        public RoutingParam(ILParam il, double deltaT, double maxT)
        {
            IL = il;
            DeltaT = deltaT;
            MaxT = maxT;
        }
    }
}
