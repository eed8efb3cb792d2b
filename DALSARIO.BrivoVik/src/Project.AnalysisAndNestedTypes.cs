/*
 * Holds the project's file-extension constants, nested helper types for platforms, road-string
 * intersections and cut lines, and the analysis entry point. Analyze picks a mesh method from the
 * parameters, prepares the zone, and runs a Verification. If verification passes, it copies slope
 * parameters into ZoneCutFill and generates cut and fill. When generation fails, GetOffendingLines
 * rebuilds the terrain boundary and maps road geometry lying outside it back to construction
 * lines, which are named in the status message. ResetAnalysisResult clears the cached analysis
 * state, and genPlatform rebuilds a platform on a snapped boundary.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Framework.Interface;
using DALSARIO.CGAPINet;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using gstar = DALSARIO.Utilities;
using System.Linq;
using System.Xml.Linq;
using RoadSpec = DALSARIO.RenviTra.Engine.IRoadSpec;
using Platform = DALSARIO.EW3D.EWData.Platform;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
        #region 

        private static string CurrentFileVersion = "2.0";

        /// <summary>
        /// Extension name of road project which format is xml.
        /// </summary>
        public static readonly string ProjExt = ".mroad";

        /// <summary>
        /// Extension name of road project's parameter which format is xml.
        /// </summary>
        public static readonly string ParamExt = ".rdparam";

        /// <summary>
        /// Extension name of road project's analysis result which format is binary.
        /// </summary>
        public static readonly string ResultExt = ".mroadres";

        /// <summary>
        /// Extension name of road platform result file which is use in road sharing work.
        /// This format is xml.
        /// </summary>
        public static readonly string RoadPlatformSharingExt = ".rps";

        /// <summary>
        /// Undo, Redo Count of Project.
        /// </summary>
        public static readonly int UndoRedoCount = 21;

        #endregion

        #region Platform
        
        /// <summary>
        /// Wraps a RoadPlatform for a quad tree. Bounds is computed once in the constructor and
        /// BoundsChanged has empty accessors, so the tree is never told about later edits to the
        /// platform's polygon.
        /// </summary>
        private class PlatformQuadObject : IQuadObject
        {
            public readonly RoadPlatform Platform;
            public readonly ImmutablePolygonD Poly;

            public PlatformQuadObject(RoadPlatform platform)
            {
                Platform = platform;
                // The platform polygon must be convertible to PolygonD; the same value feeds both
                // the immutable polygon and the bounding rectangle.
                var rm = (PolygonD)Platform.Polygon;
                Poly = new ImmutablePolygonD(rm);
                Bounds = rm.RectBound();
            }

            public RectangleD Bounds { get; private set; }
            // ReSharper disable once EventNeverSubscribedTo.Local
            public event EventHandler BoundsChanged { add { } remove { } }
        }
        /// <summary>
        /// Pairs a road string with the point and position where it was intersected; setters are
        /// internal, so only code in this assembly fills it.
        /// </summary>
        public sealed class IntersectedRoadString
        {
            public RoadString AffectedString { get; internal set; }
            public Point3D IntersectionPoint { get; internal set; }
            public double IntersectionPos { get; internal set; }
        }

        /// <summary>
        /// Orders (intersection, source segment index, destination segment index) tuples by
        /// fitness, smaller first, so an ascending sort puts the best candidate at the front. Item2
        /// and Item3 must be valid indices into the two lists given to the constructor.
        /// </summary>
        public class BestIRsPointComparer : IComparer<Tuple<IntersectedRoadString, int, int>>
        {
            private IList<LineD> srcLength;
            private IList<LineD> dstLength;

            public BestIRsPointComparer(IList<LineD> srcLnSgms, IList<LineD> dstLnSgms)
            {
                srcLength = srcLnSgms;
                dstLength = dstLnSgms;
            }

            /// <summary>
            /// Fitness is the sum of the absolute perpendicular distances to both segments; for
            /// example distances 0.2 and -0.5 give 0.7, and 0 means the point lies on both lines.
            /// </summary>
            private double FitnessValue(PointD ptOnLine, LineD src, LineD dest)
            {
                return Math.Abs(src.PendDistToLine(ptOnLine)) + Math.Abs(dest.PendDistToLine(ptOnLine));
            }

            #region IComparer<IntersectedRoadString> Members

            public int Compare(Tuple<IntersectedRoadString, int, int> x, Tuple<IntersectedRoadString, int, int> y)
            {
                var xSrc = srcLength[x.Item2];
                var xDst = dstLength[x.Item3];
                // The intersection point is converted to PointD before measuring against the plan
                // segments.
                var xFV = FitnessValue((PointD)x.Item1.IntersectionPoint, xSrc, xDst);
                var ySrc = srcLength[y.Item2];
                var yDst = dstLength[y.Item3];
                var yFV = FitnessValue((PointD)y.Item1.IntersectionPoint, ySrc, yDst);
                // Exact double comparison: only identical fitness values compare as equal.
                if (xFV == yFV)
                    return 0;
                if (xFV > yFV)
                    return 1;
                return -1;
            }

            #endregion
        }

        #endregion 

        #region Analyse methods

        /// <summary>
        /// Checks the project input, then generates cut and fill. State is set to Fail on
        /// any failure and Analyzed on success, and status is empty only on success.
        /// </summary>
        public VerificationEnum Analyze(out string status)
        {
            var zone = GetZone();
            // Only a TIN parameter selects TIN; every other meshing choice falls back to the
            // normal mesh method.
            var meshMethod = Parameter.EW3DAnalysis.MeshMethod == Parameters.EW3D.MeshingMethod.TIN
                ? ZoneCutFill.CalculationMethod.TIN
                : ZoneCutFill.CalculationMethod.NormalMeshMethod;
            // Runs before the Verification is built, which takes ZoneCutFill.TerrainMesh as an
            // input.
            prepAnalysis(zone, meshMethod);
            var verification = new Verification(zone, ZoneCutFill.TerrainMesh, 0,
                Parameter.EW3DAnalysis.GetInterpolationTechnique(), 
                meshMethod, false, Parameter.EW3DAnalysis.EnableAutoSlope);
            verification.Verify();
            // Only these three results stop the analysis; any other verification result continues
            // on to generation.
            switch (verification.VerifyResult)
            {
                case VerificationEnum.PlatformOutsideSurveyorPoint:
                case VerificationEnum.IncompletePlatform:
                case VerificationEnum.InvalidPlatform:
                    status = verification.VerifyStatus;
                    State = ProjectStateEnum.Fail;
                    return verification.VerifyResult;
            }
            // Typical-slope parameters are copied into ZoneCutFill before Generate so each run
            // uses the current project settings.
            ZoneCutFill.RayInterval = Parameter.EW3DTypicalSlope.ProjectionLineInterval;
            ZoneCutFill.MaxRayNumber = Parameter.EW3DTypicalSlope.ProjectionLineMaxIntervalPerEdge;
            ZoneCutFill.MaxSlopeLength = Parameter.EW3DTypicalSlope.MaxSlopeLength;
            ZoneCutFill.BermDrainType = Parameter.EW3DTypicalSlope.DrainType;
            ZoneCutFill.Generate();
            if (ZoneCutFill.Status != AnalysisStatus.Success)
            {
                // Each road becomes "mark (line marks)". Worked example: one entry "R1 (L1, L2)"
                // gives "R1 (L1, L2) is not located ... mentioned road", and entries A, B, C give
                // "A, B and C are ... roads". With no entries the text starts empty and uses the
                // plural forms.
                var results = GetOffendingLines();
                var faultLnSgmnts =
                    results.Select(r => r.Key.Mark + " (" + string.Join(", ", r.Value.Select(p => p.Mark)) + ")")
                        .ToArray();
                bool oneValue = faultLnSgmnts.Length == 1;
                string concatenate = faultLnSgmnts.Length < 3
                    ? string.Join(" and ", faultLnSgmnts)
                    : string.Join(", ", faultLnSgmnts.Take(faultLnSgmnts.Length - 1)) + " and " + faultLnSgmnts.Last();
                status = string.Format("{0} {1} not located within the terrain boundary. Please adjust mentioned {2} or provide more survey points.",
                                       concatenate,
                                       oneValue ? "is" : "are",
                                       oneValue ? "road" : "roads");
                State = ProjectStateEnum.Fail;
                // Any non-success generation status is reported as PlatformOutsideSurveyorPoint,
                // and State is set to Fail.
                return VerificationEnum.PlatformOutsideSurveyorPoint;
            }
            status = string.Empty;
            State = ProjectStateEnum.Analyzed;
            return VerificationEnum.OK;
        }

        /// <summary>
        /// Lazy iterator. The terrain boundary comes from the zone's scattered points and is scaled
        /// for the normal mesh method, matching the interpolation technique in use. For each road,
        /// the centre geometry and every left and right offset geometry are tested against that
        /// boundary. Only roads with outside points are yielded, each with its distinct relevant
        /// construction lines.
        /// </summary>
        private IEnumerable<KeyValuePair<RoadString, IEnumerable<ConstructionLine>>> GetOffendingLines()
        {
            CutFillAlgo algo = new CutFillAlgo();
            var scatteredPoints = SurveyorPoints.List.Select(p => p.Point3D).ToList();
            PolygonD terrainBound = algo.Get2DBoundary(ZoneCutFill.Zone.ScatteredPoints);
            if (ZoneCutFill.CutFillMethod == ZoneCutFill.CalculationMethod.NormalMeshMethod)
            {
                terrainBound = terrainBound.Scale(InterpolationConstant.BoundaryScale(ZoneCutFill.InterpolateTech.Technique)); 
            }
           
            foreach (RoadString road in RoadStrings)
            {
                // Geometry sequences are chained with Concat, so nothing is materialised until the
                // containment test enumerates them.
                IEnumerable<GeometryItem> geom = road.GetGeometry(true);
                foreach (RoadOffsetBaseEx left in road.RoadOffsets2.GetLeftOffsets())
                {
                    geom = geom.Concat(road.GetCWGeometry(RoadOffsetDirection.Left, left));
                }
                foreach (RoadOffsetBaseEx right in road.RoadOffsets2.GetRightOffsets())
                {
                    geom = geom.Concat(road.GetCWGeometry(RoadOffsetDirection.Right, right));
                }
                IEnumerable<ConstructionLine> outlying = geom
                    .Where(points => !terrainBound.Contains(points.Point.ToPointD() * 1000)) //geom pts are in km
                    .SelectMany(point => GetRelevantLines(road, point.Chainage));
                // outlying is not materialised: Any() and the later Distinct() each enumerate it,
                // re-running the containment test and line lookup.
                if (outlying.Any())
                {
                    yield return new KeyValuePair<RoadString, IEnumerable<ConstructionLine>>(road, outlying.Distinct());
                }
            }
        }

        private static IEnumerable<ConstructionLine> GetRelevantLines(RoadString road, double dist)
        {
            var spec = road.GetPropertiesOnLine(dist);
            if (spec.IsCurve)
            {
                var curve = spec as HorzCurve;
                int idx = road.HorzCurves.IndexOf(curve);
                yield return road.HorzLines[idx];
                yield return road.HorzLines[(idx + 1) % road.HorzLines.Count];
            }
            else
            {
                yield return spec as ConstructionLine;
            }
        }

        /// <summary>
        /// Returns the project to State None and drops the cut-line dictionary, the platform cache,
        /// ZoneCutFill and every road's geometry cache, so the next analysis rebuilds them.
        /// </summary>
        public void ResetAnalysisResult()
        {
            State = ProjectStateEnum.None;
            cutlineDict = null;
            _platforms = null;
            if (ZoneCutFill != null)
            {
                ZoneCutFill = null;
            }
            foreach (RoadString roadString in RoadStrings)
            {
                roadString.ClearGeometryCache();
            }
        }

        #endregion 

        #region 平台处理

		/// <summary>
		/// Static, so one lock object is shared by every Project instance.
		/// </summary>
		private static object lckGenXSections = new object();

        /// <summary>
        /// Fewer than three points cannot enclose an area, so such a platform counts as incomplete.
        /// </summary>
        private bool isIncompletePlatform(Platform plat)
        {
            return plat.PtList.Count < 3;
        }

        /// <summary>
        /// Rebuilds a platform on a snapped boundary. snapEdgeMap gives, for each new edge, the
        /// index of the source edge whose per-edge data it inherits. For example, [0, 0, 2] yields
        /// cut/fill ratios [r0, r0, r2]; wall heights and slope designs follow the same mapping.
        /// Scalar properties are copied unchanged.
        /// </summary>
        private static Platform genPlatform(Platform platform, PolygonD snappedBoundary, List<int> snapEdgeMap)
        {
            List<CutFillRatio> cutFillRatio = platform.CutFillRatios;
            List<AutoSlopeLimitingInfo> slopeDesign = platform.SlopeDesigns;
            var startEndWallHeight = platform.WallHeight;
            Plane3D platformPlan = platformGetPlan(platform);
            // New vertex heights come from the plane fitted by platformGetPlan, which multiplies Z
            // by 1000 before fitting, so these heights are on that scaled basis.
            var newPtList = snappedBoundary.Select(pt => new Point3D(pt.X, pt.Y, platformPlan.GetZ(pt))).ToList();
            var platform11 = new Platform
            {
                Name = platform.Name,
                PavementThickness = platform.PavementThickness,
                PlatformType = platform.PlatformType,
                PtList = newPtList,
                CutFillRatios = snapEdgeMap.Select(snapEdgeIndex => cutFillRatio[snapEdgeIndex]).ToList(),
                WallHeight = snapEdgeMap.Select(wallHeightIndex => startEndWallHeight[wallHeightIndex]).ToList(),
                FixHeight = platform.FixHeight,
                SlopeDesigns = snapEdgeMap.Select(idx => slopeDesign[idx]).ToList(),
            };
            return platform11;
        }

        /// <summary>
        /// Fits a plane through the platform vertices, skipping points whose Z is double.MaxValue,
        /// double.MinValue or infinite so unset heights do not distort the fit. Only Z is
        /// multiplied by 1000; X and Y are passed through unchanged.
        /// </summary>
        private static Plane3D platformGetPlan(Platform platform)
        {
            Polygon3D poly = new Polygon3D(platform.PtList
                                                        .Where(pt => pt.Z != double.MaxValue
                                                                     && pt.Z != double.MinValue
                                                                     && !double.IsInfinity(pt.Z))
                                                        .Select(pt => new Point3D(pt.X, pt.Y, pt.Z * 1000))
                                                        .ToList());
            return poly.Plane();
        }


        #endregion//平台处理

        #region Cutline / Embankment

        /// <summary>
        /// Read-only public view of a cut line. Its fields are internal and default to Empty values
        /// until code in this assembly fills them.
        /// </summary>
        public class CutLineItem
        {
            internal LineD theLine = LineD.Empty;
            internal string id = string.Empty;
            internal PointD theCenterPt = PointD.Empty;

            #region public members

            public LineD Line
            {
                get { return theLine; }
            }

            public string ID
            {
                get { return id; }
            }

            public PointD CenterPt
            {
                get { return theCenterPt; }
            }

            public double Chainage { get; internal set; }

            #endregion//public members
        }

        #endregion
    }
}
