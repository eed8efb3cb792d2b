/*
 * Declares building CompositePlane lists from indexed 2D polylines, given a ray interval, a
 * maximum ray count and an end-plane flag, with a settable OffsetDistance.
 */
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    internal interface ICompositePlaneGenerator 
    {
        double OffsetDistance { get; set; }
        List<CompositePlane> Generate(BiDictionary<int, LineD> polyLines, double rayInterval, int maxRayNumber,bool sameSlopePlaneAtEnd);
    }
}
