/*
 * Helpers for Civil 3D surfaces: sampling a surface's elevation at a plan point, and collecting
 * triangle edges either from a TinSurface or from an indexed triangle mesh as line segments in
 * drawing units. ToLine3DAutodesksDict pairs TIN edges with their segments in a BiDictionary so
 * lookups work in both directions.
 */
using System;

using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.CGAPINet;
using System.Collections.Generic;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class SurfaceExtension
    {
        /// <summary>
        /// Returns (false, 0) for a null surface or for a point outside the surface, and (true,
        /// elevation) otherwise. Any other exception from FindElevationAtXY reaches the caller.
        /// </summary>
        public static Tuple<bool, double> GetSurfacePoint(this Autodesk.Civil.DatabaseServices.Surface surface, Point2d pt2D)
        {
            if (surface == null)
            {
                return Tuple.Create(false, 0.0);
            }

            try
            {
                return Tuple.Create(true, surface.FindElevationAtXY(pt2D.X, pt2D.Y));
            }
            catch (Autodesk.Civil.PointNotOnEntityException)
            {
                return Tuple.Create(false, 0.0);
            }
        }

        /// <summary>
        /// Each element holds three indices into Coordinates. For a triangle (0,1,2), the edges
        /// 0→1, 1→2 and 2→0 are added after the points go through MMtoDbUnits. The set drops only
        /// the lines that Line3DAutodesk equality treats as equal.
        /// </summary>
        public static HashSet<Line3DAutodesk> GetEdges(this ElementCoordinate3D mesh, Autodesk.Civil.ApplicationServices.CivilDocument civilDocument)
        {
            var edges = new HashSet<Line3DAutodesk>();
            foreach (var triangle in mesh.Elements)
            {
                var p1 = mesh.Coordinates[triangle[0]];
                var p2 = mesh.Coordinates[triangle[1]];
                var p3 = mesh.Coordinates[triangle[2]];

                edges.Add(new Line3DAutodesk(p1.MMtoDbUnits(civilDocument), p2.MMtoDbUnits(civilDocument)));
                edges.Add(new Line3DAutodesk(p2.MMtoDbUnits(civilDocument), p3.MMtoDbUnits(civilDocument)));
                edges.Add(new Line3DAutodesk(p3.MMtoDbUnits(civilDocument), p1.MMtoDbUnits(civilDocument)));
            }

            return edges;
        }

        public static BiDictionary<TinSurfaceEdge, Line3DAutodesk> ToLine3DAutodesksDict(this IEnumerable<TinSurfaceEdge> edges)
        {
            BiDictionary<TinSurfaceEdge, Line3DAutodesk> lineMap = new BiDictionary<TinSurfaceEdge, Line3DAutodesk>();
            foreach (var edge in edges)
            {
                lineMap.Add(edge, new Line3DAutodesk(edge.Vertex1.Location, edge.Vertex2.Location));

            }
            return lineMap;
        }

        /// <summary>
        /// Each triangle adds its three edges; an edge shared by two neighbouring triangles is kept
        /// once only if TinSurfaceEdge equality treats the two as equal.
        /// </summary>
        public static HashSet<TinSurfaceEdge> GetEdges(this TinSurface surface)
        {
            var edges = new HashSet<TinSurfaceEdge>();
            foreach (TinSurfaceTriangle triangle in surface.Triangles)
            {
                edges.Add(triangle.Edge1);
                edges.Add(triangle.Edge2);
                edges.Add(triangle.Edge3);
            }

            return edges;
        }

      
    }
}
