/*
 * Builds auto-slope sub-platforms for every platform in a zone. The constructors first reduce the
 * zone to a scaled 2D survey boundary, a triangulated terrain used for Z lookups, and a vertical
 * extent padded around all survey and platform heights. GenerateSubPlatform then runs a slope-out
 * pass and a slope-in pass over one shared merged platform mesh. It converts each pass's per-edge,
 * per-layer polygons into SubPlatform2 objects and adds them to one dictionary keyed by platform.
 * The settable tuning properties must be assigned before GenerateSubPlatform runs, because that
 * method is the only place that reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Communication;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeInV2;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.EW3D.EWEngine.Calc;
using static DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.EW3D.EWEngine.MeshManipulator;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    public class AutoslopeComputation : IAutoSlopeComputation<SubPlatform2>
    {
        private readonly bool _shouldOffset;
        /// <summary>
        /// Top of the vertical box: the highest non-NaN Z over survey points and all platform
        /// vertices, plus 50000. For example, a survey max of 120 and a platform max of 130 give
        /// 50130. Linq Max throws if the survey points or any platform have no non-NaN Z, or if the
        /// platform list is empty.
        /// </summary>
        private static double MaxZ(List<Point3D> surveyorPoints, List<Platform> platforms)
        {
            double pointMaxZ = surveyorPoints.Where(pt => !double.IsNaN(pt.Z)).Max(pt => pt.Z);
            double platMaxZ = platforms.Max(plat => plat.PtList.Where(pt => !double.IsNaN(pt.Z)).Max(pt => pt.Z));
            return Math.Max(pointMaxZ, platMaxZ) + 50000;
        }

        /// <summary>
        /// Bottom of the vertical box: the lower of the survey minimum and the platform minimum
        /// less 50000. For example, a survey min of 100 and a platform min of 80 give Math.Min(100,
        /// -49920) = -49920. The same empty-input exceptions apply as in MaxZ.
        /// </summary>
        private static double MinZ(List<Point3D> surveyorPoints, List<Platform> platforms)
        {
            double pointMinZ = surveyorPoints.Where(pt => !double.IsNaN(pt.Z)).Min(pt => pt.Z);
            double platMinZ = platforms.Min(plat => plat.PtList.Where(pt => !double.IsNaN(pt.Z)).Min(pt => pt.Z));
            return Math.Min(pointMinZ, platMinZ - 50000);
        }


        public PolyHoles SurveyorBoundary { get; private set; }

        public List<PolygonD> ZoneBoundary { get; private set; }

        public BoxShapeStruct BoxShapeInfo { get; private set; }

        public List<Platform> Platforms { get; private set; }

        internal ITerrainZValueFinder TerrainZValFinder { get; private set; }

        internal AutoSlopeLimitingInfo AutoSlopeLimitingInfo_ { get; private set; }

        /// <summary>
        /// Spacing between rays; it is passed unchanged to both slope passes.
        /// </summary>
        public double RayInterval { get; set; }

        public int MaxRayNumber { get; set; }

        /// <summary>
        /// Never set by the constructors, so it stays 0 unless assigned before GenerateSubPlatform.
        /// </summary>
        public int MaxSlopeLength { get; set; }

        /// <summary>
        /// Read only by the slope-in pass.
        /// </summary>
        public double SnapToPlatformAngleR { get; set; }

        public bool CentralizeJointInSlopes { get; set; }

        /// <summary>
        /// Takes the 2D hull of the zone's scattered points and scales it by the interpolation
        /// technique's boundary coefficient. A blank technique uses a coefficient of 1.0, so the
        /// outline stays unscaled.
        /// </summary>
        private static PolyHoles GetSurveyorBoundary(Zone zone, InterpolationParams interpolationtech)
        {
            CutFillAlgo geomAlgo = new CutFillAlgo();
            var boundaryScaleCoef = string.IsNullOrWhiteSpace(interpolationtech.Technique) ? 1.0 : InterpolationConstant.BoundaryScale(interpolationtech.Technique);
            var boundary = new PolyHoles(geomAlgo.Get2DBoundary(zone.ScatteredPoints).Scale(boundaryScaleCoef));
            return boundary;
        }

        /// <summary>
        /// When calculationMethod is the enum's zero value, a blank technique is passed, which
        /// keeps the survey boundary unscaled. Terrain triangulation still receives the caller's
        /// original technique.
        /// </summary>
        public AutoslopeComputation(Zone zone, CalculationMethod calculationMethod, int gridStep,
            int maxSurveyorPoint,
            InterpolationParams interpolationTechniques,
            AutoSlopeLimitingInfo autoSlopeLimitingInfo,
            SortedDictionary<int, List<EffectivePlatform>> effectivePlatform,
            double rayInterval,
            int maxRayNumber, bool shouldOffset)
            : this(GetSurveyorBoundary(zone,
                calculationMethod == 0
                    ? new InterpolationParams(interpolationTechniques.Engine, string.Empty)
                    : interpolationTechniques),
                zone.Platforms, zone.Boundaries, zone.ScatteredPoints,
                GetElementCoordinate3D(zone, calculationMethod, gridStep, maxSurveyorPoint, interpolationTechniques),
                effectivePlatform, rayInterval, maxRayNumber, shouldOffset)
        {
        }

        public AutoslopeComputation(Zone zone, CalculationMethod calculationMethod, int gridStep,
            int maxSurveyorPoint,
            InterpolationParams interpolationTechniques,
            SortedDictionary<int, List<EffectivePlatform>> effectivePlatform,
            double rayInterval,
            int maxRayNumber, bool shouldOffset)
            : this(GetSurveyorBoundary(zone,
                calculationMethod == 0
                    ? new InterpolationParams(interpolationTechniques.Engine, string.Empty)
                    : interpolationTechniques),
                zone.Platforms, zone.Boundaries, zone.ScatteredPoints,
                GetElementCoordinate3D(zone, calculationMethod, gridStep, maxSurveyorPoint, interpolationTechniques),
                effectivePlatform, rayInterval,
                maxRayNumber, shouldOffset)
        {
        }

        /// <summary>
        /// Registers the geometry library licences once for the type, before the first instance is
        /// created or a static member is used.
        /// </summary>
        static AutoslopeComputation()
        {
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            DigitalRune.Licensing.AddSerialNumber("YOUR-DIGITALRUNE-SERIAL-NUMBER");
        }

        /// <summary>
        /// The order here matters: MaxZ and MinZ run on the raw inputs, so they throw before any
        /// state is usable if no valid heights exist. All ray and slope passes later read Z values
        /// through TerrainZValFinder.
        /// </summary>
        public AutoslopeComputation(PolyHoles surveyorBoundary,
            List<Platform> platforms,
            List<PolygonD> boundary,
            List<Point3D> surveyorPts,
            ElementCoordinate3D coordinate3D,
            SortedDictionary<int, List<EffectivePlatform>> effectivePlatform,
            double rayInterval, int maxRayNumber, bool shouldOffset)
        {
            _shouldOffset = shouldOffset;
            _effectivePlatform = effectivePlatform;
            MaxRayNumber = maxRayNumber;
            RayInterval = rayInterval;
            Platforms = platforms;
            ZoneBoundary = boundary;
            SurveyorBoundary = surveyorBoundary;
            double maxZ = MaxZ(surveyorPts, platforms);
            double minZ = MinZ(surveyorPts, platforms);
            BoxShapeInfo = new BoxShapeStruct(1, maxZ, minZ);
            TerrainZValFinder = new ElementCoordTerrainZValueFinder(coordinate3D);
        }

        /// <summary>
        /// Stays null until GenerateSubPlatform has run; after that it holds the valley lines found
        /// by the slope-out pass.
        /// </summary>
        public List<List<PointD>> VallyPoint { get; private set; }

        /// <summary>
        /// Each platform outline is made counter-clockwise and merged into one mesh, which both
        /// passes share. Slope-out runs first, so for any platform its outward sub-platforms come
        /// before its inward ones in the returned list.
        /// </summary>
        public Dictionary<Platform, List<SubPlatform2>> GenerateSubPlatform()
        {
            var mergePolyIntoMesh = new MergePolyIntoMesh(Platforms.Select(plat => plat.PolyBound().ReturnCounterClockWise()).ToList());
            mergePolyIntoMesh.Compute();
            var allSubPlatform = new Dictionary<Platform, List<SubPlatform2>>();
            var slopeOutComputation = new SlopeOutComputation(
                this.BoxShapeInfo, this.SurveyorBoundary, this.ZoneBoundary, this.TerrainZValFinder,
                 Platforms,
                 mergePolyIntoMesh,
                this.RayInterval, this.MaxRayNumber, this.MaxSlopeLength, _shouldOffset);
            ConvertToPlatformDicts(slopeOutComputation, allSubPlatform, Direction.Out);

            var slopeInComputation = new SlopeInV2.SlopeInComputation(this.BoxShapeInfo, this.TerrainZValFinder, Platforms,
                _effectivePlatform, mergePolyIntoMesh, this.RayInterval, this.MaxRayNumber, this.MaxSlopeLength, _shouldOffset)
            {
                SnapToPlatformAngleR = this.SnapToPlatformAngleR,
                CentralizeJointSlopes = this.CentralizeJointInSlopes,
            };
            ConvertToPlatformDicts(slopeInComputation, allSubPlatform, Direction.In);

            VallyPoint = slopeOutComputation.VallyLines;
            return allSubPlatform;
        }

        /// <summary>
        /// Runs the pass, converts its result, and appends it per platform. A list is created on a
        /// platform's first appearance, which lets the second pass add to lists the first pass
        /// created.
        /// </summary>
        private void ConvertToPlatformDicts(ISlopeComputation slopeComputation, Dictionary<Platform, List<SubPlatform2>> allSubPlatform, Direction direction)
        {
            slopeComputation.GenerateSubPlatform();
            var result = slopeComputation.Result;
            var subPlatformResult = CreateSubPlatform(result, direction);

            foreach (var item in subPlatformResult)
            {
                if (!allSubPlatform.ContainsKey(item.Key)) allSubPlatform[item.Key] = new List<SubPlatform2>();

                allSubPlatform[item.Key].AddRange(item.Value);
            }
        }

        /// <summary>
        /// A platform with a null result still gets an empty list. For each edge in LineSlopeInfo,
        /// the edge's cut/fill ratio, slope design, line and retaining-wall line are looked up by
        /// indexer, so an edge missing from those dictionaries throws. Index i is the layer and j
        /// the polygon within that layer.
        /// </summary>
        private Dictionary<Platform, List<SubPlatform2>> CreateSubPlatform(Dictionary<Platform, PlatformSlopeResult> result, Direction direction)
        {
            var subPlatformResult = new Dictionary<Platform, List<SubPlatform2>>();

            foreach (var kvp in result)
            {
                var platform = kvp.Key;
                var list = new List<SubPlatform2>();

                if (kvp.Value == null)
                {
                    subPlatformResult.Add(platform, list);
                    continue;
                }

                // Geometry and per-edge settings come from the result's own Platform, but the
                // output is keyed by the outer dictionary key.
                var platform2 = kvp.Value.Platform;

                foreach (var subPlatRest in kvp.Value.LineSlopeInfo)
                {
                    var platEdge = subPlatRest.Key;
                    var cutFillOption = platform2.CutFillRatioDic[platEdge];
                    var platLine = platform2.GetLine(platEdge);
                    var slopeDesign = platform2.EdgeSlopeDesign[platEdge];
                    var slopeStart = platform2.GetLineRetainingWall(platEdge);

                    for (int i = 0; i < subPlatRest.Value.Count; i++)
                    {
                        for (int j = 0; j < subPlatRest.Value[i].Count; j++)
                        {
                            // A self-intersecting slope polygon is split into simple pieces, and
                            // only pieces that pass IsValidPolygon are kept. A polygon that
                            // produces no valid pieces yields no sub-platform.
                            var internalPolys = ((PolygonD)subPlatRest.Value[i][j])
                                 .SplitOnSelfIntersections(true)
                                 .Where(p => p.IsValidPolygon());

                            var niftyTest = subPlatRest.Value[i][j];

                            // Restores 3D points for a split piece. A vertex is reused when its 2D
                            // position matches an original vertex; new intersection points get a Z
                            // interpolated from the source polygon.
                            Func<PointD, Point3D> GetPoint = (PointD p) =>
                            {
                                var pt = subPlatRest.Value[i][j].PtList.FirstOrDefault(pt1 => pt1.ToPointD() == p);
                                if (pt == default(Point3D))
                                {
                                    pt = new Point3D(p, niftyTest.GetZ(p));
                                }

                                return pt;
                            };

                            foreach (var poly in internalPolys.Select(p=> new Polygon3D(p.Select(GetPoint).ToList())))
                            {
                                // The layer index i is passed as WhichLayer. Polygons that share
                                // an edge and layer all share that edge's cut/fill ratio and slope
                                // design.
                                var subPlat = CreateSub(platLine, slopeStart, poly, i, (CutFillInfo)cutFillOption, direction, slopeDesign);
                                // An empty Type table means no overrides. A filled one must be
                                // indexable as [i][j] like the layers, and a null cell keeps the
                                // type CreateSub chose.
                                if (subPlatRest.Value.Type.Count != 0)
                                {
                                    var cellType = subPlatRest.Value.Type[i][j];
                                    if (cellType != null)
                                        subPlat.SubPlatformType = cellType.Value;
                                }

                                list.Add(subPlat);
                            }

                        }
                    }
                }
                subPlatformResult.Add(platform, list);
            }

            return subPlatformResult;
        }

        /// <summary>
        /// For slope-in, the polygon counts as cut when the terrain at its centroid is at or above
        /// the centroid's own Z. For every other direction, it counts as cut when the perpendicular
        /// line from the edge through the centroid has a negative Z direction.
        /// </summary>
        private bool IsCutSlope(Polygon3D slopePolygon, Line3D platformEdge, Direction direction)
        {
            var centroid = slopePolygon.Centroid();
            if (direction == Direction.In)
            {
                var zAtCentriod = this.TerrainZValFinder.FindZ(centroid.ToPointD());
                return zAtCentriod >= centroid.Z;
            }

            var perpLine = platformEdge.GetPerpLine(centroid);
            return perpLine.Direction.Z < 0;
        }

        /// <summary>
        /// Out and Boundary slopes pick the fill or cut drain. Every other direction uses the
        /// slope-in drain, whatever isCutSlope says.
        /// </summary>
        private static ISlopeDrain GetGoverningSlopeDrain(Direction direction, bool isCutSlope,
            AutoSlopeLimitingInfo slopeDesign)
        {

            if (direction == Direction.Out || direction == Direction.Boundary)
            {
                if (!isCutSlope)
                    return slopeDesign.SlopeOutFillDrain;

                return slopeDesign.SlopeOutCutDrain;
            }

            return slopeDesign.SlopeInDrain;
        }

        /// <summary>
        /// Cut or fill is decided against the retaining-wall start edge, not the platform edge.
        /// SmallSlope takes the governing drain's TotalXLength, and the height limits and berm
        /// length are copied from the edge's design.
        /// </summary>
        private SubPlatform2 CreateSub(Line3D platformEdge, Line3D slopeStartEdge, Polygon3D polygon3D, int whichLayer,
            CutFillInfo cutFillInfo, Direction direction,
            AutoSlopeLimitingInfo slopeDesign)
        {

            var isCutSlope = IsCutSlope(polygon3D, slopeStartEdge, direction);
            var slopeDrain = GetGoverningSlopeDrain(direction, isCutSlope, slopeDesign);

            return new SubPlatform2(isCutSlope ? PlatFormCondition.CutType : PlatFormCondition.FillType)
            {
                BermLength = slopeDesign.BermLength,
                CutMaxH = slopeDesign.CutMaxHeight,
                FillMaxH = slopeDesign.FillMaxHeight,
                SlopeInMaxH = slopeDesign.SlopeInMaxHeight,
                SmallSlope = slopeDrain.TotalXLength,
                CutFillOption = new CutFillRatio(cutFillInfo.CutRatio, cutFillInfo.FillRatio, cutFillInfo.SlopeInRatio,
                    EWData.AutoSlope.Yes, direction),
                PlatformEdge = platformEdge,
                SlopeStartEdge = slopeStartEdge,
                Name = "",
                PtList = polygon3D.PtList,
                WhichLayer = whichLayer,
                SlopeOutOrIn = direction
            };
        }


        /// <summary>
        /// Grid step and interpolation technique are applied only for NormalMeshMethod. Other
        /// methods triangulate with the compute object's own settings.
        /// </summary>
        private static ElementCoordinate3D GetElementCoordinate3D(Zone zone, CalculationMethod calculationMethod, int gridStep, int maxSurveyorPoint, InterpolationParams interpolationTechniques)
        {
            var elementCoordinate = new ElementCoordinateCompute(zone.ScatteredPoints, calculationMethod, maxSurveyorPoint, false);
            if (calculationMethod == CalculationMethod.NormalMeshMethod)
            {
                elementCoordinate.GridStep = gridStep;
                elementCoordinate.InterpolationTech = interpolationTechniques;
            }
            return elementCoordinate.GenerateTriangulation();
        }


        /// <summary>
        /// Used only by the slope-in pass.
        /// </summary>
        private readonly SortedDictionary<int, List<EffectivePlatform>> _effectivePlatform;
    }
}
