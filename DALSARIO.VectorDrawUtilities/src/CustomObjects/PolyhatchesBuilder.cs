using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    /// <summary>
    /// Polyhatch utilities require a List Of element lists containing List of points, e.g.
    /// <![CDATA[
    /// [
    ///     [
    ///         [point1, point2, point3],
    ///         [point4, point5, point6]
    ///     ],
    ///     [
    ///         [point7, point8, point9],
    ///         [point10, point11, point12]
    ///     ],
    /// ] 
    ///]]>
    /// </summary>
    public class PolyhatchesBuilder
    {
        /// <summary>
        /// Points are shared across all elements. Elements store indices into this list, so a
        /// repeated point is stored once.
        /// </summary>
        internal List<Point3D> _points = new List<Point3D>();
        private List<List<List<int>>> _elements = new List<List<List<int>>>();
        internal Dictionary<PointContainer, PointContainer> _pointDictionary = new Dictionary<PointContainer, PointContainer>();
        public PolyhatchesBuilder() { }
        /// <summary>
        /// This useful if you want to use polygons with a mesh or vice versa
        /// </summary>
        /// <param name="pointSource"></param>
        public PolyhatchesBuilder(MeshBuilder pointSource)
        {
            // Shares the mesh builder's point list and lookup, so points added here and there get
            // the same indices.
            _points = pointSource._points;
            _pointDictionary = pointSource._pointDictionary;
        }
        /// <summary>
        /// Add List of points, each element will be its own polygon. This is useful if you want a hole in your hatch
        /// </summary>
        /// <param name="points">List of points</param>
        public void AddElement(List<List<Point3D>> points)
        {
            // Each inner list is one loop of point indices. Together, the loops of one element
            // form a single hatch, where extra loops can act as holes.
            var elems = new List<List<int>>();
            foreach (var hole in points)
            {
                var elem = new List<int>();
                foreach (var point in hole)
                {
                    // The new index is used only if the point is unseen. Otherwise the stored
                    // container with its earlier index is looked up.
                    var po = new PointContainer(point, _points.Count);
                    if (!_pointDictionary.ContainsKey(po))
                    {
                        _pointDictionary.Add(po, po);
                        _points.Add(point);
                    }
                    var id = _pointDictionary[po];
                    elem.Add(id.Index);
                }
                elems.Add(elem);
            }
            _elements.Add(elems);
        }
        /// <summary>
        /// Build into a VdPolyHatches
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public vdPolyhatches Build(vdDocument doc) => new vdPolyhatches(_points, _elements, doc);

        /// <summary>
        /// Clear elements allows the builder to be used for multiple polyhatches by setting points before each call
        /// </summary>
        public void ClearElements()
        {
            // Points are kept, so later elements keep reusing the same indices.
            _elements.Clear();
        }
    }
}
