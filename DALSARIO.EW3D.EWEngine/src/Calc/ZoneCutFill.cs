/*
 * Computes earthwork cut and fill for a zone of scattered survey points, natural boundaries and
 * platforms, and keeps the settings and results of that computation. Generate checks the platform
 * heights and fills in missing ones, then tests that the platforms lie inside the survey boundary.
 * If slopes are enabled it generates and snap-rounds slope sub-platforms. It then computes
 * sub-platform and platform results, either by interpolated meshing or by CutFill.Difference, and
 * stores them in CutFillRes. The Zone is shared mutable state: heights are written back into its
 * platforms, and the slope pass replaces its Platforms and Boundaries. Versioned binary
 * serialization, a per-platform mesh by name and a grid-method level table round out the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWData.Interface;
using DALSARIO.EW3D.EWData.Parser;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.EW3D.EWEngine.Protection;
using DALSARIO.Geometry;
using DALSARIO.Geometry.Parser;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities;
using DALSARIO.Utilities.DataStructures;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities.Logs;

 

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class ZoneCutFill: IMESSerialize, IMESCopy<ZoneCutFill>
    {
        /// <summary>
        /// Serialize writes this number first and uses it to choose the layout; Deserialize reads
        /// it back to pick the matching reader, so the two must stay in step.
        /// </summary>
        int Version
        {
            get { return 5; }
        }

        /// <summary>
        /// Backing field for InterpolateTech; assign through the property so the mesh method's
        /// engine stays in sync.
        /// </summary>
        private InterpolationParams _interpolateTech;

        public CutFill.Options CutFillOptions { get; set; }

        public enum CalculationMethod
        {
            TIN,
            NormalMeshMethod
        }

        public CalculationMethod CutFillMethod { get; set; }

        public ZoneCutFill()
            : this(new Zone())
        {
        }

        public ZoneCutFill(Zone zone)
        {
            // Defaults for the terrain search: rays extend in steps of RayInterval, for at most
            // MaxRayNumber steps.
            RayInterval = 5000.0;
            MaxRayNumber = 10;
            GridStep = 50;
            CutFillRes = new CutFillResult();

            Zone = zone;
            // MeshMethod must be assigned before InterpolateTech below, because the
            // InterpolateTech setter writes MeshMethod.Engine and would throw on a null mesh
            // method.
            MeshMethod = new ConstantMeshMethod(5);
            PlatformInterpolationLookup = new Dictionary<Plane3D, PlaneInterpolation>();
            InterpolateTech = new InterpolationParams(EngineEnum.Native, Interpolation.InterpolationTechnique.Linear);
            EnableAutoSlope = true;
            Status = AnalysisStatus.NotRun;
            CutFillMethod = CalculationMethod.NormalMeshMethod;
            MaxSurveyorPoint = 1000;
            // By default platform polygons are meshed and overlapping polygons are handled by the
            // arrangement-based CutFill.
            CutFillOptions = CutFill.Options.MeshPlatformPolygon | CutFill.Options.HandleOverlappingPolygon;
        }

        /// <summary>
        /// Chooses the result path: false uses the interpolation-based
        /// ComputeSubPlatformResult/ComputePlatformResult, true uses CutFill.Difference on
        /// TerrainMesh.
        /// </summary>
        public bool UseArrangementBasedCutFill { get; set; }
        public bool SlopeConfigurableAtEdge { get; set; }

        /// <summary>
        /// The result of auto slope generation
        /// </summary>
        public CutFillResult CutFillRes { get; private set; }

        /// <summary>
        /// Grid step size for boundary slope calculation
        /// </summary>
        public int GridStep { get; set; }

        /// <summary>
        /// interval length required to extend from platform polygon to somewhere to find terrain, typically 5000m
        /// </summary>
        public double RayInterval { get; set; }

        /// <summary>
        /// maximum number of interval to search for terrain, typically 10.
        /// </summary>
        public int MaxRayNumber { get; set; }

        /// <summary>
        /// Copied onto the AutoslopeComputation before sub-platforms are generated.
        /// </summary>
        public int MaxSlopeLength { get; set; }

        /// <summary>
        /// configurable parameter for snaping angle in the neighbourhoods of platforms.
        /// </summary>
        public double SnapToPlatformAngleR { get; set; }

        /// <summary>
        /// Flag to constraint the contour joint to be only in the cut region.
        /// </summary>
        public bool CentralizeJointInSlopes { get; set; }


        /// <summary>
        /// Drives SmallSlope: a V-shaped berm drain gives 300.0, any other drain type gives 0.
        /// </summary>
        public DrainType BermDrainType { get; set; }

        public double SmallSlope => BermDrainType == DrainType.VShape ? 300.0 : 0;

        /// <summary>
        /// Enable Cut and Fill calculation have generation of slope involved.
        /// Disable it for big computation time
        /// </summary>
        public bool EnableAutoSlope { get; set; }

        /// <summary>
        /// Keyed by platform plane and handed to CutFillDataTransform when missing platform heights
        /// are filled in.
        /// </summary>
        private Dictionary<Plane3D, PlaneInterpolation> PlatformInterpolationLookup { get; set; }

        /// <summary>
        /// Setting this also pushes the new engine into MeshMethod, so both always use the same
        /// engine.
        /// </summary>
        public InterpolationParams InterpolateTech
        {
            get { return _interpolateTech; }
            set
            {
                _interpolateTech = value;
                MeshMethod.Engine = value.Engine;
            }
        }

        /// <summary>
        /// Scale Relavent to Computation Time Final Surface Over Scattered Point
        /// </summary>
        public int MaxSurveyorPoint { get; set; }

        public Zone Zone { get; set; }

        /// <summary>
        /// Set only by Generate: PlatformOutsideConvexHull when a platform leaves the survey
        /// boundary, Success after a full run; it is left unchanged on an early return or an
        /// exception.
        /// </summary>
        public AnalysisStatus Status { get; private set; }

        public IMeshMethod MeshMethod { get; set; }

        /// <summary>
        /// Check for cutfill prerequisits.
        /// </summary>
        void CheckPlatformIntegrity()
        {
            // A platform needs at least three vertices with a usable Z (not double.MaxValue,
            // double.MinValue or NaN); for example a four-point outline with two MaxValue heights
            // fails and throws PlatformUndefinedException.
            foreach (var platform in Zone.Platforms)
                if (
                    platform.PtList.Where(
                        pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsNaN(pt.Z)).Count() < 3)
                    throw new PlatformUndefinedException("platform " + platform.Name + " is not properly defined");
        }

        /// <summary>
        /// When set, it is used as the terrain for slope generation and as the surface for the
        /// arrangement-based CutFill.
        /// </summary>
        public ElementCoordinate3D TerrainMesh { get; set; }

        Dictionary<T, CondensedMeshWithPlatForm> GenerateSubPlatform<T>(Dictionary<Platform, List<T>> subPlatforms) where T : ISubPlatform
        {
            // Sub-platform results come from interpolating the scattered points inside the zone
            // boundaries and offsets; the mesh method is set before Compute so the same grid step
            // rule applies as for platforms.
            var site = new ComputeSubPlatformResult<T>(Zone.ScatteredPoints, subPlatforms, InterpolateTech,
                    CutFillMethod, Zone.Boundaries, Zone.Offset, MaxSurveyorPoint);
            
            site.MeshMethod = MeshMethod;
            return site.Compute();
        }

        bool InsideConvexHull<T>(List<T> subPlatforms) where T : IPlatform
        {

            // The boundary is built from the scattered points; for the normal mesh method it is
            // scaled by a factor that depends on the interpolation technique before each outline
            // is tested. An empty list passes, because All is true on no elements.
            var boundary2D = new CutFillAlgo().Get2DBoundary(Zone.ScatteredPoints);
            if (CutFillMethod == CalculationMethod.NormalMeshMethod)
                boundary2D = boundary2D.Scale(InterpolationConstant.BoundaryScale(InterpolateTech.Technique));

            return subPlatforms.All(subPlat => boundary2D.Contains(subPlat.PolyBound()));
        }

        /// <summary>
        /// Numbers platforms by their list position, for example [A, B] gives 0↔A and 1↔B, so
        /// sub-platform results can be keyed by index and mapped back to platforms.
        /// </summary>
        BiDictionary<int, Platform> ConstructBiDictionary(List<Platform> platforms)
        {
            var result = new BiDictionary<int, Platform>();
            for (int i = 0; i < platforms.Count; i++)
            {
                result.Add(i, platforms[i]);
            }
            return result;
        }

        private static void CheckForSelfIntersect(Dictionary<Platform, List<SubPlatform2>> snapRoundedPlatforms)
        {
            foreach (var platSub in snapRoundedPlatforms)
            {
                var lst = platSub.Value;
                for (int i = 0; i < lst.Count; i++)
                {
                    lst[i].PolyBound().IsSelfIntersect();
                }
            }
        }

        private PolygonD GetSurveyorBoundary(ElementCoordinate2D mesh)
        {
            double convexhullArea;
            // The convex hull of the mesh coordinates is used as the survey boundary; the hull
            // area output is not used.
            var points = CGAPINet.CGAPIInteropWrapper.ConvexHull(mesh.Coordinates, out convexhullArea);
            return new PolygonD(points);
        }

        /// <summary>
        /// Consume Scattered Points, Natural Boundaries and Platforms for Generating Slope
        /// </summary>
        public void Generate()
        {
            // Must run before the fill-in step, which can only replace sentinel heights and needs
            // three real ones to work from.
            CheckPlatformIntegrity();    //  throw error if condition is not satisfied
            // Heights are written into the zone's platforms even when the run stops at the checks
            // below.
            Zone.Platforms.ForEach(FillInUnInterpolatedPlatformValue);  // fill in non values with something to generate mesh

            // Without this check passing, Generate stops here: nothing is computed and Status
            // stays as it was.
            if (!CheckHardLockAccess.IsDevDongleExist())

                return;

            // A platform outside the survey boundary ends the run with this status, and CutFillRes
            // keeps its previous contents.
            if (!InsideConvexHull(Zone.Platforms))
                Status = AnalysisStatus.PlatformOutsideConvexHull;

            else
            {
                // Slopes run for this pass only if enabled and some platform has a Crest cut/fill
                // ratio; the user's setting is kept for later runs.
                var autoSlope = EnableAutoSlope &&
                                  Zone.Platforms.Any(
                                              p => p.CutFillRatios.Any(cf => cf.AutoSlope == EWData.AutoSlope.Yes));
                try
                {
                    if (autoSlope)
                    {
                        AutoSlope3DVer2.Algorithms.AutoslopeComputation slopeCalc;

                        // Without a terrain mesh, slopes are computed from the zone itself; with
                        // one, the mesh must be an ElementCoordinate2D, whose convex hull becomes
                        // the outer boundary, otherwise the cast throws.
                        if (TerrainMesh == null)
                            slopeCalc = new AutoslopeComputation(Zone, CutFillMethod, GridStep, MaxSurveyorPoint,
                            InterpolateTech, null, RayInterval, MaxRayNumber, true);
                        else
                            slopeCalc = new AutoslopeComputation(
                                new PolyHoles(GetSurveyorBoundary((ElementCoordinate2D)TerrainMesh)), Zone.Platforms, Zone.Boundaries, Zone.ScatteredPoints,
                                TerrainMesh, null, RayInterval, MaxRayNumber, true);

                        // These settings must be copied before GenerateSubPlatform, which uses
                        // them.
                        slopeCalc.MaxSlopeLength = MaxSlopeLength;
                        slopeCalc.SnapToPlatformAngleR = SnapToPlatformAngleR;
                        slopeCalc.CentralizeJointInSlopes = CentralizeJointInSlopes;
                        Dictionary<Platform, List<SubPlatform2>> platformWithSubPlatforms = slopeCalc.GenerateSubPlatform();

                        CheckForSelfIntersect(platformWithSubPlatforms);

                        BiDictionary<int, Platform> platformIndex = ConstructBiDictionary(Zone.Platforms);

                        // Re-keys the slope output from Platform to its index so the rounding step
                        // can refer to platforms by number.
                        var subPlatformResult =
                            platformWithSubPlatforms.ToDictionary(subplatform2 => platformIndex.GetBySecond(subplatform2.Key),
                                                                  subplatform2 => subplatform2.Value);
                        // Rounding snaps sub-platforms, boundaries and valley lines together with
                        // the tolerance argument 1.0.
                        var rounding = new PlatformSubPlatformRounding(platformIndex, subPlatformResult,
                                                                       Zone.Boundaries, slopeCalc.VallyPoint, 1.0);

                        var resultRounded = rounding.ComplateTheRounding();

                        CheckForSelfIntersect(resultRounded);

                        // Replacing the zone's boundaries and platforms must happen before the
                        // result computations below, which read Zone.Boundaries and Zone.Platforms
                        // and must see the snapped geometry.
                        Zone.Boundaries = rounding.SnappedBoundaries;
                        Zone.Platforms = rounding.SnapRoundedPlatforms;

                        CutFillRes.PlatformWithSubPlatforms = resultRounded;
                        CutFillRes.VallyLines = rounding.SnappedVallyLines;

                        // Raised once the slope geometry and valley lines are stored but before
                        // SubPlatformResult2 and PlatformResult are recomputed, so handlers still
                        // see the previous run's volumes.
                        if (SlopesGenerated != null) SlopesGenerated(this, EventArgs.Empty);

                        if (!UseArrangementBasedCutFill)
                            CutFillRes.SubPlatformResult2 = GenerateSubPlatform(resultRounded);
                        else
                            CutFillRes.SubPlatformResult2 = GetSubPlatformResult(resultRounded);

                        CutFillRes.PlatformResult = GetPlatformResult(resultRounded);
                    }
                    else
                    {
                        // Without slopes every platform gets an empty sub-platform list, and the
                        // platform result uses each whole platform outline; a platform listed
                        // twice makes Add throw.
                        CutFillRes.PlatformWithSubPlatforms = new Dictionary<Platform, List<SubPlatform2>>();
                        for (int i = 0; i < Zone.Platforms.Count; i++)
                            CutFillRes.PlatformWithSubPlatforms.Add(Zone.Platforms[i], new List<SubPlatform2>());

                        CutFillRes.PlatformResult = GetPlatformResult<ISubPlatform>(null);
                    }

                    Status = AnalysisStatus.Success;
                }
                catch (Exception)
                {
                    // Before rethrowing, the scattered points, platforms and mesh method are
                    // written to the engine error log through OutputToFile; Status is not changed.
                    ComputationErrorLog.OutputToLog("EWEngine.engineerr", new ComputationErrorLog.ErrContent(OutputToFile), true);
                    throw;
                }
            }
        }

        public event EventHandler SlopesGenerated;

        Dictionary<Platform, CondensedMeshWithPlatForm> GetPlatformResult<T>(
                            Dictionary<Platform, List<T>> subPlatforms) where T : ISubPlatform
        {
            // For each platform, the polygons left for direct cut and fill once its slope
            // sub-platforms are taken into account.
            Dictionary<Platform, IEnumerable<Polygon3D>> platformRemainingPoly;

            // A null argument means no slopes, so each platform keeps its whole outline as its
            // single polygon.
            if (subPlatforms == null)
                platformRemainingPoly = Zone.Platforms.ToDictionary(pl => pl, pl => (IEnumerable<Polygon3D>)new Polygon3D[] { new Polygon3D(pl.PtList) });
            else
            {
                var computeRemaining = new ComputeRemainingPlatform2<T>(subPlatforms);
                platformRemainingPoly = computeRemaining.Compute();
            }

            Dictionary<Platform, CondensedMeshWithPlatForm> result;
            result = null;
            if (!UseArrangementBasedCutFill)
            {
                // Interpolation path: computes a condensed mesh for each platform from the
                // scattered points, clipped by the zone boundaries and offsets.
                var list = new ComputePlatformResult(Zone.ScatteredPoints, platformRemainingPoly, CutFillMethod, InterpolateTech, MaxSurveyorPoint, MeshMethod, Zone.Boundaries, Zone.Offset);
                var computeResult = list.Compute();
                result = new Dictionary<Platform, CondensedMeshWithPlatForm>();
                // Ensures every platform gets an entry; platforms missing from the computed result
                // get an empty CondensedMeshWithPlatForm.
                platformRemainingPoly.Aggregate(result,
                                                (dictionary, pair) =>
                                                    {
                                                        dictionary.Add(pair.Key,
                                                                       computeResult.ContainsKey(pair.Key)//two (or more) platforms has the same polygon boundary.
                                                                           ? computeResult[pair.Key]
                                                                           : new CondensedMeshWithPlatForm());
                                                        return dictionary;
                                                    });
            }
            else
            {
                // Groups platforms by the natural boundary that holds them; the key is the
                // boundary's index into Zone.Offset, and -1 means no boundary.
                var pols = new GroupPlatformByZone<Platform>(platformRemainingPoly.Keys.ToList(), Zone.Boundaries);
                var zonePlatform = pols.ComputeGroup();
                Dictionary<Platform, double> platformWithOffset = new Dictionary<Platform, double>();
                foreach (var platformZone in zonePlatform)
                    foreach (var platform in platformZone.Value)
                    {
                        // A platform in group -1 gets offset 0; otherwise it gets that boundary's
                        // offset, for example group 2 takes Zone.Offset[2]. A platform in two
                        // groups would make Add throw.
                        platformWithOffset.Add(platform, platformZone.Key == -1 ? 0 : Zone.Offset[platformZone.Key]);
                    }


                // Every platform in Zone.Platforms must be a key of both platformRemainingPoly and
                // platformWithOffset, or the indexers throw.
                var arg = Zone.Platforms.Select((p, i) => new Tuple<Platform, IEnumerable<Polygon3D>, double>(p, platformRemainingPoly[p], platformWithOffset[p])).ToList();
                var cutFill = new CutFill(TerrainMesh) { CutFillOptions = CutFillOptions };
                result = cutFill.Difference(arg);
            }
            return result;
        }

        Dictionary<T, CondensedMeshWithPlatForm> GetSubPlatformResult<T>(Dictionary<Platform, List<T>> subPlatforms) where T : IPlatform
        {
            // Flattens all sub-platforms into one list whose order sets the order of the
            // CutFill.Difference arguments.
            var orderList = subPlatforms.Values.SelectMany(val => val).ToList();

            var pols = new GroupPlatformByZone<T>(orderList, Zone.Boundaries);
            var zonePlatform = pols.ComputeGroup();

            Dictionary<T, double> platformWithOffset = new Dictionary<T, double>();

            foreach (var platformZone in zonePlatform)
                foreach (var platform in platformZone.Value)
                {
                    // Offsets follow the same rule as for platforms: group -1 gives 0, otherwise
                    // the boundary's Zone.Offset entry.
                    platformWithOffset.Add(platform, platformZone.Key == -1 ? 0 : Zone.Offset[platformZone.Key]);
                }

            // Each sub-platform is used whole as its own single polygon; the same sub-platform
            // twice would make ToDictionary throw.
            var platformRemainingPoly = orderList.ToDictionary(k => k, v => new Polygon3D(v.PtList));

            var arg = orderList.Select((p, i) => new Tuple<T, IEnumerable<Polygon3D>, double>(p, new Polygon3D[] { platformRemainingPoly[p] }, platformWithOffset[p])).ToList();
            var cutFill = new CutFill(TerrainMesh) { CutFillOptions = CutFillOptions };
            return cutFill.Difference(arg);
        }

        /// <summary>
        /// Error-log writer used by Generate: scattered points as comma-separated values, then the
        /// platform list, then the mesh method's text.
        /// </summary>
        void OutputToFile(StreamWriter sw)
        {
            sw.WriteLine("Scattered Points");
            new Point3DListParse(',').Save(sw, Zone.ScatteredPoints);
            sw.WriteLine();
            sw.WriteLine("Platform list");
            new PlatformListParser().Save(sw, Zone.Platforms);
            sw.WriteLine("Interpolate Grid Step");
            sw.WriteLine(MeshMethod);
        }

        /// <summary>
        /// Fills missing heights in place, then meshes the pavement-offset version of the platform
        /// rather than its surface outline.
        /// </summary>
        private List<MeshWithPlatForm> Generate2(Platform platform)
        {
            FillInUnInterpolatedPlatformValue(platform);

            var pavPlat = platform.PavementOffsetPlatform();
            return GenerateWithOffsetedPlatform(pavPlat);
        }

        List<MeshWithPlatForm> GenerateWithOffsetedPlatform(IPlatform platform)
        {
            // The grid step is taken from the mesh method for this platform's outline with factor
            // 1.0.
            var engineRun = new InterpolateEngineRun(Zone.ScatteredPoints)
            {
                GridStep = MeshMethod.GetGridStep(platform.PolyBound(), 1.0),
                InterpolateTech = InterpolateTech
            };
            var bound = new PolygonD(platform.PtList.Select(row => new PointD(row.X, row.Y)).ToList());
            // The surface is interpolated over the platform outline with no holes and then meshed
            // against the platform's plane.
            var surface = engineRun.GenSurface(bound, new List<PolygonD>());
            return Meshing(surface, platform.GetPlan());
        }

      private void FillInUnInterpolatedPlatformValue(Platform platform)
        {
            // The plane interpolation is found through the shared lookup keyed by the platform's
            // plane.
            var planeInterpolate = CutFillDataTransform.GetPlaneInterpolationEngine(PlatformInterpolationLookup, platform.GetPlan());
            FillUnInterpolatedValue(platform, planeInterpolate);
        }

        /// <summary>
        /// Replaces each height equal to double.MaxValue, double.MinValue or ±infinity with the
        /// plane's height at that XY; NaN heights are not replaced.
        /// </summary>
        public static void FillUnInterpolatedValue(Platform platform, PlaneInterpolation planeInterpolate)
        {
            var unInterpolatedPointsList = new List<PointD>();
            for (int i = 0; i < platform.PtList.Count; i++)
            {
                if (platform.PtList[i].Z == double.MaxValue || platform.PtList[i].Z == double.MinValue ||
                    double.IsInfinity(platform.PtList[i].Z))
                    unInterpolatedPointsList.Add((PointD)platform.PtList[i]);
            }

            // No missing heights means nothing is interpolated.
            if (unInterpolatedPointsList.Count == 0)
                return;

            // All missing points are interpolated in one call, and the results line up with
            // unInterpolatedPointsList by index.
            var rx = planeInterpolate.Interpolate3DPoint( unInterpolatedPointsList);
            for (int i = 0; i < platform.PtList.Count; i++)
            {
                if (platform.PtList[i].Z == double.MaxValue || platform.PtList[i].Z == double.MinValue ||
                    double.IsInfinity(platform.PtList[i].Z))
                {
                    // Example: for PtList [(0,0,10), (5,0,MaxValue), (5,5,-∞)], the list is
                    // [(5,0), (5,5)], so the second point takes rx[0] and the third rx[1];
                    // repeated XY points share the first match's value.
                    var res = rx[unInterpolatedPointsList.IndexOf((PointD)platform.PtList[i])];
                    platform.PtList[i] = new Point3D(platform.PtList[i].X, platform.PtList[i].Y, res);
                }
            }
        }

        public List<MeshWithPlatForm> Generate(string platformName)
        {
            // The first platform with this name is used; no match makes First throw
            // InvalidOperationException.
            var row = Zone.Platforms.Where(row1 => row1.Name == platformName).First();

            return Generate2(row);
        }

        /// <summary>
        /// Returns the design level at a point: the first platform containing it gives its plane
        /// height minus pavement thickness, for example 12.5 − 0.3 = 12.2. double.MaxValue is
        /// returned when no platform contains the point.
        /// </summary>
        private double FindProposedLevel(PointD pt)
        {
            foreach (var platform in Zone.Platforms)
            {
                if (platform.PolyBound().Contains(pt))
                {
                    var planeInterpolation = new PlaneInterpolation(platform.GetPlan());
                    return planeInterpolation.Interpolate3DPoint(pt) - platform.PavementThickness;
                }
            }

            return double.MaxValue;
        }

        public void GridMethodGenerate<T>(List<T> areaElements) where T : IAreaElement
        {
            if (!CheckHardLockAccess.IsDevDongleExist())

                return;

            var result = new List<AreaOglpl>();
            // With no areas the result is an empty list rather than the previous one.
            if (areaElements.Count == 0)
            {
                CutFillRes.GridMethodResult = result;
                return;
            }
            // Area vertices are de-duplicated so that each shared corner is interpolated once.
            var ungriddedPts = areaElements.SelectMany(area => area.Bound.PointList).Distinct().ToList();
            var interpolateEngine = new InterpolateEngineRun(Zone.ScatteredPoints) { InterpolateTech = InterpolateTech };
            // Levels come back in the same order as ungriddedPts; the loop below maps each point
            // to its level by that shared index.
            var scatteredPointsLevel = interpolateEngine.Interpolate3DPoint(ungriddedPts);
            var scatteredDic = new Dictionary<PointD, double>();
            
            var gridMethodPoint = new GridMethodPoint(ungriddedPts.Count);
            gridMethodPoint.Generate();
            for (int i = 0; i < gridMethodPoint.NPointOut ; i++)
            {
                var pt = ungriddedPts[i];
                scatteredDic[pt] = scatteredPointsLevel[i];
            }
            
            
            foreach (var area in areaElements)
            {
                var oglplArea = new AreaOglpl { AreaMark = area.Mark };
                // Each area's vertices become level pairs in boundary order, one AreaOglpl per
                // area.
                foreach (var oglplPoint in area.Bound.Select(pt => GenPointOglpl(pt, scatteredDic)))
                    oglplArea.Add(oglplPoint);
                result.Add(oglplArea);
            }
            CutFillRes.GridMethodResult = result;
        }

        PointOglpl GenPointOglpl(PointD pt, Dictionary<PointD, double> scatteredDic)
        {
            // The point must be one of the area vertices added to scatteredDic, otherwise the
            // lookup throws.
            var modelLevel = scatteredDic[pt];
            // The first boundary containing the point within 0.01 is used; its index selects the
            // offset from Zone.Offset, for example model level 20.0 with offset 1.5 gives 18.5.
            var natBound = Zone.Boundaries.FirstOrDefault(b => b.Contains(pt,0.01));
            if (natBound != null)//if this point is on natural boundary, find the sql and substract to it, so the calculated level is from natural boundary.
                modelLevel -= Zone.Offset[Zone.Boundaries.IndexOf(natBound)];
            var levelProposed = FindProposedLevel(pt);
            // A point outside every platform takes the model level as its proposed level, so its
            // cut or fill is zero.
            var proposedLevel = levelProposed == double.MaxValue ? modelLevel : levelProposed;
            var oglplP = new PointOglpl(pt.X, pt.Y, modelLevel, proposedLevel);
            return oglplP;
        }

        internal List<Point3D> FindCorrectNeigbourhood(PolygonD poly)
        {
            // A platform matches when its outline and the polygon have the same point set in
            // either direction; order and repeated points do not matter.
            var platform = Zone.Platforms.Where(platform1 => (platform1.PolyBound().PointList.Except(poly.PointList).Count() == 0) && (poly.PointList.Except(platform1.PolyBound().PointList).Count() == 0)).FirstOrDefault();
            if (platform != null)
            {
                return platform.GetPlan().PointList;
            }

            // With no matching platform the scattered survey points are the neighbourhood.
            return Zone.ScatteredPoints;
        }

        internal List<Point3D> FindCorrectNeigbourhood(PointD pt)
        {
            // The first platform whose outline contains the point supplies its plane points;
            // otherwise the scattered points are returned.
            var platform = Zone.Platforms.Where(platform1 => platform1.PolyBound().Contains(pt)).FirstOrDefault();
            if (platform != null)
            {
                return platform.GetPlan().PointList;
            }

            return Zone.ScatteredPoints;
        }

        /// <summary>
        /// Turns each mesh element's first three nodes into a triangle plane, drops triangles that
        /// WellBehaveMesh rejects, and computes cut and fill of each remaining triangle against the
        /// platform plane, so the list can be shorter than the element count.
        /// </summary>
        internal List<MeshWithPlatForm> Meshing(ElementCoordinate3D elementCoord, Plane3D platformPlan)
        {
            var subPatches = elementCoord.Elements.Select(element => new
                                                    {
                                                        element,
                                                        coordinateList =
                                                            elementCoord.Coordinates
                                                    }).Select(a => new Plane3D
                                                                    {
                                                                        Pt1 =
                                                                            a.coordinateList[
                                                                                a.element.NodeList[
                                                                                    0]],
                                                                        Pt2 =
                                                                            a.coordinateList[
                                                                                a.element.NodeList[
                                                                                    1]],
                                                                        Pt3 =
                                                                            a.coordinateList[
                                                                                a.element.NodeList[
                                                                                    2]]
                                                                    }).Select(
                                                                        meshPlan =>
                                                                        new
                                                                        {
                                                                            meshPlan,
                                                                            algo =
                                                                                new CutFillAlgo()
                                                                        }).Where(
                                                                            a =>
                                                                            WellBehaveMesh(
                                                                                a.meshPlan)).Select(
                                                                                    a =>
                                                                                    a.algo.CalCutFill(
                                                                                        new
                                                                                            Polygon3D(
                                                                                            new[]
                                                                                                {
                                                                                                a.
                                                                                                    meshPlan.
                                                                                                    Pt1,
                                                                                                a.
                                                                                                    meshPlan.
                                                                                                    Pt2,
                                                                                                a.
                                                                                                    meshPlan.
                                                                                                    Pt3
                                                                                                }),
                                                                                        platformPlan));

            return subPatches.ToList();
        }

        /// <summary>
        /// Converts the plane's three points to a polygon and applies the polygon check.
        /// </summary>
        private static bool WellBehaveMesh(Plane3D meshPlan)
        {
            return WellBehaveMesh(meshPlan.ConvertToPoly());
        }

        private static bool WellBehaveMesh(Polygon3D polygon3D)
        {
            //Not well behave when it contains NaN value.
            if (polygon3D.Any(pt => double.IsNaN(pt.Z)))
                return false;

            // A zero angle in polygon might generates non planar triangle hense making it unusable.
            return ((PolygonD)polygon3D).PolyAngleR().All(angleR => angleR != 0);
        }

        /// <summary>
        /// Copies this instance's state onto target through Copy.CopyObject.
        /// </summary>
        public void CopyTo(ZoneCutFill target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// The reverse of CopyTo: source's state is copied onto this instance.
        /// </summary>
        public void CopyFrom(ZoneCutFill source)
        {
            Copy.CopyObject(source, this);
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            // Since Version is 5, the written layout is: version, grid step, zone, cut/fill
            // result, technique string, calculation method, max surveyor points, engine.
            switch (Version)
            {
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerializeVer4(writer);
                    break;
                case 5:
                    SerializeVer5(writer);
                    break;
                default:
                    SerializeVer2(writer);
                    break;
            }
        }

        /// <summary>
        /// Version 5 is version 4 followed by the engine as an int.
        /// </summary>
        private void SerializeVer5(BinaryWriter writer)
        {
            SerializeVer4(writer);
            writer.Write((int)InterpolateTech.Engine);
        }
        /// <summary>
        /// Version 4 appends the technique, the calculation method and the max surveyor point count
        /// to the version 3 layout.
        /// </summary>
        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);
            writer.Write(InterpolateTech.Technique);
            writer.Write((int)CutFillMethod);
            writer.Write(MaxSurveyorPoint);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            // The grid step is taken for an empty polygon with factor 1.0 and read back as an
            // Int32 to rebuild a ConstantMeshMethod.
            writer.Write(MeshMethod.GetGridStep(new PolygonD(), 1.0));
            Zone.Serialize(writer);
            CutFillRes.Serialize(writer);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(MeshMethod.GetGridStep(new PolygonD(), 1.0));
            Zone.Serialize(writer);
            // Version 2 stores only the platform and grid-method results rather than the whole
            // CutFillRes.
            SerializeHelper.SerializeWithTypes(CutFillRes.PlatformResult, writer);
            SerializeHelper.SerializeWithTypes(CutFillRes.GridMethodResult, writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;
                case 2:
                    deserialize2(reader);
                    break;
                case 3:
                    deserialize3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                default:
                    // Any version outside 1–5 throws SerializeVersionNotFound.
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void DeserializeVer5(BinaryReader reader)
        {
            DeserializeVer4(reader);
            // The engine integer has to be read here to move the stream past it.
            reader.ReadInt32();
            // The engine value read above only keeps the stream position; the engine is always
            // reset to DalsarioMath, and the technique read by version 4 is kept.
            InterpolateTech = new InterpolationParams(EngineEnum.Native, InterpolateTech.Technique);
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            deserialize3(reader);
            // Setting InterpolateTech here also pushes the engine into the MeshMethod that
            // deserialize3 just replaced.
            InterpolateTech = new InterpolationParams(EngineEnum.Native, reader.ReadString());
            CutFillMethod = (CalculationMethod)reader.ReadInt32();
            MaxSurveyorPoint = reader.ReadInt32();
        }

        private void deserialize3(BinaryReader binaryReader)
        {
            // Reads into the existing Zone and CutFillRes, in the same order SerializeVer3 wrote
            // them.
            var scale = binaryReader.ReadInt32();
            MeshMethod = new ConstantMeshMethod(scale);
            Zone.Deserialize(binaryReader);
            CutFillRes.Deserialize(binaryReader);
        }

        private void deserialize2(BinaryReader binaryReader)
        {
            deserialize1(binaryReader);
            // Version 2 is version 1 followed by the grid-method areas.
            CutFillRes.GridMethodResult = SerializeHelper.DeserializeListWithTypes<AreaOglpl>(binaryReader);
        }

        private void deserialize1(BinaryReader reader)
        {
            int scale = reader.ReadInt32();
            MeshMethod = new ConstantMeshMethod(scale);
            // Version 1 replaces the Zone with a fresh one before reading it, unlike the later
            // readers.
            Zone = new Zone();
            Zone.Deserialize(reader);
            var dic = SerializeHelper.DeserializeWithTypes2<Platform, MeshWithPlatForm>(reader);
            // Version 1 stored full meshes per platform; each one is wrapped into a
            // CondensedMeshWithPlatForm.
            CutFillRes.PlatformResult = dic.ToDictionary(kv => kv.Key, kv => new CondensedMeshWithPlatForm(kv.Value));
        }

        /// <summary>
        /// Reads a count followed by that many entries, each a type name, a platform and a mesh
        /// list; the type name only moves the stream forward, because a Platform is always built.
        /// </summary>
        public static Dictionary<Platform, List<MeshWithPlatForm>> DeserializeWithTypes2_Custom(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            var ret = new Dictionary<Platform, List<MeshWithPlatForm>>();
            for (int i = 0; i < length; i++)
            {
                string typeName = reader.ReadString();
                var platform = new Platform();
                platform.Deserialize(reader);
                var list = DeserializeListWithTypes(reader);
                ret.Add(platform, list);
            }
            return ret;
        }

        /// <summary>
        /// Reads a count then that many type-name and mesh pairs; the type name is skipped, and
        /// every entry is deserialized as a MeshWithPlatForm.
        /// </summary>
        public static List<MeshWithPlatForm> DeserializeListWithTypes(BinaryReader reader)
        {
            var ret = new List<MeshWithPlatForm>();
            int length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                string typeName = reader.ReadString();
                var obj = new MeshWithPlatForm();
                obj.Deserialize(reader);
                ret.Add(obj);
            }

            return ret;
        }
    }
}
