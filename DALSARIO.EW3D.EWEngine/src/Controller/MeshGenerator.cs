/*
 * Wraps the CGAPI polygon-with-openings mesher. When no step is given it uses a default grid step
 * of 50, and the step passed to the mesher is scaled by 1.5, so 50 becomes 75.
 */
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public class MeshGenerator
    {
        public static ElementCoordinate2D GenMesh(PolygonD poly, List<PolygonD> holes)
        {
            return GenMesh(poly, holes, 50);
        }
        public static ElementCoordinate2D GenMesh(PolygonD poly, List<PolygonD> holes, int gridStepSize)
        {
            return CGAPIInteropWrapper.GenPolyWithOpening(gridStepSize * 1.5, new PolyHoles(poly, holes));
        }
    }
}
