/*
 * Road alignment data needed to draw a vertical detailing profile: identification, whether
 * detailing is possible, per-chainage ground, design and earthworks levels, offset chainage and
 * design speed, plus horizontal and vertical geometry elements and superelevation. Sequences of
 * chainages and ground levels feed the ground profile, and point lists give the vertical geometry
 * and the left and right carriageway geometry.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface IRoadString
    {
        string Mark { get; }

        bool IsClosed { get; }

        bool CanDoVerticalDetailing { get; }

        double Length { get; }

        /// <summary>
        /// Ground points to be taken vertically at a given chainage
        /// </summary>
        int GroundValueInterval { get; }

        double GetGroundLevel(double chainage);

        double GetElevation(double chainage);

        double GetEarthWorksLevel(double chainage);

        double GetOffsetChainage(double chainage);

        int? GetDesignSpeed(double chainage);

        ISuperElevation SuperElevations { get; }

        IEnumerable<IHorzCurve> HorzCurves { get; }
        IEnumerable<IHorzLine> HorzLines { get; }

        IEnumerable<IVertCurve> VertCurves { get; }
        IEnumerable<IVertLine> VertLines { get; }
        IEnumerable<IVertPoint> VertPoints { get; }

        IEnumerable<double> GetChainages();
        IEnumerable<double> GetGroundLevels();

        List<PointD> GetGeometryVert();
        List<PointD> GetLeftCWGeometry();
        List<PointD> GetRightCWGeometry();
    }
}
