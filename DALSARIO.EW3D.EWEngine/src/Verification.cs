/*
 * Checks a zone's platforms, boundaries and survey points before an earthwork calculation, and
 * reports the problem it stops on as a VerificationEnum code and a readable message. Verify runs
 * the checks in a fixed order, and most failures set VerifyResult and VerifyStatus and stop there.
 * A Verification built from boundaries and two surfaces hands the whole job to an
 * AsBuiltVerificationSet and copies its result instead. The checks share the
 * NeedVerificationChecking switches, the cached terrainBoundary and the zone's platform list.
 * Polygon overlap tests go through CGAPIInteropWrapper.OverlappedPolygons after every polygon is
 * turned counterclockwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.Calc;
using PolyHoles = DALSARIO.Geometry.PolyHoles;

namespace DALSARIO.EW3D.EWEngine
{
    public class Verification
    {
        /// <summary>
        /// Outline that the platforms must lie inside. The terrain-mesh constructor sets it;
        /// otherwise PlatformOutsideSurveyorPoint builds it on first use and then keeps it.
        /// </summary>
        private PolygonD terrainBoundary;
        /// <summary>
        /// Non-null only with the boundaries-and-surfaces constructor. When it is set, Verify
        /// delegates to it and runs none of the zone checks.
        /// </summary>
        private readonly IVerificationSet verificationSet;

        /// <summary>
        /// Switches read by the gradient check and the platform overlap check. The zone constructor
        /// sets both keys to true, and the indexer throws KeyNotFoundException if either key is
        /// removed.
        /// </summary>
        public Dictionary<VerificationEnum, bool> NeedVerificationChecking { get; set;}

        public Verification(Zone zone, ElementCoordinate3D terrainMesh, 
            double inverseMaxGradient, string interpolateTechnique, 
            ZoneCutFill.CalculationMethod calculationMethod, bool autoBalance, bool enableAutoSlope) 
            : this(zone, inverseMaxGradient, interpolateTechnique, 
                calculationMethod, autoBalance, enableAutoSlope)
        {
            // Unions the mesh's 2D polygons and keeps the exterior ring of the first resulting
            // polygon as the terrain outline, so PlatformOutsideSurveyorPoint does not have to
            // build one from scattered points.
            var boundaryPoly = CGAPIInteropWrapper.PolygonUnion(((ElementCoordinate2D)terrainMesh).PolygonList());
            terrainBoundary = boundaryPoly[0].Exterior;
            Terrain = terrainMesh;
        }

        public Verification(Zone zone,
            double inverseMaxGradient, string interpolateTechnique,
            ZoneCutFill.CalculationMethod calculationMethod, bool autoBalance, bool enableAutoSlope)
        {
            AutoBalance = autoBalance;
            EnableAutoSlope = enableAutoSlope;
            CalMethod = calculationMethod;
            InterpolateTech = interpolateTechnique;
            Zone = zone;
            GradientMax = inverseMaxGradient;
            NeedVerificationChecking = new Dictionary<VerificationEnum, bool>();
            NeedVerificationChecking[VerificationEnum.GradientTooSteep] = true;
            NeedVerificationChecking[VerificationEnum.PlatformOverlapOneAnother] = true;
        }

        /// <summary>
        /// Only the verification set is assigned here; Zone, NeedVerificationChecking and the other
        /// settings stay unset, which is why Verify must return straight after delegating.
        /// </summary>
        public Verification(List<PolygonD> boundaries, ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface)
        {
            verificationSet = new AsBuiltVerificationSet(boundaries);
        }

        /// <summary>
        /// Threshold for the overlap-ratio helpers. At zero, any positive shared area counts as an
        /// overlap.
        /// </summary>
        public static double PercentageOverlap { get; } = 0.0d;

        public List<PolygonD> BoundaryList => Zone.Boundaries;
        public ElementCoordinate3D Terrain { get; private set; }

        public double GradientMax { get; private set; }
        public string InterpolateTech { get; private set; }
        public Zone Zone { get; private set; }
        public ZoneCutFill.CalculationMethod CalMethod { get; private set; }
        public bool AutoBalance { get; set; }
        public bool EnableAutoSlope { get; set; }
        public VerificationEnum VerifyResult { get;  private set; }
        public string VerifyStatus { get;  private set; }

        /// <summary>
        /// Counts platforms whose height is not fixed; CanProceedAutoBalance needs at least one of
        /// them.
        /// </summary>
        public int NoOfFreeHeightPlatform()
        {
            return Zone.Platforms.Count(pl => !pl.FixHeight);
        }

        /// <summary>
        /// Collects the zero-based positions in Zone.Platforms of platforms whose points fail
        /// Polygon3D.IsAValidPlane.
        /// </summary>
        private List<int> InvalidPlatformList()
        {
            var unValidPlatforms = new List<int>();
            for (int i = 0; i < Zone.Platforms.Count; i++)
            {
                var pli = new Polygon3D(Zone.Platforms[i].PtList);
                if (!pli.IsAValidPlane()) unValidPlatforms.Add(i);
            }
            return unValidPlatforms;
        }

        /// <summary>
        /// Key says whether auto balance may run, and Value gives the reason when it may not. With
        /// auto balance off the check always passes; with auto slope also on it fails; otherwise it
        /// passes only when at least one platform has free height.
        /// </summary>
        public KeyValuePair<bool, string> CanProceedAutoBalance()
        {
            if (!AutoBalance) return new KeyValuePair<bool, string>(true, "");
            if (AutoBalance && EnableAutoSlope) return new KeyValuePair<bool, string>(false, "Auto balance cannot work with Auto sloping currently");
            return NoOfFreeHeightPlatform() >= 1
                ? new KeyValuePair<bool, string>(true, "")
                : new KeyValuePair<bool, string>(false, "to use auto balance, at least one of the platform must have free height");
        }

        private bool GotSurveyorPoints()
        {
            return Zone.ScatteredPoints.Count > 0;
        }

        /// <summary>
        /// Maps a position in Zone.Platforms back to that platform's InputIndexReference; the
        /// messages add one to show a one-based index.
        /// </summary>
        private int GetPlatformInputIndex(int filteredIndex)
        {
            return Zone.Platforms[filteredIndex].InputIndexReference;
        }

        public void Verify()
        {
            // Reset here because a result from an earlier call would otherwise remain when every
            // check passes; VerifyStatus is not reset.
            VerifyResult = VerificationEnum.OK;

            if (verificationSet != null)
            {
                verificationSet.Verify();
                VerifyResult = verificationSet.VerifyResult;
                VerifyStatus = verificationSet.VerifyStatus;
                return;
            }

            // The survey point check and the auto-balance check set the result but do not return,
            // so a later failing check replaces their code and message.
            if (!GotSurveyorPoints())
            {
                VerifyResult = VerificationEnum.NoSurveyorPoints;
                VerifyStatus = "No survey points defined!";
            }

            var res = CanProceedAutoBalance();
            if (!res.Key)
            {
                VerifyResult = VerificationEnum.NoAutoBalance;
                VerifyStatus = res.Value;
            }

            var incompletePlatforms = IncompletePlatform2List();
            if (incompletePlatforms.Count > 0)
            {
                VerifyResult = VerificationEnum.IncompletePlatform;
                // Folds the positions into the seed text. For example, positions 0 and 2 with
                // InputIndexReference 4 and 7 give "The platform index 5 (markA),index 8 (markB),"
                // before the suffix is added.
                Func<string, int, string> foldFunction = (stat, plat) =>
                    stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark" + Zone.Platforms[plat].Name + "),";
                var listOftoBalanced = incompletePlatforms.Aggregate("The platform ", foldFunction);
                VerifyStatus = listOftoBalanced + " is not properly defined. Only two point's Z are defined";
                return;
            }

            var impropers = InvalidPlatformList();
            if (impropers.Count > 0)
            {
                VerifyResult = VerificationEnum.InvalidPlatform;
                Func<string, int, string> foldFunction = (stat, plat) =>
                    stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark" + Zone.Platforms[plat].Name + "),";
                var listOfImPlannar = impropers.Aggregate("The platform ", foldFunction);
                VerifyStatus = listOfImPlannar + " is not valid, some of the points are lying outside of the platform plane, you should delete these platforms and reinput again";
                return;
            }

            var selfIntersected = GetSelfIntersectedPlatform();
            if (selfIntersected.Count > 0)
            {
                VerifyResult = VerificationEnum.SelfIntersectedPlatform;
                Func<string, int, string> foldFunction = (stat, plat) =>
                    stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark" + Zone.Platforms[plat].Name + "),";
                var listOfSelfInControl = selfIntersected.Aggregate("The platform ", foldFunction);
                VerifyStatus = listOfSelfInControl + " contains self intersecting edges";
                return;
            }

            // Returns no platforms when gradient checking is switched off or GradientMax is zero,
            // which is the switch the message tells the user about.
            var improperGradientPlatforms = GetGradientTooMaxPlatform();
            if (improperGradientPlatforms.Count > 0)
            {
                VerifyResult = VerificationEnum.GradientTooSteep;
                Func<string, int, string> foldFunction = (stat, plat) =>
                    stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark " + Zone.Platforms[plat].Name + "),";
                var listOfVrWrongPlatform = improperGradientPlatforms.Aggregate("The gradient for Platform ", foldFunction);
                VerifyStatus = listOfVrWrongPlatform + " is too steep. To disable platform steepness checking, " +
                               @"please go to Options->Parameters->Analysis. Change ""Max Gradient Allowed"" to zero";
                return;
            }
            var overlappedBoundaries = GetOverlappingBoundaries(Zone.Boundaries);
            if (overlappedBoundaries.Count != 0)
            {
                var errorBoundaries = string.Join(",",
                    overlappedBoundaries.Select(p => $"(index {p.Key + 1}, index {p.Value + 1})"));
                VerifyResult = VerificationEnum.BoundaryOverlapOneAnother;
                VerifyStatus = $"The boundaries {errorBoundaries} are overlapping each other. Please make sure boundaries won't overlap each other.";
                return;
            }

            // A platform is flagged when its IsCrossIntersectBoundary returns true for any zone
            // boundary; the anonymous type keeps each platform's position.
            var boundaryOverlap = Zone.Platforms.Select((plt, i) => new { index = i, platform = plt })
                .Where(plt => BoundaryList.Any(plt.platform.IsCrossIntersectBoundary)).Select(plt => plt.index).ToList();
            if (boundaryOverlap.Count != 0)
            {
                VerifyResult = VerificationEnum.PlatformOverlapBoundary;
                Func<string, int, string> foldFunction = (stat, plat) => stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark" + Zone.Platforms[plat].Name + "),";
                var listOfNotInside = boundaryOverlap.Aggregate("The platforms ", foldFunction);
                VerifyStatus =  listOfNotInside + " overlapped with the defined boundaries. Please make sure that all the platforms are inside the boundary by enlarging the boundaries";
                return;
            }

            var overlappedPlatform = FindPlatformOverlapInternal(Zone.Platforms);
            if (overlappedPlatform.Count != 0)
            {
                VerifyResult = VerificationEnum.PlatformOverlapOneAnother;
                // Each pair is reported by the one-based InputIndexReference of both platforms,
                // without their names.
                Func<string, KeyValuePair<int, int>, string> foldFunction = (stat, plat) =>
                    stat + "( index " + (GetPlatformInputIndex(plat.Key) + 1) + ", index" + (GetPlatformInputIndex(plat.Value) + 1) + "),";
                var listErrorAboutOverlap = overlappedPlatform.Aggregate("The platform ", foldFunction);
                VerifyStatus = listErrorAboutOverlap + "are overlapping each other. Please make sure platform won't overlap each other.";
                return;
            }


            // Runs only after all earlier checks pass, so the terrain outline is built only when
            // it is needed.
            var outsideSurveyor = PlatformOutsideSurveyorPoint();
            if (outsideSurveyor.Count != 0)
            {
                VerifyResult = VerificationEnum.PlatformOutsideSurveyorPoint;
                Func<string, int, string> foldFunction = (stat, plat) => stat + "index " + (GetPlatformInputIndex(plat) + 1) + " (mark" + Zone.Platforms[plat].Name + "),";
                var listOfNotInside = outsideSurveyor.Aggregate("The platform ", foldFunction);
                VerifyStatus = listOfNotInside + "are located outside the convex hull of surveyor points. Please make sure all the platforms are inside the convex hull and covered by surveyor points,";
                return;
            }

            // Pond checks use Terrain, which only the terrain-mesh constructor sets. Every
            // platform that Check returns is listed by its one-based InputIndexReference.
            if (Zone.Platforms.Any(p => p.PlatformType == PlatformType.Pond))
            {
                var pondPlatformObject = new PondPlatforms(Terrain, Zone.Platforms);
                var invalidPondPlatform = pondPlatformObject.Check().ToList();
                if (invalidPondPlatform.Count != 0)
                {
                    var summaryText = string.Join(", ", invalidPondPlatform.Select(p => p.InputIndexReference + 1));
                    VerifyResult = VerificationEnum.InvalidPlatform;
                    VerifyStatus = string.Format(
                        "Pond platform cannot be created for platform index {0}. Please adjust platform to be lower than surrounding level",
                        summaryText);
                }
            }
        }

        /// <summary>
        /// Flags a platform when the count of distinct PolyBound points differs from its PtList
        /// count; for example, a four-point list that repeats one corner has three distinct points
        /// and is flagged.
        /// </summary>
        private List<int> PlatformDuplicatedCheck()
        {
            return
                Zone.Platforms.Select((plt, i) => new { index = i, platform = plt })
                    .Where(plt =>
                    {
                        var platform = plt.platform;
                        int total = platform.PtList.Count;
                        int unique = platform.PolyBound().Distinct().Count();
                        return unique != total;
                    }).Select(plt => plt.index).ToList();
        }

        /// <summary>
        /// Returns the zero-based positions of platforms whose PolyBound outline crosses itself.
        /// </summary>
        public List<int> GetSelfIntersectedPlatform()
        {
            return Zone.Platforms.Select((plt, i) => new { index = i, platform = plt })
                .Where(plt => plt.platform.PolyBound().IsSelfIntersect())
                .Select(plt => plt.index).ToList();
        }

        private List<int> PlatformOutsideSurveyorPoint()
        {
            // Built once from the scattered survey points and cached in the field. The TIN method
            // keeps it at scale 1, and other methods scale it by the BoundaryScale of the
            // interpolation technique.
            if (terrainBoundary == null)
            {
                var fillAlgo = new CutFillAlgo();
                terrainBoundary = fillAlgo.Get2DBoundary(Zone.ScatteredPoints);
                double scale = CalMethod == ZoneCutFill.CalculationMethod.TIN ? 1.0d : InterpolationConstant.BoundaryScale(InterpolateTech);
                terrainBoundary = terrainBoundary.Scale(scale);
            }
            var boundary = new ImmutablePolygonD(terrainBoundary);
            // A platform is flagged unless the terrain outline Contains its PolyBound outline.
            return Zone.Platforms.Select((plt, i) => new { index = i, platform = plt })
                .Where(plt => !boundary.Contains(plt.platform.PolyBound()))
                .Select(plt => plt.index).ToList();
        }

        private List<int> GetGradientTooMaxPlatform()
        {
            if (!(NeedVerificationChecking[VerificationEnum.GradientTooSteep] && GradientMax != 0.0d)) return new List<int>();
            return Zone.Platforms.Select((plt, i) => new { index = i, platform = plt })
                .Where(plt =>
                {
                    var platform = plt.platform;
                    var listOfGradient = new List<double>();
                    // Walks every edge, including the closing edge from the last point back to the
                    // first, through the modulo index.
                    for (int j = 0; j < platform.PtList.Count; j++)
                    {
                        var p1 = platform.PtList[j];
                        var p2 = platform.PtList[(j + 1) % platform.PtList.Count];
                        var horizontalDistance = p1.Distance(p2);
                        var verticalDistance = Math.Abs(p2.Z - p1.Z);
                        // A rise of 1 over a distance of 10 gives 0.1, which times 100 is 10 and
                        // fails against a GradientMax of 8. Two coincident points with different Z
                        // divide by zero and give an infinite gradient, which always fails;
                        // coincident points with equal Z give NaN, which never fails.
                        var gradient = verticalDistance / horizontalDistance;
                        listOfGradient.Add(gradient);
                    }
                    return listOfGradient.Any(p => p * 100 > GradientMax);
                }).Select(plt => plt.index).ToList();
        }

        /// <summary>
        /// Flags platforms with fewer than three points; Verify uses IncompletePlatform2List
        /// instead.
        /// </summary>
        internal List<int> IncompletePlatformList()
        {
            var incompletePlatform = Zone.Platforms
                .Select((plt, i) => new { index = i, platform = plt })
                .Where(plt => plt.platform.PtList.Count < 3)
                .Select(plt => plt.index).ToList();
            return incompletePlatform;
        }

        /// <summary>
        /// Flags platforms whose IsCompletePlan is false. Verify reports these as
        /// IncompletePlatform before running any other platform check.
        /// </summary>
        internal List<int> IncompletePlatform2List()
        {
            var incompletePlatform = Zone.Platforms
                .Select((plt, i) => new { index = i, platform = plt })
                .Where(plt => !plt.platform.IsCompletePlan())
                .Select(plt => plt.index).ToList();
            return incompletePlatform;
        }

        /// <summary>
        /// Overload that copies the array into a list and runs the same overlap test.
        /// </summary>
        public static List<KeyValuePair<int, int>> FindPlatformOverlap(params Platform[] platforms)
        {
            return FindPlatformOverlap(platforms.ToList());
        }

        /// <summary>
        /// Runs the same overlap test used for platforms, but on the polygons directly; the
        /// returned pairs are zero-based positions in the given list.
        /// </summary>
        public static List<KeyValuePair<int, int>> FindPolyOverlap(List<PolygonD> polygonD)
        {
            var counterClockWisePolies = polygonD.Select(plt => plt.ReturnCounterClockWise()).ToList();
            var overlappedPlatform = CGAPIInteropWrapper.OverlappedPolygons(counterClockWisePolies);
            return overlappedPlatform;
        }

        /// <summary>
        /// Returns an empty list when the PlatformOverlapOneAnother switch is off.
        /// </summary>
        private List<KeyValuePair<int, int>> FindPlatformOverlapInternal(List<Platform> platforms)
        {
            if (!NeedVerificationChecking[VerificationEnum.PlatformOverlapOneAnother])
            {
                return new List<KeyValuePair<int, int>>();
            }
            return FindPlatformOverlap(platforms);
        }

        public static List<KeyValuePair<int, int>> FindPlatformOverlap(List<Platform> platforms)
        {
            return FindPlatformOverlap2(platforms);
        }

        private static List<KeyValuePair<int, int>> FindPlatformOverlap2(List<Platform> platforms)
        {
            // Turns each platform's PolyBound outline counterclockwise so all polygons passed to
            // the wrapper share one winding; pair indices match positions in platforms.
            var counterClockWisePlatforms = platforms.Select(plt =>
                     plt.PolyBound().ReturnCounterClockWise()).ToList();
            var overlappedPlatform = CGAPIInteropWrapper.OverlappedPolygons(counterClockWisePlatforms);
            return overlappedPlatform;
        }

        private static void OverlapPlatformMethod3(int i, int j, PolygonD p1Poly, PolygonD p2Poly, List<KeyValuePair<int, int>> overlappedPlatform)
        {
            List<PolyHoles> intersectedPolyHoles;

            // If the intersection throws, the same intersection is tried once more, and a second
            // failure propagates to the caller.
            try
            {
                intersectedPolyHoles = p1Poly.IntersectGpc(p2Poly, Epsilon.Value)
                    .Select(p1 => new PolyHoles(p1)).ToList();
            }
            catch (Exception)
            {
                intersectedPolyHoles = p1Poly.IntersectGpc(p2Poly, Epsilon.Value)
                    .Select(p1 => new PolyHoles(p1)).ToList();
            }


     
            // Takes the shared area as a share of the first polygon's area; for example, 5 over
            // 100 gives 0.05, which exceeds PercentageOverlap and records the pair (i, j).
            if (intersectedPolyHoles.Sum(pol => pol.Area) / p1Poly.Area > PercentageOverlap)
            {
                overlappedPlatform.Add(new KeyValuePair<int, int>(i, j));
            }
        }

        private static void OverlapPlatformMethod1(int i, List<Platform> platforms, int j, PolygonD p1Poly, PolygonD p2Poly, List<KeyValuePair<string, string>> overlappedPlatform)
        {
            // Measures overlap as the area lost when the second polygon is subtracted from the
            // first, as a share of the first's area; for example, 100 falling to 80 gives 0.2 and
            // records the two platform names.
            var polyAfterSubtractEx = p1Poly.SubtractEx(p2Poly);
            var afterSubtractArea = polyAfterSubtractEx.Sum(poly => poly.Area);
            var indicator = Math.Abs((p1Poly.Area - afterSubtractArea) / p1Poly.Area);
            if (indicator > PercentageOverlap)
            {
                overlappedPlatform.Add(new KeyValuePair<string, string>(platforms[i].Name, platforms[j].Name));
            }
        }

        private static void OverlapPlatformMethod2(int i, List<Platform> platforms, int j, PolygonD p1Poly, PolygonD p2Poly, List<KeyValuePair<string, string>> overlappedPlatform)
        {
            double overlappedArea;
            List<PolygonD> newBound;
            // Records the pair only when Overlap reports true and the shared-area ratio is above
            // PercentageOverlap.
            var bOverlap = p1Poly.Overlap(p2Poly, out overlappedArea, Epsilon.Value, out newBound);
            var percentage = overlappedArea / p1Poly.Area;
            if (bOverlap && percentage > PercentageOverlap)
            {
                overlappedPlatform.Add(new KeyValuePair<string, string>(platforms[i].Name, platforms[j].Name));
            }
        }

        /// <summary>
        /// Runs the same counterclockwise-then-OverlappedPolygons test as FindPolyOverlap; Verify
        /// uses it for the zone boundaries.
        /// </summary>
        private static List<KeyValuePair<int, int>> GetOverlappingBoundaries(IEnumerable<PolygonD> boundaries)
        {
            var counterBoundaries = boundaries.Select(p => p.ReturnCounterClockWise()).ToList();
            return CGAPIInteropWrapper.OverlappedPolygons(counterBoundaries);
        }
    }
}
