/*
 * Builds a triangulated terrain surface from survey points with the Eyeshot mesher, leaving
 * platform footprints as openings. The constructor fixes the scaled boundary and the platform
 * outlines. GenSurface merges overlapping outlines, meshes the outer region around them, and
 * meshes each enclosed inner region on its own. For each mesh, GetElemCoord interpolates heights
 * at the vertices and removes vertices whose height stays NaN, along with every triangle that uses
 * them. PlatformEdgePts and GridStep should be set before GenSurface, because both shape the mesh.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Parameters;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Triangulation;
using IndexTriangle = devDept.Geometry.IndexTriangle;
using Point3D = DALSARIO.Geometry.Point3D;
using devDept.Geometry;
using System;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public class EyeshotMeshTerrainGeneration : ITerrainGeneration
    {
        public int GridStep { get; set; }

        public EyeshotMeshTerrainGeneration(List<Point3D> scatteredPoints,
                                          List<IPlatform> platforms,
                                          InterpolationParams interpolationTechnique)
        {
            UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");

            SurveyorPoints = scatteredPoints;
            Holes = platforms.Select(plt => plt.PolyBound()).ToList();
            InterpolationTechnique = interpolationTechnique;
            var cfAlgo = new CutFillAlgo();
            // The boundary is the 2-D outline CutFillAlgo derives from the survey points, enlarged
            // by a factor that depends on the interpolation technique.
            Boundary = cfAlgo.Get2DBoundary(SurveyorPoints).Scale(
                        InterpolationConstant.BoundaryScale(interpolationTechnique.Technique));
            GridStep = 50;
        }

        public InterpolationParams InterpolationTechnique { get; private set; }

        public List<Point3D> SurveyorPoints { get; private set; }

        public PolygonD Boundary { get; private set; }

        public List<PolygonD> Holes { get; private set; }

        /// <summary>
        /// Target triangle edge length, scaled to the boundary's size: an area of 1,000,000 gives
        /// sqrt 1000, which divided by the default GridStep of 50 is 20.
        /// </summary>
        public double ElementSize => Math.Sqrt(Boundary.Area) / GridStep;

        /// <summary>
        /// Number of segments each platform edge is split into before it becomes a hole curve. The
        /// constructor does not set it, so it starts at 0.
        /// </summary>
        public int PlatformEdgePts { get; set; }

        /// <summary>
        /// Outer mesher curve: the boundary in counter-clockwise order at z = 0, closed by
        /// repeating its first point.
        /// </summary>
        private devDept.Eyeshot.Entities.ICurve CreateBoundaryCurve()
        {
            var ptList = Boundary.ReturnCounterClockWise().Select(pt => new devDept.Geometry.Point3D(pt.X, pt.Y, 0)).ToList();
            ptList.Add(ptList[0]);
            return new LinearPath(ptList);

        }

        /// <summary>
        /// The first entry in the result is the terrain around all platforms. Each further entry is
        /// one interior ring of a merged platform outline, meshed with no holes.
        /// </summary>
        public List<ElementCoordinate3D> GenSurface()
        {
            // Overlapping platform outlines are merged first, so the mesher gets non-overlapping
            // hole curves.
            var unionPolyHoles = CGAPIInteropWrapper.PolygonUnion(Holes);
            var holesBoundary = unionPolyHoles
                .Select(polyHoles => GenMorePoints2(polyHoles.Exterior.ReturnClockWise().Distinct().ToList(), PlatformEdgePts)).ToArray();

            var boundaryCurve = CreateBoundaryCurve();
            var triMesh = new devDept.Eyeshot.Triangulation.Mesher(boundaryCurve, holesBoundary, ElementSize);
            var elementCoordinates = new List<ElementCoordinate3D>();

            var ec3D = GetElemCoord(triMesh);

            elementCoordinates.Add(ec3D);

            foreach (var polyHoles in unionPolyHoles)
            {
                foreach (var polygonD in polyHoles.Interiors)
                {
                    var delaunay = new devDept.Eyeshot.Triangulation.Mesher(GenMorePoints2(polygonD.ReturnCounterClockWise().Distinct().ToList(), PlatformEdgePts),
                                                                            new List<ICurve>(), ElementSize);
                    var ec3D2 = GetElemCoord(delaunay);
                    elementCoordinates.Add(ec3D2);
                }
            }
            return elementCoordinates;

        }

        /// <summary>
        /// Triangulates, then interpolates a Z value for every mesh vertex from SurveyorPoints. The
        /// triangle indices therefore keep pointing into the same vertex order until OldNewPtRef
        /// compacts them.
        /// </summary>
        private ElementCoordinate3D GetElemCoord(devDept.Eyeshot.Triangulation.Mesher delaunay)
        {
            delaunay.Triangulate(out devDept.Geometry.Point3D[] triPoints, out var triangulation);

            // interpolation
            var iterpolateParams = new InterpolateEngineRun(SurveyorPoints) { GridStep = GridStep, InterpolateTech = InterpolationTechnique };
            List<PointD> re2dPts = triPoints.Select(pt => new PointD(pt.X, pt.Y)).ToList();
            var zList = iterpolateParams.Interpolate3DPoint(re2dPts);

            // With the Native engine, a vertex the chosen technique leaves NaN is interpolated
            // again on its own with "linear". Any NaN that remains is dropped by OldNewPtRef.
            if (InterpolationTechnique.Engine == EngineEnum.Native)
            {
                iterpolateParams.InterpolateTech = new InterpolationParams(InterpolationTechnique.Engine, "linear");
                for (int i = 0; i < zList.Count; i++)
                {
                    if (double.IsNaN(zList[i]))
                    {
                        zList[i] = iterpolateParams.Interpolate3DPoint(re2dPts[i]);
                    }
                }
            }

            var re3DPts = Construct3D(re2dPts, zList);
            var elements = ConvertToElement(triangulation);
            var ele3D = OldNewPtRef(re3DPts, elements);

            return ele3D;
        }

        /// <summary>
        /// Maps each original index whose Z is a number to its point. NaN points are left out.
        /// </summary>
        private BiDictionary<int, Point3D> PtIndexRef(List<Point3D> ptList)
        {
            var bdict = new BiDictionary<int, Point3D>();
            for (int i = 0; i < ptList.Count; i++)
            {
                if (!double.IsNaN(ptList[i].Z)) bdict.Add(i, ptList[i]);

            }
            return bdict;
        }
        /// <summary>
        /// Gives each point with a numeric Z a new index counting from 0 in order. For Z values [1,
        /// NaN, 2, 3] the map is 0→0, 2→1, 3→2.
        /// </summary>
        private static BiDictionary<int, int> PtIndexRef2(List<Point3D> ptList)
        {
            var bdict = new BiDictionary<int, int>();
            var count = 0;
            for (int i = 0; i < ptList.Count; i++)
            {
                if (!double.IsNaN(ptList[i].Z)) bdict.Add(i, count++);
            }
            return bdict;
        }
        /// <summary>
        /// Drops every triangle that touches a NaN-height vertex, then renumbers the remaining
        /// triangles. Example: Z values [1, NaN, 2, 3] put index 1 in nanList. Triangle (0,1,2) is
        /// removed, and (0,2,3) becomes (0,1,2). Coordinates keep only the non-NaN points, in their
        /// original order, so the new indices line up with them.
        /// </summary>
        private static CGAPINet.ElementCoordinate3D OldNewPtRef(List<Point3D> originalList,
                                                                List<CGAPINet.Element> originalElementList)
        {


            var nanList = new List<int>();
            for (int i = 0; i < originalList.Count; i++)
            {
                if (double.IsNaN(originalList[i].Z)) nanList.Add(i);

            }



            var finalElementList = originalElementList.Where(element => element.NodeList.Intersect(nanList).Count() == 0).ToList();

            var md2NewIndex = PtIndexRef2(originalList);
            var elementList = new List<CGAPINet.Element>();
            for (int i = 0; i < finalElementList.Count; i++)
            {
                var element = finalElementList[i];
                elementList.Add(new Element(new int[]{
                    md2NewIndex.GetByFirst(element[0]),
                     md2NewIndex.GetByFirst(element[1]),
                     md2NewIndex.GetByFirst(element[2])}));

            }

            var pts = new List<Point3D>();
            for (int i = 0; i < originalList.Count; i++)
            {
                if (!double.IsNaN(originalList[i].Z))
                    pts.Add(originalList[i]);

            }
            return new ElementCoordinate3D()
            {
                Coordinates = pts,
                Elements = elementList
            };

        }

        /// <summary>
        /// Applies the same NaN filter as OldNewPtRef but keeps the original vertex indices.
        /// </summary>
        private static List<Element> ConstructSanitizedElement(List<Point3D> ptList3D, List<Element> elementList)
        {
            var nanList = new List<int>();
            for (int i = 0; i < ptList3D.Count; i++)
            {
                if (double.IsNaN(ptList3D[i].Z)) nanList.Add(i);

            }
            return elementList.Where(element => element.NodeList.Intersect(nanList).Count() == 0).ToList();

        }
        /// <summary>
        /// Walks every edge, including the closing edge from the last point back to the first
        /// through the modulo, and samples points along each one at a spacing of edge length
        /// divided by nSegments.
        /// </summary>
        private static devDept.Geometry.Point3D[] GenMorePoints(devDept.Geometry.Point3D[] pts, int nSegments)
        {
            var Ptlist = new List<devDept.Geometry.Point3D>();
            for (int i = 0; i < pts.Length; i++)
            {
                var cStPt = pts[i];
                var cEndPt = pts[(i + 1) % pts.Length];
                Line l1 = new Line(cStPt, cEndPt);
                double lSegment = l1.Length() / nSegments;
                var additionalPoints = l1.GetPointsByLength(lSegment);
                Ptlist.AddRange(additionalPoints.SkipWhile((pt, ii) => ii == additionalPoints.Length - 1));


            }

            return Ptlist.ToArray();


        }

        /// <summary>
        /// Returns nSegment + 1 points: the start, evenly spaced interior points, and EndPoint. A
        /// length of 10 with nSegment 2 gives points at distances 0, 5 and 10.
        /// </summary>
        private static List<PointD> GetPointsBySegment(LineD l1, int nSegment)
        {
            var lSegment = l1.Length / nSegment;
            var orgList = new List<PointD>();
            for (int j = 0; j < nSegment; j++)
            {
                var pt = l1.Interpolate_Abs(j * lSegment);
                orgList.Add(pt);
            }
            orgList.Add(l1.EndPoint);
            return orgList;
        }
        /// <summary>
        /// Densifies a closed ring edge by edge. The modulo makes the last point connect back to
        /// the first.
        /// </summary>
        private static List<PointD> GenMorePoints(List<PointD> polygonD, int nSegments)
        {
            var Ptlist = new List<PointD>();


            for (int i = 0; i < polygonD.Count(); i++)
            {
                var cStPt = polygonD[i];
                var cEndPt = polygonD[(i + 1) % polygonD.Count];
                LineD l1 = new LineD(cStPt, cEndPt);
                var additionalPoints = GetPointsBySegment(l1, nSegments);
                Ptlist.AddRange(additionalPoints.SkipWhile((pt, ii) => ii == additionalPoints.Count - 1));
            }

            return Ptlist;


        }
        /// <summary>
        /// Turns a densified ring into an Eyeshot LinearPath at z = 0, after duplicate points are
        /// removed.
        /// </summary>
        private static ICurve GenMorePoints2(List<PointD> polygonD, int nSegments)
        {
            var cvpt = new LinearPath(new PolygonD(GenMorePoints(polygonD, nSegments)).Distinct().ToList().Select(inter =>
                new devDept.Geometry.Point3D(inter.X, inter.Y, 0)).ToList());
            return cvpt;


        }

        /// <summary>
        /// Lays a GridStep × GridStep lattice from the left-bottom corner of the bounding
        /// rectangle. With a width of 100 and GridStep 50, x runs from Left to Left + 98 in steps
        /// of 2. Only points inside the polygon and outside every hole are kept.
        /// </summary>
        private devDept.Geometry.Point3D[] GenerateFixPoints(PolygonD polygonD, List<PolygonD> holes)
        {
            var ptList = new List<devDept.Geometry.Point3D>();
            var rect = polygonD.RectBound();

            var dx = rect.Width / GridStep;
            var dy = rect.Height / GridStep;
            for (int i = 0; i < GridStep; i++)
            {
                for (int j = 0; j < GridStep; j++)
                {
                    var pt = new PointD(rect.Left + i * dx, rect.Bottom + j * dy);
                    if (!polygonD.Contains(pt)) continue;
                    if (holes.All(hole => !hole.Contains(pt)))
                        ptList.Add(new devDept.Geometry.Point3D(pt.X, pt.Y, 0));
                }
            }
            return ptList.Distinct().ToArray();

        }

        /// <summary>
        /// Copies each triangle's three vertex indices in the same order, so they still index the
        /// mesher's point array.
        /// </summary>
        private static List<CGAPINet.Element> ConvertToElement(IndexTriangle[] dt)
        {
            return dt.Select(ptIndex =>
                    new Element(new int[]{ptIndex.V1,
                                          ptIndex.V2,
                                          ptIndex.V3})).ToList();
        }

        /// <summary>
        /// Pairs the points and the heights by position, so zList needs at least as many entries as
        /// ptList.
        /// </summary>
        private static List<Point3D> Construct3D(List<PointD> ptList, List<double> zList)
        {
            var re2d = new List<Point3D>();
            for (int i = 0; i < ptList.Count; i++)
            {
                re2d.Add(new Point3D(ptList[i].X, ptList[i].Y, zList[i]));
            }
            return re2d;
        }


    }
}
