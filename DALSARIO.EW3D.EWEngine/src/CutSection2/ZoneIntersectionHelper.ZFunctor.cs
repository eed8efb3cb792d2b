using System;
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    static partial class ZoneIntersectionHelper
    {
        /// <summary>
        /// For each face of the mesh, by index, the height of the face's plane at a plan point.
        /// </summary>
        internal static Dictionary<int, Func<PointD, double>> ComputeMeshWithZFunctor(ElementCoordinate3D mesh)
        {
            var functors = new Dictionary<int, Func<PointD, double>>();
            for (var i = 0; i < mesh.Elements.Count; i++)
            {
                var plane = mesh.GetTriangle(i);
                functors.Add(i, pt => plane.GetZ(pt));
            }
            return functors;
        }
    }
}
