using System.Collections.Generic;
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class StormDurationRoutingRowEntry
    {
        /// <summary>
        /// The assigned duration of the rain
        /// </summary>
        public double StormDuration { get; }
        /// <summary>
        /// Indicates if the total routing time has been too short compared to stormDuration
        /// </summary>
        public bool CompleteRouting { get; set; }
        /// <summary>
        /// Time steps of this single storm duration, in the order they are added.
        /// </summary>
        public List<RoutingRowEntry> SingleRoutingEventResult { get; set; }

        /// <summary>
        /// CompleteRouting stays false until set.
        /// </summary>
        public StormDurationRoutingRowEntry(double stormDuration)
        {
            StormDuration = stormDuration;
            SingleRoutingEventResult = new List<RoutingRowEntry>();
        }
    }
}
