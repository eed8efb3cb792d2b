using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    internal interface IPolyHedraConstruction
    {
        List<Point3D> MeshPoints { get; }

        /// <summary>
        /// The base plane the polyhedron is built up from.
        /// </summary>
        Plane3D BasePlane { get; }

        /// <summary>
        /// Construct the PolyHedron from the first edge
        /// </summary>
        KeyValuePair<CutPolyhedra, double> Construct();
    }
}
