/*
 * Turns a sequence of 3D survey points plus terrain-generation parameters into an
 * ElementCoordinate3D mesh result.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data
{
    public interface ITerrainMesher
    {
        ElementCoordinate3D Mesh(IEnumerable<Point3D> surveyPoints, TerrainGeneration parameter);
    }
}
