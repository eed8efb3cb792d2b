using System.Linq;

namespace DALSARIO.RenviTra.Engine.Standards
{
    /// <summary>
    /// Create standard method object  that provides generation of speed and minimum <see cref="IRoadStandards"/>
    /// </summary>
    /// <remarks>
    /// Standards is divided in two major parts - a preliminary table and a spec  lookup methods
    /// All design standards from same institution share similar RoadCategories but may have different standards value (most cases not)
    /// </remarks>
    /// 
    public interface IStandardsDefinition
    {
        /// <summary>
        /// The standard framework for each standard to support
        /// </summary>
        IDesignStandards StandardsProvider { get; }

        /// <summary>
        /// Minimum Radius of curve for given speed and type of location 
        /// </summary>
        ICurveRoadRadius MinRadiusCalc { get; }

        /// <summary>
        /// Minimum Transition length calculator
        /// </summary>
        IRSCSuperevelationTableFactory MinLengthRSCCalc { get; }

        /// <summary>
        /// Minimum k-values for <see cref="RoadVertCurveType"/>
        /// </summary>
        IMinKLookup MinKProvider { get; }

        /// <summary>
        /// Minimum and maximum roadway gradients
        /// </summary>
        IVertRoadGrade GradeProvider { get; }

        /// <summary>
        /// Give width of provided road platform
        /// </summary>
        IRoadWidthProvider RoadWidthProvider { get; }
    }
}
