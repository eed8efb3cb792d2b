/*
 * Computes cut and fill between a terrain polygon and a sloped platform plane. CalCutFill first
 * checks whether the platform lies wholly on one side of the polygon's vertices. If it does, or if
 * the plane intersection touches the polygon at fewer than two points, the whole polygon becomes
 * one polyhedron. Otherwise the polygon is flattened into an orthonormal 2D frame and split along
 * the intersection line, and each piece is mapped back to 3D and turned into a polyhedron. All
 * polyhedra go through the replaceable PolyHedraConstructor, and the remaining helpers wrap convex
 * hulls and map points between 3D and XY-keyed dictionaries.
 */
using DALSARIO.EW3D.EWData;
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System.Runtime.CompilerServices;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class CutFillAlgo
    {
        /// <summary>
        /// Strategy that turns a set of 3D points and the platform into a CutPolyhedra paired with
        /// a double value; the CutPolyhedra's CutOrFill is used as the result key.
        /// </summary>
        internal interface IPolyHedraConstructor
        {
            KeyValuePair<CutPolyhedra, double> ConstructPolyHedraObj(List<Point3D> meshPoints, Plane3D platform);
        }

        /// <summary>
        /// Defaults to the normal construction; every polyhedron built by CalCutFill passes through
        /// this property, so assigning another implementation changes all of them.
        /// </summary>
        internal IPolyHedraConstructor PolyHedraConstructor { get; set; } = new NormalPolyHedraConstructor(); 

        internal Line3D GenerateIntersectLine(Plane3D mesh, Plane3D platform)
        {
            // Stays Line3D.Empty when Intersect reports no intersection between the two planes, so
            // callers get an empty line rather than an exception.
            Line3D line3D = Line3D.Empty;
            if (mesh.Intersect(platform, out Point3D item, out Point3D item2))
            {
                line3D = new Line3D(item, item2);
            }
            return line3D;
        }

        internal PlatFormCondition CheckPlatformCondition(Plane3D mesh, Plane3D platform)
        {
            // Evaluates the platform at each mesh vertex's XY (the PointD cast drops Z), giving
            // the platform heights directly under the mesh.
            List<Point3D> platformPoints = platform.Interpolate(
                (from pt in mesh.PointList
                 select (PointD)pt).ToList());
            // Needs at least three mesh vertices; only the first three projected points define the
            // comparison plane.
            Plane3D projectedPlatform = new Plane3D(platformPoints[0], platformPoints[1], platformPoints[2]);
            // A mesh centroid above the projected platform means cut; equal heights fall through
            // to fill.
            if (mesh.Centroid.Z > projectedPlatform.Centroid.Z)
            {
                return PlatFormCondition.CutType;
            }
            return PlatFormCondition.FillType;
        }

        internal List<Point3D> GenBoundingList(Plane3D mesh, Plane3D basePad)
        {
            // Each vertex keeps its XY and takes the base pad's height there, so a triangle at Z
            // 5, 6, 7 over a flat pad at Z 2 yields its own points followed by three copies at Z
            // 2.
            PlaneInterpolation cutFillPlaneInterpolate = new PlaneInterpolation(basePad);
            double z1;
            double z2;
            double z3;
            z1 = cutFillPlaneInterpolate.Interpolate3DPoint(mesh.Pt1.X, mesh.Pt1.Y);
            z2 = cutFillPlaneInterpolate.Interpolate3DPoint(mesh.Pt2.X, mesh.Pt2.Y);
            z3 = cutFillPlaneInterpolate.Interpolate3DPoint(mesh.Pt3.X, mesh.Pt3.Y);
            //mesh verticies projected to base pad
            List<Point3D> listPt =
                new List<Point3D>(mesh.PointList)
                {
                    new Point3D(mesh.Pt1.X, mesh.Pt1.Y, z1),
                    new Point3D(mesh.Pt2.X, mesh.Pt2.Y, z2),
                    new Point3D(mesh.Pt3.X, mesh.Pt3.Y, z3)
                };
            return listPt;
        }

        /// <summary>
        /// True when the platform is on or above every vertex, or on or below every vertex, so it
        /// never strictly crosses the polygon. Example: platform Z 10 and vertices at 8, 9 and 10
        /// give differences 2, 1 and 0, all non-negative. An empty sequence also returns true.
        /// </summary>
        private static bool NoNeedIntersectionLine(IEnumerable<Point3D> mesh, Plane3D platform)
        {
            return mesh.All(msh => platform.GetZ((PointD)msh) - msh.Z >= 0) ||
                   mesh.All(msh => platform.GetZ((PointD)msh) - msh.Z <= 0);
        }

        public MeshWithPlatForm CalCutFill(Polygon3D mesh, Plane3D platform)
        {
            try
            {
                MeshWithPlatForm cutfillResult = new MeshWithPlatForm
                {
                    TerrainPoly = mesh,
                    Platform = platform
                };

                //Check the whether needing the intersection line to construct the polyhedra obj.
                if (NoNeedIntersectionLine(mesh, platform))
                {
                    // The polygon lies on one side of the platform, so it forms a single
                    // polyhedron, stored under its own cut-or-fill key.
                    var constPolyHedraObj = ConstructPolyHedraObj(mesh.PtList, platform);
                    cutfillResult.PolyHedraList[constPolyHedraObj.Key.CutOrFill] = constPolyHedraObj.Value;
                    return cutfillResult;
                }
                
                // The polygon's plane meets the platform in a line, and Intersect then finds where
                // that line crosses the polygon within Epsilon.Value.
                Line3D intersectionLine = GenerateIntersectLine(mesh.Plane(), platform);
                List<Point3D> listIntersect = mesh.Intersect(intersectionLine, Epsilon.Value);
                // Zero or one crossing means the line misses or only touches the polygon, so it is
                // again handled as a single polyhedron.
                if (listIntersect.Count <= 1)
                {
                    var constPolyHedraObj = ConstructPolyHedraObj(mesh.PtList, platform);
                    cutfillResult.PolyHedraList[constPolyHedraObj.Key.CutOrFill] = constPolyHedraObj.Value;
                    return cutfillResult;
                }

                cutfillResult = FindCutFillWithIntersect(mesh, platform, listIntersect);
                
                
                return cutfillResult;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        private MeshWithPlatForm FindCutFillWithIntersect2 (Polygon3D mesh, Plane3D platform, List<Point3D> intersectedPts )
        {
            MeshWithPlatForm cutfillResult = new MeshWithPlatForm
            {
                TerrainPoly = mesh,
                Platform = platform
            };
            
            // Maps the polygon into a 2D orthonormal frame so the cut can be done in 2D; polyMap
            // keeps the transform needed to recover 3D points later.
            Polygon3DOrthonomal polyMap = new Polygon3DOrthonomal(mesh.PtList);
            var originalPolygonMapped = polyMap.FindOrthornomalPoly();

            // Only the first two crossing points define the cutting line; CalCutFill calls this
            // only with at least two.
            var intersectionLine =
                new LineD(polyMap.FindOrthornomalPt(intersectedPts[0]), polyMap.FindOrthornomalPt(intersectedPts[1]));
            
            var cutPolygon = new CGAPINet.CutPolygon(originalPolygonMapped, intersectionLine);
            var allPolygon = cutPolygon.GetAllPolygons();

            foreach (var eachPie in allPolygon)
            {
                foreach (var p in eachPie)
                {
                    // Each piece's exterior ring is mapped back through the same transform, so its
                    // vertices lie on the original polygon's plane before being paired with the
                    // platform.
                    var recovered = polyMap.RecoverPtInOriginalSpace(p.Exterior.PointList);  
                    var constPolyHedraObj = ConstructPolyHedraObj(recovered, platform);
                    cutfillResult.PolyHedraList[constPolyHedraObj.Key.CutOrFill] = constPolyHedraObj.Value;
                }
            }
            return cutfillResult;
        }


        private MeshWithPlatForm FindCutFillWithIntersect(Polygon3D mesh, Plane3D platform, List<Point3D> intersectedPts)
        {
            return FindCutFillWithIntersect2(mesh, platform, intersectedPts);
        }

        
        //Find the points where the intersection line crosses the lines of original mesh.
        private static List<Point3D> GetIntersectedPts(Plane3D mesh, Line3D intersectionLine)
        {
            // outpost1 is written by the Where predicate and read by the ToDictionary selector.
            // Because LINQ streams each edge through both in turn, each edge is interpolated with
            // its own intersection parameter.
            double outpost1 = 0.0;
            double outpost2 = 0.0;
            List<Point3D> intersectedPts = mesh.Lines.Where(line => Line3D.Intersection(line, intersectionLine, out outpost1, out outpost2))
                .ToDictionary(line => line, line => line.Interpolate(outpost1)).Values.Distinct(new Point3D2DComparer(0)).ToList();
            return intersectedPts;
        }

        //Merge the 3D points into a Dictionary container that is unified with the 2D points with rounding off the double precision to zero 
        private static Dictionary<PointD, double> CreateMapPoints(Plane3D mesh, List<Point3D> addAdditionalPts)
        {
            // Starts from the mesh vertices keyed by XY. An added point at an existing XY must
            // agree in Z after rounding to whole units: 12.4 and 11.6 both round to 12 and pass,
            // while 12.4 and 12.6 give 12 and 13 and throw.
            var meshPts3DCutLine = MapFrom3DTo2D(mesh.PointList);
            foreach (var pt in MapFrom3DTo2D(addAdditionalPts))
            {
                if (meshPts3DCutLine.ContainsKey(pt.Key))
                {
                    if (Math.Round(meshPts3DCutLine[pt.Key], 0) != Math.Round(pt.Value, 0))
                    {
                        throw new Exception("Z value not consistent");
                    }
                }
                else
                {
                    meshPts3DCutLine.Add(pt.Key,pt.Value);
                }
            }
            return meshPts3DCutLine;
        }

        internal static bool OnSamePlatform(Plane3D platform, List<Point3D> meshPoint)
        {
            // Copies the mesh points so the caller's list is left unchanged before the platform
            // vertices are appended.
            List<Point3D> transfuse = new List<Point3D>(meshPoint);
            transfuse.AddRange(platform.PointList);
            // True only when every Z rounds to the same whole number; for example, 9.8, 10.2 and
            // 10.4 all round to 10.
            return transfuse.Select(pt => pt.Z).Distinct(DoubleComparer.CreateDoubleComparer()).Count() == 1;
        }

        /// <summary>
        /// Treats doubles as equal when they round to the same whole number, and hashes the rounded
        /// value so equal values share a hash. Math.Round defaults to banker's rounding, so 9.5 and
        /// 10.5 both become 10.
        /// </summary>
        private class DoubleComparer : IEqualityComparer<double>
        {
            private const int RoundNumber = 0;
            public static DoubleComparer CreateDoubleComparer()
            {
                return new DoubleComparer();
            }
            public bool Equals(double x, double y)
            {
                return Math.Round(x, RoundNumber) == Math.Round(y, RoundNumber);
            }

            public int GetHashCode(double obj)
            {
                return Math.Round(obj, RoundNumber).GetHashCode();
            }
        }


        private class NormalPolyHedraConstructor : IPolyHedraConstructor
        {
            public KeyValuePair<CutPolyhedra, double> ConstructPolyHedraObj(List<Point3D> meshPoints, Plane3D platform)
            {
                NormalPolyHedraConstruction normalConstruction = new NormalPolyHedraConstruction(meshPoints, platform);
                return normalConstruction.Construct();
            }
        }

        /// <summary>
        /// Routes through PolyHedraConstructor so the construction can be replaced without touching
        /// the splitting logic.
        /// </summary>
        internal KeyValuePair<CutPolyhedra, double> ConstructPolyHedraObj(List<Point3D> meshPoints, Plane3D platform)
        {
            return PolyHedraConstructor.ConstructPolyHedraObj(meshPoints, platform);
        }


        /// <summary>
        /// Combines the mesh points with their vertical projections onto the platform, then returns
        /// the faces of that point cloud's convex hull with the hull's volume output.
        /// </summary>
        internal KeyValuePair<List<FaceIndex>, double> FindPolyhedraVolume(List<Point3D> meshPoints, Plane3D platform)
        {
            List<Point3D> platformPoint = new List<Point3D>(meshPoints);
            PlaneInterpolation cutFillPlaneInterpolate = new PlaneInterpolation(platform);
            List<Point3D> intepolatedOntoPlane = cutFillPlaneInterpolate.Interpolation(meshPoints);
            platformPoint.AddRange(intepolatedOntoPlane);
            KeyValuePair<List<FaceIndex>, double> result = ConvHull(platformPoint.Distinct().ToList());
            return result;
        }

        //Get the convex hull of the 3D point list
        public KeyValuePair<List<FaceIndex>, double> ConvHull(List<Point3D> ptlist)
        {
            // Each hull element's node list becomes one FaceIndex; the wrapper reports the volume
            // through the out parameter.
            var convelist = CGAPIInteropWrapper.ConvexHull(ptlist, out double volume).
                Elements.Select(e => new FaceIndex(e.NodeList)).ToList();
            return new KeyValuePair<List<FaceIndex>, double>(convelist, volume);
        }

        public PolygonD Get2DBoundary(List<Point3D> pt3DList)
        {
            // Drops Z and takes the 2D hull as edges; GetBound keeps each edge's first index to
            // rebuild the vertex ring.
            var pts2D = pt3DList.ConvertTo2D();
            return GetBound(ConvHull(pts2D).Key, pts2D);
        }
        private static PolygonD GetBound(IEnumerable<FaceIndex> faces, List<PointD> pointList)
        {
            // The edges come as (previous, current) index pairs starting with the closing edge. So
            // hull A, B, C yields (C,A), (A,B), (B,C) and the polygon C, A, B, which is the same
            // ring rotated.
            return new PolygonD(faces.Select(faceIndex => pointList[faceIndex.NodeIndex[0]]).ToList());
        }
        public KeyValuePair<PolygonD, double> ConvexHull(List<PointD> ptlist)
        {
            var polyhedra = CGAPIInteropWrapper.ConvexHull(ptlist, out double volume);
            return new KeyValuePair<PolygonD, double>(new PolygonD(polyhedra), volume);
        }


        [Obsolete("Replace with ConvexHull(List<PointD>)")]
        public KeyValuePair<List<FaceIndex>, double> ConvHull(List<PointD> ptlist)
        {
            // Converts the hull polygon back to index pairs into ptlist, starting from the last
            // vertex so the first pair is the closing edge. IndexOf returns the first match, so
            // repeated input points map to their first occurrence, and a vertex absent from ptlist
            // gives -1.
            var convelist = ConvexHull(ptlist);
            var faceIndex = new List<FaceIndex>();
            var polygon = convelist.Key;
            var prevPoint = polygon.Last();
            foreach (var point in polygon)
            {
                faceIndex.Add(new FaceIndex(new[] { ptlist.IndexOf(prevPoint), ptlist.IndexOf(point) }));
                prevPoint = point;
            }
            return new KeyValuePair<List<FaceIndex>, double>(faceIndex, convelist.Value);
        }

        //Mapping of the 3D Points into 2D and return the 3D points from the dictionary container of 2D to recover the 3D points
        internal static List<Point3D> ReconstructTo3D(Dictionary<PointD, double> ptDic, List<PointD> ptList)
        {
            try
            {
                List<Point3D> pt3DList = new List<Point3D>();
                // Every XY must be a key in ptDic under that dictionary's comparer, otherwise the
                // indexer throws KeyNotFoundException.
                ptList.ForEach(pt => pt3DList.Add(new Point3D(pt.X, pt.Y, ptDic[pt])));
                return pt3DList;
            }
            catch (Exception)
            {
                throw;
            }
        }
        internal static Dictionary<PointD, double> MapFrom3DTo2D(List<Point3D> ptList)
        {
            try
            {
                // Keys hold XY only and are compared with PointDEqualityComparer(0);
                // Dictionary.Add throws ArgumentException when two input points share a key.
                Dictionary<PointD, double> map2D = new Dictionary<PointD, double>(new PointDEqualityComparer(0));

                ptList.ForEach(pt => map2D.Add(new PointD(pt.X, pt.Y), pt.Z));

                return map2D;
            }
            catch (Exception)
            {     
                throw;
            }
        }

        
    }
}
