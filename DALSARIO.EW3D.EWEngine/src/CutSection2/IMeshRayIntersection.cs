using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    /// <summary>
    /// Acknowledge the Ray Intersection of Triangular Mesh
    /// </summary>
    internal interface IMeshRayIntersection
    {
        /// <summary>
        /// Lines is the input set, one entry in PointsWithFaceIndex for each line.
        /// </summary>
        List<LineD> Lines { get; }

        /// <summary>
        /// Provides the 3d Mesh Information to be Intersected
        /// </summary>
        ElementCoordinate2D MeshNetwork { get; }

        /// <summary>
        /// The number of intersection + Z Value + The Faces Index which consists of the intersected Point
        /// </summary>
        List<SortedDictionary<double,FaceIndexList>> PointsWithFaceIndex { get; }

        /// <summary>
        /// Fills PointsWithFaceIndex; each entry is sorted by position along its line.
        /// </summary>
        void ComputeIntersection();
    }
}
