/*
 * Finds height at an XY point on a triangle mesh without any 3D library. Each element is inserted
 * into a quadtree together with its index. A query takes a tiny square around the point, keeps
 * candidates whose 2D triangle contains the point, and evaluates the plane through their three
 * vertices at that XY. FindZ stops at the first containing triangle, while FindZMultiple collects
 * every one, so overlapping surfaces yield several heights.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    /// <summary>
    /// 透過ElementCoordiante3D去尋找特定X跟Y的座標
    /// </summary>
    public class ElementCoordZValueFinder : IMultiZValueFinder
    {
        private readonly IList<Point3D> _points;
        private readonly QuadTree<ElementQuadObject> _elementTree;

        public ElementCoordinate3D ElementMesh { get; private set; }

        public ElementCoordZValueFinder(ElementCoordinate3D elementCoordinate3D)
        {
            ElementMesh = elementCoordinate3D;
            // The quadtree objects index into this same list, so coordinates must not be reordered
            // after construction.
            _points = elementCoordinate3D.Coordinates;
            _elementTree = new QuadTree<ElementQuadObject>(new System.Tuple<double, double>(1, 1), 10);
            for (int i = 0; i < elementCoordinate3D.Elements.Count; i++)
            {
                Element element = elementCoordinate3D.Elements[i];
                // Storing i lets a hit report which entry of ElementMesh.Elements it came from.
                _elementTree.Insert(new ElementQuadObject(_points, element.NodeList, i));
            }
        }
        /// <summary>
        /// 搜尋一個指定二維點座標是否位於三角網格內，有的話回傳該點在三角網格中的Z座標，
        /// 若不在三角網格內，則回傳NaN
        /// </summary>
        public double FindZ(PointD pt, out int triangleIndex)
        {
            // The query box is a square of side 20 × Epsilon.Value centred on pt, so triangles
            // whose bounds only touch the point still come back.
            PointD rb = pt + (new PointD(1, 1) * 10 * Epsilon.Value);
            PointD lu = pt - (new PointD(1, 1) * 10 * Epsilon.Value);
            var queryObj = _elementTree.Query(new RectangleD(rb, lu));

            // Quadtree results only overlap the box; the containment test below decides whether
            // the point actually lies in the triangle.
            foreach (var eleQuadObj in queryObj)
            {
                var trianglePts = eleQuadObj.PointIndices.Select(i => _points[i]).ToArray();
                var isIn = new ImmutablePolygonD(trianglePts.Select(p => p.ToPointD()).ToList()).Contains(pt);
                if (isIn)
                {
                    triangleIndex = eleQuadObj.ElementIndex;
                    var trianglePlane = new Plane3D(trianglePts[0], trianglePts[1], trianglePts[2]);
                    // Builds the plane through the three vertices; GetZ gives its height at pt's X
                    // and Y.
                    return trianglePlane.GetZ(pt);
                }
            }
            // When no triangle contains the point, the index is -1 and the height is NaN.
            triangleIndex = -1;
            return double.NaN;
        }

        /// <summary>
        /// 給一個指定二維點座標，回傳該點在本地圖中的高度(如果超出邊界則回傳NaN)
        /// </summary>
        public double FindZ(PointD pt)
        {
            int triangleIndex;
            return FindZ(pt, out triangleIndex);
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            return pointList.Select(pt => FindZ(pt)).ToList();
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        public List<double> FindZMultiple(PointD pt)
        {
            List<int> list;
            return FindZMultiple(pt, out list);
        }
        /// <summary>
        /// platformIndexs and the returned list run in parallel, in quadtree query order, and both
        /// are empty when no triangle contains pt.
        /// </summary>
        public List<double> FindZMultiple(PointD pt, out List<int> platformIndexs)
        {
            PointD rightBotton = pt + new PointD(1, 1) * 10 * Epsilon.Value;
            PointD leftUpper = pt - new PointD(1, 1) * 10 * Epsilon.Value;
            var queryObj = _elementTree.Query(new RectangleD(rightBotton, leftUpper));
            var results = new List<double>();
            platformIndexs = new List<int>();
            foreach (var eleQuadObj in queryObj)
            {
                var trianglePts = eleQuadObj.PointIndices.Select(i => _points[i]).ToList();
                var isIn = new ImmutablePolygonD(trianglePts.Select(p => p.ToPointD()).ToList()).Contains(pt);
                if (isIn)
                {
                    platformIndexs.Add(eleQuadObj.ElementIndex);
                    var trianglePlane = new Plane3D(trianglePts[0], trianglePts[1], trianglePts[2]);
                    results.Add(trianglePlane.GetZ(pt));
                }
            }
            return results;
        }

    }
}
