using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection
{
    public interface IRoadString
    {
        double GetElevation(double chainage);

        bool HasDrainReserve(bool leftSide);

        PointD GetDrainReservePoint(double chainage, bool leftSide);

        PointD GetPointOnAdjustedLine(double chainage);

        double Length { get; }

        /// <summary>
        /// Get Dimension ranges for demarcation of quantity regions. This get the dimensions that exist because of the cross-section at given chainage.
        /// </summary>
        /// <param name="chainage"></param>
        /// <returns></returns>
        IEnumerable<DimensionRange> GetDimensions(double chainage);

        /// <summary>
        /// Each entry maps one cross-section point to another at the given chainage.
        /// </summary>
        Dictionary<PointD, PointD> GetCarriageWayPoints(double chainage);
        Dictionary<PointD, PointD> GetShoulderPoints(double chainage, bool leftSide);
        Dictionary<PointD, PointD> GetVergePoints(double chainage, bool leftSide);

        /// <summary>
        /// Builds the toe drain outline, starting from startPt on the chosen side.
        /// </summary>
        List<PointD> GenerateTOEDrain(PointD startPt, bool leftSide);
    }
}
