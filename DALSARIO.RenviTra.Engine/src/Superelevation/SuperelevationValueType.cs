using System;

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Type of superelevation
    /// </summary>
    public enum SuperelevationValueType
    {
        /// <summary>
        /// A normal superevelation
        /// </summary>
        Value,
        /// <summary>
        /// Normal normal
        /// </summary>
        NC,
        /// <summary>
        /// Reverse crown
        /// </summary>
        RC,
        /// <summary>
        /// Invalid superelevation
        /// </summary>
        Invalid = 999
    }
}
