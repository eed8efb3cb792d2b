/*
 * Collects polygon elements given as 3D point lists, merges repeated points into one shared vertex
 * list and stores each element as indices into it; Build then hands the vertices and index lists
 * to a vdMesh. ClearElements drops only the elements and keeps the vertex list and dictionary, so
 * later elements still reuse earlier vertices.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using DALSARIO.VectorDrawUtilities.Convertor;

using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    public class MeshBuilder
    {
        internal List<Point3D> _points = new List<Point3D>();
        private List<IList<int>> _elements = new List<IList<int>>();
        /// <summary>
        /// Maps a point's container to the first container stored for an equal point, so a lookup
        /// returns the index given when that point was first seen.
        /// </summary>
        internal Dictionary<PointContainer, PointContainer> _pointDictionary = 
              new Dictionary<PointContainer, PointContainer>();
        public void AddElement(List<Point3D> points)
        {
            var indexes = new List<int>(points.Count);
            foreach (var p in points)
            {
                //NaN points not allowed, skip to draw
                 if (double.IsNaN(p.X) || double.IsNaN(p.Y) || double.IsNaN(p.Z)) return;
                    // The candidate index is _points.Count, which is right only when this point is
                    // new and is appended next.
                    var container = new PointContainer(p, _points.Count);
                    PointContainer existing;
                    if (!_pointDictionary.TryGetValue(container, out existing))
                    {
                        existing = container;
                        _pointDictionary.Add(container, container);
                        _points.Add(p);
                    }
                    indexes.Add(existing.Index);
            }
            _elements.Add(indexes);
        }
        /// <summary>
        /// The element list is passed without copying, so calling ClearElements after Build also
        /// empties that mesh's elements.
        /// </summary>
        public vdMesh Build(vdDocument doc)
                 => new vdMesh(GeometryConvert.ToGPoints(_points), _elements, doc);
        public void ClearElements()
        {
            _elements.Clear();
        }
    }
}
