using System;
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class CutTerrain
    {
        /// <summary>
        /// For each terrain face, by index, the height of the face's plane at a plan point.
        /// </summary>
        private static Dictionary<int, Func<PointD, double>> ComputeMeshWithZFunctor(ElementCoordinate3D mesh)
        {
            return ZoneIntersectionHelper.ComputeMeshWithZFunctor(mesh);
        }
    }
}
