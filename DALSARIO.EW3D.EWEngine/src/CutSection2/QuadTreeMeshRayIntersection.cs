/*
 * Intersects each cut line with a 2D triangle mesh using a quad tree of its elements to find
 * candidate triangles. Each candidate is tested exactly with FindIncidentInfo. The hits are
 * rounded and grouped into one sorted dictionary per line. Results exist in PointsWithFaceIndex
 * only after ComputeIntersection has run.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    class QuadTreeMeshRayIntersection : IMeshRayIntersection
    {
        public List<LineD> Lines { get; }

        public ElementCoordinate2D MeshNetwork { get; }

        public QuadTreeMeshRayIntersection(List<LineD> lines, ElementCoordinate2D mesh)
        {
            Lines = lines;
            MeshNetwork = mesh;
        }

        public List<SortedDictionary<double, FaceIndexList>> PointsWithFaceIndex { get; private set; }

        /// <summary>
        /// The tree is rebuilt on every call, and PointsWithFaceIndex is replaced. Entry i belongs
        /// to Lines[i].
        /// </summary>
        public void ComputeIntersection()
        {
            var tree = CreateQuadTree();
            PointsWithFaceIndex = new List<SortedDictionary<double, FaceIndexList>>();
            foreach (var item in Lines)
            {
                var ptsFaceIdx = GroupIndices(FindIntersectionIndices(tree, item));

                PointsWithFaceIndex.Add(ptsFaceIdx);
            }
        }

        /// <summary>
        /// Hits that share a rounded position merge under one key, and their face indices are kept
        /// in arrival order. A face can be listed twice when a triangle reports the same position
        /// from two of its edges.
        /// </summary>
        private static SortedDictionary<double, FaceIndexList> GroupIndices(List<KeyValuePair<double, int>> ptsFaceIndex)
        {
            SortedDictionary<double, FaceIndexList> ans = new SortedDictionary<double, FaceIndexList>();
            foreach (var item in ptsFaceIndex)
            {
                if (!ans.ContainsKey(item.Key))
                {
                    ans[item.Key] = new FaceIndexList();
                }
                ans[item.Key].Add(item.Value);
            }
            return ans;
        }

        private List<KeyValuePair<double, int>> FindIntersectionIndices(QuadTree<ElementQuadObject> tree, LineD line)
        {
            List<KeyValuePair<double, int>> ans = new List<KeyValuePair<double, int>>();
            foreach (var candidate in tree.Query(line))
            {
                FindIncidentInfo fii = new FindIncidentInfo(MeshNetwork.FindTriangle(candidate.ElementIndex), line);

                // Positions are rounded to 10 decimal places. This lets the same crossing,
                // computed from two neighbouring triangles that share an edge, land on one key.
                var pts = fii.IntersectingPoints()
                    .Select(res => new KeyValuePair<double, int>(System.Math.Round(res.Key, 10), candidate.ElementIndex))
                    .ToList();

                ans.AddRange(pts);
            }

            return ans;
        }

        private QuadTree<ElementQuadObject> CreateQuadTree()
        {
            // Nodes are lifted to 3D at z=0. Each element is stored with its index i, so the face
            // indices in the results refer to positions in MeshNetwork.Elements.
            QuadTree<ElementQuadObject> ans = new QuadTree<ElementQuadObject>(new System.Tuple<double, double>(1, 1), 10);
            var Point3Ds = MeshNetwork.Coordinates
                .Select((c) => { return new DALSARIO.Geometry.Point3D(c, 0); })
                .ToArray();
            for (int i = 0; i < MeshNetwork.Elements.Count; i++)
            {
                var item = MeshNetwork.Elements[i];
                ans.Insert(new ElementQuadObject(Point3Ds, item.NodeList, i));
            }

            return ans;
        }
    }
}
