/*
 * Holds grid lines in two directions and a value per grid point. The constructor seeds every point
 * with 0, and a repeated point collapses into one dictionary key; callers then overwrite the
 * values with computed results.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport
{
    public class Grid
    {
        public Grid(List<LineD> xLines, List<LineD> yLines, List<PointD> values)
        {
            XLine = xLines;
            YLine = yLines;
            Value = new Dictionary<PointD, double>();
            values.Aggregate(Value, (doubles, d) =>
            {
                doubles[d] = 0;
                return doubles;
            });
        }

        public static Grid FromCutFillGridSystem(CutFillGridSystem cutFillGrid)
        {
            return new Grid(cutFillGrid.XGrids, cutFillGrid.YGrids, cutFillGrid.DataPoints);
        }

        public List<LineD> XLine { get; }
        public List<LineD> YLine { get; }
        public Dictionary<PointD, double> Value { get; }

    }
}
