using System;
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    public partial class CutPlatform
    {
        /// <summary>
        /// For each face of the merged platform mesh, by index, the height of the platform (or
        /// sub-platform) that the face was cut from.
        /// </summary>
        private static Dictionary<int, Func<PointD, double>> ComputeMeshWithZFunctor(
            List<KeyValuePair<IPlatform, Polygon3D>> platformPoly, MergePolyIntoMesh platformMesh)
        {
            var functors = new Dictionary<int, Func<PointD, double>>();
            foreach (var face in platformMesh.MeshElementRefOriginalPolygon)
            {
                var owner = platformPoly[face.Value].Key;
                functors.Add(face.Key, pt => owner.GetZ(pt));
            }
            return functors;
        }
    }
}
