using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine
{
    // Defines road platform generator abstraction
    public interface IPlatformGenerator
    {
        // A unique Id for the generator
        string ID { get; }

        /// <summary>
        /// Denotes if cross-section is in meters
        /// </summary>
        bool InMeter { get; set; }

        /// <summary>
        /// Denotes if z is in meters
        /// </summary>
        bool ZinMeter { get; set; }

        // CW Thickness
        double CWThickness { get; set; }
       
        // Usable Shoulder Thickness
        double ShoulderThickness { get; set; }
       
        // Get list of road platforms
        IList<RoadPlatform> Generate(RoadString rs);
    }
}
