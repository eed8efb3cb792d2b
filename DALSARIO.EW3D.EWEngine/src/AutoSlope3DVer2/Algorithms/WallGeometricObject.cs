/*
 * A wall constraint object: it holds the base shape, mesh type, index and neighbour indices. It
 * adds the boundary line the wall was built from and the polygon of the platform it borders, which
 * may be null.
 */
using System.Collections.Generic;
using DigitalRune.Geometry.Shapes;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    public class WallGeometricObject : GeometricObjectWithIndex
    {
        public LineD Line { get; set; }
        public PolygonD ConnectingPolygon { get; }

        public WallGeometricObject(Shape shape, PolygonD connectingPolygon, TriangleMeshType meshType, int originalIndex, List<int> indices) : base(shape, meshType, originalIndex, indices)
        {
            ConnectingPolygon = connectingPolygon;
        }
    }
}
