using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.Interpolation;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public interface ITerrainGeneration
    {
        //methods to call the terrain generation
        List<ElementCoordinate3D> GenSurface();
        //properties containing information to setup the terrain generation
        InterpolationParams InterpolationTechnique { get; }
        /// <summary>
        /// Holes are areas cut out of the generated terrain surface.
        /// </summary>
        List<PolygonD> Holes { get; }
        /// <summary>
        /// GridStep is the sampling spacing used by GenSurface.
        /// </summary>
        int GridStep { get; set; }
    }
}
