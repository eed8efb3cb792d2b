/*
 * Declares a settable engine choice, 2D mesh generation for a polygon at a scale, and a grid-step
 * lookup.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public interface IMeshMethod
    {
        EngineEnum Engine { get; set; }

        ElementCoordinate2D GenerateMesh(PolygonD polygonD, double scaleFactor);

        int GetGridStep(PolygonD platform, double scaleFactor);
    }
}
