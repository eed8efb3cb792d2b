/*
 * Holds one cut-section segment of terrain, with a boundary label and a topsoil thickness. It also
 * builds the topsoil band beneath the segment.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    public class TerrainLineSegment
    {
        /// <summary>
        /// Z value must be 0.0 if it is at Ground Elevation.
        /// </summary>
        public Line3D CutLine { get; set; }

        public string Boundary{ get; set; }
        public double TopSoil { get; set; }

        /// <summary>
        /// A new polygon is built on each read, with the cut line as the top edge and a copy
        /// lowered by TopSoil as the bottom edge. Example: cut line (0,0,0)-(10,0,0) with TopSoil
        /// 0.3 gives (0,0,0), (10,0,0), (10,0,-0.3), (0,0,-0.3).
        /// </summary>
        public Polygon3D TopSoilPolygon
        {
            get
            {
                return new Polygon3D(new Point3D[]{
                    CutLine.StartPoint, CutLine.EndPoint, CutLine.EndPoint -new Point3D(0,0,TopSoil), new Point3D( CutLine.StartPoint - new Point3D(0,0,TopSoil) )});
            }
        }
    }
}
