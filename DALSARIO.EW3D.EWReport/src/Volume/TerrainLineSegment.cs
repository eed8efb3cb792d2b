/*
 * Holds a cut line with its boundary name and topsoil depth, and builds the topsoil strip under
 * it.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class TerrainLineSegment
    {
        public Line3D CutLine { get; set; }

        public string Boundary { get; set; }

        public double TopSoil { get; set; }

        /// <summary>
        /// Recomputed on each read: start, end, then end and start lowered by TopSoil in Z.
        /// </summary>
        public Polygon3D TopSoilPolygon =>
            new Polygon3D(
                CutLine.StartPoint,
                CutLine.EndPoint,
                CutLine.EndPoint - new Point3D(0, 0, TopSoil),
                new Point3D(CutLine.StartPoint - new Point3D(0, 0, TopSoil)));
    }
}
