/*
 * Declares a generator that maps each CompositePlane to nested lists of Polygon3D, with settable
 * CompositePlanes and an integer MaxLayer.
 */
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    /// <summary>
    /// 2D method
    /// </summary>
    internal interface ICollisionDomain
    {
        Dictionary<CompositePlane, List<List<Polygon3D>>> GeneratePlanes();

        IList<CompositePlane> CompositePlanes { get; set; }

        int MaxLayer { get; set; }
    }
}
