/*
 * Builds terrain surfaces by handing the boundary and the platform openings to
 * InterpolateEngineRun.GenSurface. The outer surface is made with the merged platform exteriors as
 * holes. Each merged interior ring that is large enough is made as a separate surface with no
 * holes. The class is marked obsolete with the error flag set, so any code that references it
 * fails to compile.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.Controller
{

    [System.Obsolete("no longer be in used, I hope", true)]
    public class MatlabMeshTerrainGeneration : ITerrainGeneration
    {
        public MatlabMeshTerrainGeneration(List<Geometry.Point3D> scatteredPoints,
                                     List<IPlatform> platforms,
                                     string interpolationTechnique)
        {
            SurveyorPoints = scatteredPoints;
            // Platform outlines are stored counter-clockwise before they are merged.
            Holes = platforms.Select(pl => pl.PolyBound().ReturnCounterClockWise()).ToList();

            var cfAlgo = new CutFillAlgo();
            Boundary = cfAlgo.Get2DBoundary(SurveyorPoints).Scale(InterpolationConstant.BoundaryScale(interpolationTechnique));
            // The technique name always runs on the Native engine here.
            InterpolationTechnique = new InterpolationParams(Parameters.EngineEnum.Native, interpolationTechnique);
            // One segment per edge leaves each platform edge at its two end points, with nothing
            // added between them.
            PlatformEdgePts = 1;

        }

        public List<ElementCoordinate3D> GenSurface()
        {
            // GridStep is not set by the constructor, so it reaches the engine as 0 unless a
            // caller assigns it first.
            var iterpolateParams = new InterpolateEngineRun(SurveyorPoints)
            { InterpolateTech = InterpolationTechnique, GridStep = GridStep };

            return GetAllTerrain(iterpolateParams);

        }
        public int PlatformEdgePts { get; set; }
        private void CheckIntersectPlatforms(ElementCoordinate3D elementCoordinate3Ds, Element element)
        {
            var elePoly = elementCoordinate3Ds.GetElementPoly(element);
        }

        private List<ElementCoordinate3D> GetAllTerrain(InterpolateEngineRun interpolateEngineRun)
        {

            var unionPolyHoles = CGAPIInteropWrapper.PolygonUnion(Holes);

            var elementCoordinates = new List<ElementCoordinate3D>()
            {
                interpolateEngineRun.GenSurface(Boundary, unionPolyHoles.Select(platform => GenMorePoints(platform.Exterior, PlatformEdgePts)).ToList())
            };
            // Interior rings smaller than 0.1% of the boundary area are skipped. With a boundary
            // of 1,000,000, any ring under 1000 produces no surface.
            elementCoordinates.AddRange(
                unionPolyHoles.SelectMany(terrain => terrain.Interiors)
                               .Where(terrain => (terrain.Area / Boundary.Area) >= 0.001)
                              .Select(terrain => interpolateEngineRun.GenSurface(terrain, new List<PolygonD>())));

            return elementCoordinates;


        }

        /// <summary>
        /// Same edge-by-edge densifying as GetPointsBySegment, but the result is returned as a
        /// PolygonD so it can serve as a hole.
        /// </summary>
        private static PolygonD GenMorePoints(PolygonD polygonD, int nSegments)
        {
            var Ptlist = new List<PointD>();
            for (int i = 0; i < polygonD.PCount; i++)
            {
                var cStPt = polygonD[i];
                var cEndPt = polygonD[(i + 1) % polygonD.PCount];
                LineD l1 = new LineD(cStPt, cEndPt);
                var additionalPoints = GetPointsBySegment(l1, nSegments);
                Ptlist.AddRange(additionalPoints.SkipWhile((pt, ii) => ii == additionalPoints.Count - 1));
            }

            return new PolygonD(Ptlist);
        }

        /// <summary>
        /// Yields nSegment + 1 points from the start to EndPoint, spaced length / nSegment apart.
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

        public InterpolationParams InterpolationTechnique { get; private set; }
        public List<Geometry.Point3D> SurveyorPoints { get; private set; }

        public PolygonD Boundary { get; private set; }
        public List<PolygonD> Holes { get; private set; }
        public int GridStep { get; set; }
    }
}
