/*
 * Finds ground heights on platforms by flattening the merged platform mesh to z=0 and dropping a
 * vertical segment from z=10 to z=-10 through the query point. Each triangle hit is mapped through
 * MeshElementRefOriginalPolygon to its platform index. That index is passed to PlatformFromIndex,
 * and the resulting platform's GetZ gives the height. The mesh is built once in the constructor,
 * so later changes to PlatformTopoInformation's mesh are not seen.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

using DR_Point3D = devDept.Geometry.Point3D;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    public class PlatformZValueFinder : IZValueFinder
    {
        public Func<int, IPlatform> PlatformFromIndex { get; set; }

        public devDept.Eyeshot.Entities.Mesh MeshTerrain { get; private set; }

        public MergePolyIntoMesh PlatformTopoInformation { get; set; }

        public PlatformZValueFinder(MergePolyIntoMesh platformtopinfo, Func<int, IPlatform> platformFromIndex)
        {
            PlatformTopoInformation = platformtopinfo;
            PlatformFromIndex = platformFromIndex;

            MeshTerrain = ConvertMesh(PlatformTopoInformation.MeshNetwork);
        }

        /// <summary>
        /// Every node is placed at z=0, matching the probe segment that spans z=10 to -10. Each
        /// element contributes its first three node indices as one triangle.
        /// </summary>
        private static devDept.Eyeshot.Entities.Mesh ConvertMesh(ElementCoordinate2D elementCoordinate2D)
        {
            var coords = elementCoordinate2D.Coordinates.Select(pt => new DR_Point3D(pt.X, pt.Y, 0)).ToList();
            var elems = elementCoordinate2D.Elements.Select(elem => new devDept.Geometry.IndexTriangle(elem[0], elem[1], elem[2])).ToList();
            return new devDept.Eyeshot.Entities.Mesh(coords, elems);
        }

        public double FindZ(PointD pt)
        {
            // Wraps the point in a one-item list. Single then returns that list's only value,
            // which is NaN when no triangle is hit.
            return FindZ(new List<PointD>() { pt }).Single();
        }

        public List<double> FindZ(params PointD[] pointDs)
        {
            return FindZ(pointDs.ToList());
        }

        public List<double> FindZ(List<PointD> pointList)
        {
            int triangleIndex;

            // Each point's triangle index is written to the shared local and discarded, so only
            // the heights are returned, in input order.
            return pointList.Select( pt => FindZ(pt, out triangleIndex) ).ToList();
        }

        /// <summary>
        /// May contains multiple platform for the same point found
        /// </summary>
        public List<double> FindZMultiple(PointD pt)
        {
            List<int> platformIndexes;
            return FindZMultiple(pt, out platformIndexes);
        }

        /// <summary>
        /// May contains multiple platform for the same point found
        /// </summary>
        public List<double> FindZMultiple(PointD pt, out List<int> platformIndexs)
        {
            var hitTriangles = MeshTerrain.FindClosestTriangle(new devDept.Geometry.Transformation(1.0),
                 new devDept.Geometry.Segment3D(pt.X, pt.Y, 10, pt.X, pt.Y, -10));

            if (hitTriangles.Count == 0)
            {
                platformIndexs = new List<int>();
                return new List<double>();
            }
            List<double> ans = new List<double>();
            platformIndexs = new List<int>();
            foreach (var item in hitTriangles)
            {
                var platformIndex = PlatformTopoInformation.MeshElementRefOriginalPolygon[item.TriangleIndex];
                platformIndexs.Add(platformIndex);
                ans.Add(PlatformFromIndex(platformIndex).GetZ(pt));
            }

            return ans;
        }

        /// <summary>
        /// Uses only the first triangle returned. triangleIndex is that mesh triangle's index, not
        /// the platform index. When nothing is hit, triangleIndex is -1 and the result is NaN.
        /// </summary>
        public double FindZ(PointD pt, out int triangleIndex)
        {
            var hitTriangles = MeshTerrain.FindClosestTriangle(new devDept.Geometry.Transformation(1.0),
                 new devDept.Geometry.Segment3D(pt.X, pt.Y, 10, pt.X, pt.Y, -10));

            if (hitTriangles.Count == 0) { triangleIndex = -1; return double.NaN; }

            triangleIndex = hitTriangles[0].TriangleIndex;
            var platformIndex = PlatformTopoInformation.MeshElementRefOriginalPolygon[triangleIndex];

            return PlatformFromIndex(platformIndex).GetZ(pt);
        }
    }
}
