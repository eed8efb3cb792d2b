using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines a type that represents a road centreline.
    /// </summary>
    public interface IRoadString
    {
        /// <summary>
        /// Curves the road is made of
        /// </summary>
        IEnumerable<IHorzCurve> HorzCurves { get; }

        /// <summary>
        /// Construction lines, because the alignment is not a bidirectional graph we store the construction line seperately
        /// </summary>
        IEnumerable<ConstructionLine> HorzLines { get; }

        /// <summary>
        /// Total distance of the roadstring
        /// </summary>
        /// <returns></returns>
        double GetLength();

        /// <summary>
        /// Determines if RoadString is circular
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// Shoulder cross-slope
        /// </summary>
        double ShoulderCrossSlope { get;set; }
    }
}
