/*
 * Lists the edges of a triangle mesh. The constructor packs the first three node indices of each
 * element into an int[n,3] table and passes it to Eyeshot's Utility.GetEdgesWithoutDuplicates,
 * keeping the result as one row per distinct edge. Columns 0 and 1 of a row are the vertex
 * indices. A row whose column 3 is -1 is reported as an outer edge, and any other row as an inner
 * edge. FindEdges and FindEdges3D turn the index pairs into 2D or 3D segments using
 * ElementCoord.Coordinates.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AdvancedGeometry
{
    /// <summary>
    /// 提供與ElementCoordinate3D有關的方法
    /// </summary>
    public class MeshAuxilaryMethod
    {
        private int[,] _allEdges;

        public ElementCoordinate3D ElementCoord { get; private set; }
        public MeshAuxilaryMethod(ElementCoordinate2D elementCoordinate2D)
            : this(ConvertTo3D(elementCoordinate2D))
        {
        }
        /// <summary>
        /// Elements is shared with the 2D input; each coordinate goes through the explicit Point3D
        /// conversion.
        /// </summary>
        private static ElementCoordinate3D ConvertTo3D(ElementCoordinate2D elementCoordinate3D)
        {
            return new ElementCoordinate3D()
            {
                Elements = elementCoordinate3D.Elements,
                Coordinates = elementCoordinate3D.Coordinates.Select(coord => (Point3D)coord).ToList()
            };
        }
        public MeshAuxilaryMethod(ElementCoordinate3D elementCoordinate3D)
        {
            // Unlocks Eyeshot before its utility is called.
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            ElementCoord = elementCoordinate3D;
            var all = GetPolyIndex(ElementCoord);
            // The coordinate count is passed along with the index table.
            _allEdges = devDept.Geometry.Utility.GetEdgesWithoutDuplicates(all, ElementCoord.Coordinates.Count);
        }
        /// <summary>
        /// 回傳所有的邊緣
        /// </summary>
        /// <returns></returns>
        public List<LineD> FindEdges()
        {
            var edgeIndexs = FindEdgeIndex();
            var edges = new List<LineD>();
            for (int i = 0; i < edgeIndexs.Count; i++)
            {
                var c1 = ElementCoord.Coordinates[edgeIndexs[i].e1];
                var c2 = ElementCoord.Coordinates[edgeIndexs[i].e2];
                // Casting to PointD keeps only X and Y, whereas FindEdges3D keeps Z.
                edges.Add(new LineD((PointD)c1, (PointD)c2));
            }
            return edges;
        }

        public List<Line3D> FindEdges3D()
        {
            var edgeIndexs = FindEdgeIndex();
            var edges = new List<Line3D>();
            for (int i = 0; i < edgeIndexs.Count; i++)
            {
                var c1 = ElementCoord.Coordinates[edgeIndexs[i].e1];
                var c2 = ElementCoord.Coordinates[edgeIndexs[i].e2];
                edges.Add(new Line3D(c1, c2));
            }
            return edges;
        }
        /// <summary>
        /// 回傳所有內部的邊緣
        /// </summary>
        /// <returns></returns>
        public List<EdgeIndex> FindInnerEdgeIndex()
        {
            var edgeIndexs = new List<EdgeIndex>();
            for (int i = 0; i < _allEdges.GetLength(0); i++)
            {
                // The inner and outer selections are complements, so together they cover every row
                // that FindEdgeIndex returns.
                if (_allEdges[i, 3] != -1)
                {
                    edgeIndexs.Add(new EdgeIndex(_allEdges[i, 0], _allEdges[i, 1]));
                }
            }
            return edgeIndexs;
        }
        /// <summary>
        /// 回傳所有外部的邊緣
        /// </summary>
        /// <returns></returns>
        public List<EdgeIndex> FindOuterEdgeIndex()
        {
            var edgeIndexs = new List<EdgeIndex>();
            for (int i = 0; i < _allEdges.GetLength(0); i++)
            {
                if (_allEdges[i, 3] == -1)
                {
                    edgeIndexs.Add(new EdgeIndex(_allEdges[i, 0], _allEdges[i, 1]));
                }
            }
            return edgeIndexs;
        }
        private static int[,] GetPolyIndex(ElementCoordinate3D elementCoordinate3D)
        {
            // Only indices 0 to 2 of each element are read, so an element with more nodes
            // contributes only its first three.
            var allEdgesIndex = new int[elementCoordinate3D.Elements.Count, 3];
            for (int i = 0; i < elementCoordinate3D.Elements.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    allEdgesIndex[i, j] = elementCoordinate3D.Elements[i][j];
                }
            }
            return allEdgesIndex;
        }
        /// <summary>
        /// 找到所有的邊緣(取頭不取尾)
        /// </summary>
        /// <returns></returns>
        public List<EdgeIndex> FindEdgeIndex()
        {
            var edgeIndexs = new List<EdgeIndex>();
            for (int i = 0; i < _allEdges.GetLength(0); i++)
            {
                // Adds one EdgeIndex per row, in table order, with inner and outer edges mixed.
                edgeIndexs.Add(new EdgeIndex(_allEdges[i, 0], _allEdges[i, 1]));
            }
            return edgeIndexs;
        }
    }
}
