using System;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Type of curve in a vertical curve element
    /// </summary>
    public enum RoadVertCurveType
    {
        /// <summary>
        /// Shape of a vertical curve; NA is used when neither crest nor sag applies.
        /// </summary>
        Crest,
        Sag,
        NA// N/A
    }
}
