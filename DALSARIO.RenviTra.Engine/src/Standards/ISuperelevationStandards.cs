using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Standards
{
    /// <summary>
    /// Defines contracts for superelevation standard 
    /// </summary>
    /// <remarks>
    /// As per AASHTO Greenbook  latest edition
    /// </remarks>
    public interface ISuperelevationStandards
    {
        /// <summary>
        /// Table of superelevation standards
        /// </summary>
        Dictionary<int, SortedList<double, SuperevelationTableItem>> Data { get; }

        /// <summary>
        /// A superelevation standard table parameters
        /// </summary>
        Parameters.Road.SuperETableStandards SuperETableStandards { get; }

        /// <summary>
        /// Maximum value of superelevation for the standards
        /// </summary>
        double MaxSuperelevation { get; }
    }
}
