/*
 * Declares a converter that exposes an element coordinate, a Convert step and a resulting Plane3D
 * list.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.CGAPINet.AdvancedGeometry
{
    interface IPlaneToMeshConvertor
    {
        ElementCoordinate3D ElementCoord { get; }
        void Convert();
        List<Plane3D> Triangles { get; }
    }
}
