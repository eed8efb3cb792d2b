using System.Linq;

namespace DALSARIO.RenviTra.Engine.Standards
{
    using Superelevation;

    /// <summary>
    /// Defines superattelevation table 
    /// </summary>
    public interface ISuperevelationTable
    {
        /// <summary>
        /// Parameters that this table was built from.
        /// </summary>
        Parameters.Road.SuperETableStandards SuperETableStandards { get; }

        /// <summary>
        /// Get a superelevation table item from speed and radius
        /// </summary>
        /// <param name="speed">speed from preliminary computation of speed</param>
        /// <param name="radius">Horizontal curve radius</param>
        /// <returns></returns>
        SuperevelationTableItem GetItem(int speed, double radius);

        /// <summary>
        /// Max superelevation of the design standard
        /// </summary>
        double MaxSuperelevation { get; }

        /// <summary>
        /// Calculate the superelevation rates for a taper type element
        /// Allable values
        /// </summary>
        /// <remarks>
        /// Use this as the default implementation
        /// </remarks>
        /// <param name="speed"> design speed</param>
        /// <param name="radius">final desing radius</param>
        /// <param name="supere">output value of superelvation in percentage</param>
        /// <returns>return a superelevation type </returns>
        SuperelevationValueType GetSuperelevation(int speed, double radius, out double supere);

        /// <summary>
        /// Calculate value
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        double GetSpiralLength(int speed, double radius);
    }
}
