/*
 * Triangulates a 2D polygon. Triangulation splits Poly with Triangulate, feeds the triangles to
 * EyeshotPlan2DToMeshConvertor and keeps its indexed result in ElementCoord, which stays null
 * until Triangulation has run.
 */
using DALSARIO.CGAPINet;
using DALSARIO.CGAPINet.AdvancedGeometry;
using DALSARIO.EW3D.EWData.AdvancedGeometry;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    public class Polygon2DMesher
    {
        public PolygonD Poly { get; private set; }
        public Polygon2DMesher(PolygonD polylonD)
        {
            Poly = polylonD;
        }
        private static int[,] GetPolyIndex(ElementCoordinate2D elementCoordinate2D)
        {
            var allEdgesIndex = new int[elementCoordinate2D.Elements.Count, 3];
            for (int i = 0; i < elementCoordinate2D.Elements.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    allEdgesIndex[i, j] = elementCoordinate2D.Elements[i][j];
                }
            }
            return allEdgesIndex;
        }
        public void Triangulation()
        {
            var mesher = new EyeshotPlan2DToMeshConvertor(Poly.Triangulate());
            // Convert must run before ElementCoord is read from the convertor.
            mesher.Convert();
            ElementCoord = mesher.ElementCoord;
        }

        public ElementCoordinate2D ElementCoord { get; private set; }
    }
}
