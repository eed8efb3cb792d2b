/*
 * Builds a Boundary entity from an older Boundary record, keeping its points, mark, topsoil depth
 * and desired cut/fill, while the soil shrink and swell factors come from the caller rather than
 * from the source record.
 */
using System;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Compatibility
{
    class BoundaryConverter
    {
        public EW3D.Data.Entities.Boundary Convert(DALSARIO.EW3D.Data.Boundary boundary, double shrinkFactor, double swellFactor)
        {
            return new Entities.Boundary(boundary.Points)
            {
                Mark = boundary.Mark,
                TopSoilDepth = boundary.TopsoilDepth,
                DesiredCutFill = boundary.DesiredCutFill,
                SoilShrinkFactor =shrinkFactor,
                SoilSwellFactor = swellFactor
            };
        }
    }
}
