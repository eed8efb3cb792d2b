/*
 * Snap-rounds a set of platforms and their sub-platforms together and rebuilds them from the
 * snapped outlines. Polygons are flattened as each platform followed by its own sub-platforms, the
 * order that AllPlatformPolygons and PlatformIndexRef2 share and that ComplateTheRounding walks
 * with one running index. SnappingConstructionBase does the rounding at RoundSize; each snapped
 * outline then gets heights from its original plan, and platforms also remap their per-edge
 * cut/fill ratios and slope designs through the snap edge map. Platforms must be keyed 0..Count-1,
 * and PlatformIndexWithSubPlatforms needs a list, possibly empty, for each key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.DataStructures;
using EW2DPoint = DALSARIO.Geometry.PointD;
using EW3DPoint = DALSARIO.Geometry.Point3D;
using DALSARIO.EW3D.EWEngine.MeshManipulator;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms {
    public class PlatformSubPlatformRounding {
        public BiDictionary<int, Platform> Platforms { get; private set; }
        public Dictionary<int, List<SubPlatform2>> PlatformIndexWithSubPlatforms { get; private set; }
        public List<List<EW2DPoint>> VallyPts { get; private set; }
        /// <summary>
        /// Passed to PerformSnapRounding, so it can be changed up to the call to
        /// ComplateTheRounding.
        /// </summary>
        public double RoundSize { get; set; }
        public List<PolygonD> Boundaries { get; private set; }
        /// <summary>
        /// Filled by ComplateTheRounding from the snapped result.
        /// </summary>
        public List<PolygonD> SnappedBoundaries { get; private set; }

        public PlatformSubPlatformRounding(BiDictionary<int, Platform> platforms, Dictionary<int, List<SubPlatform2>> platformIndexWithSubPlatforms, List<PolygonD> boundaries, List<List<EW2DPoint>> vallyPts, double roundSize)
            : this(platforms, platformIndexWithSubPlatforms, vallyPts, roundSize) {
            this.Boundaries = boundaries;
        }

        /// <summary>
        /// This overload leaves Boundaries unset; SnappedVallyLines starts as an empty list.
        /// </summary>
        public PlatformSubPlatformRounding(BiDictionary<int, Platform> platforms, Dictionary<int, List<SubPlatform2>> platformIndexWithSubPlatforms, List<List<EW2DPoint>> vallyPts, double roundSize) {
            this.VallyPts = vallyPts;
            this.SnappedVallyLines = new List<List<LineD>>();
            this.Platforms = platforms;
            this.PlatformIndexWithSubPlatforms = platformIndexWithSubPlatforms;
            this.RoundSize = roundSize;
        }

        /// <summary>
        /// Built anew on each read; for example, platform 0 with two sub-platforms and platform 1
        /// with none give 0:P0, 1:S0a, 2:S0b, 3:P1.
        /// </summary>
        public BiDictionary<int, IPlatform> PlatformIndexRef2 {
            get {
                var result = new BiDictionary<int, IPlatform>();
                int idx = 0;
                var platformInd = this.PlatformIndexWithSubPlatforms;
                var platforms = this.Platforms;
                for (int i = 0; i < platforms.Count; i++) {
                    var platform = platforms.GetByFirst(i);
                    result.Add(idx++, platform);
                    for (int j = 0; j < platformInd[i].Count; j++) {
                        result.Add(idx++, platformInd[i][j]);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Same order as PlatformIndexRef2, so position k here belongs to entry k there.
        /// </summary>
        public List<PolygonD> AllPlatformPolygons {
            get {
                var result = new List<PolygonD>();
                var platforms = this.Platforms;
                for (int i = 0; i < platforms.Count; i++) {
                    var platform = platforms.GetByFirst(i);
                    var platformPoly = platform.PolyBound();
                    result.Add(platformPoly);
                    foreach (var subPlatform in this.PlatformIndexWithSubPlatforms[i]) {
                        var subPlatformPoly = subPlatform.PolyBound();
                        result.Add(subPlatformPoly);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Snapped platforms in key order, without their sub-platforms.
        /// </summary>
        public List<Platform> SnapRoundedPlatforms { get; private set; }

        /// <summary>
        /// Keeps the snapped X and Y, asks the original sub-platform for Z at each point, then
        /// copies its other settings into a new object.
        /// </summary>
        private static SubPlatform2 GenPlatform(SubPlatform2 subPlatform2, PolygonD snapSubPlatform) {
            SubPlatform2 platformPlan = subPlatform2;
            var points = snapSubPlatform.Select((pt) => {
                return new Point3D(pt.X, pt.Y, platformPlan.GetZ(pt));
            }).ToList();
            return new SubPlatform2() {
                Name = subPlatform2.Name,
                PtList = points,
                BermLength = subPlatform2.BermLength,
                CutFillOption = subPlatform2.CutFillOption,
                PlatformEdge = subPlatform2.PlatformEdge,
                SlopeStartEdge = subPlatform2.SlopeStartEdge,
                CutMaxH = subPlatform2.CutMaxH,
                FillMaxH = subPlatform2.FillMaxH,
                SlopeInMaxH = subPlatform2.SlopeInMaxH,
                SubPlatformType = subPlatform2.SubPlatformType,
                PlatformCondition = subPlatform2.PlatformCondition,
                SlopeOutOrIn = subPlatform2.SlopeOutOrIn,
                SmallSlope = subPlatform2.SmallSlope,
                WhichLayer = subPlatform2.WhichLayer,
                GenerateExtras = subPlatform2.GenerateExtras,
                XProp = subPlatform2.XProp
            };
        }

        /// <summary>
        /// snapEdgeMap gives, for each snapped edge, the original edge index; for example [0,0,1,2]
        /// yields ratios [r0,r0,r1,r2]. Slope designs are remapped the same way only when the
        /// original list is non-empty, otherwise an empty list is used.
        /// </summary>
        private static Platform GenPlatform(Platform platform, PolygonD snapPlatformPolygon, List<int> snapEdgeMap) {
            var cutFillRatio = platform.CutFillRatios;
            var platformPlan = platform.GetPlan();
            var slopeDesign = platform.SlopeDesigns;
            var points = snapPlatformPolygon.Select((pt) => {
                return new Point3D(pt.X, pt.Y, platformPlan.GetZ(pt));
            }).ToList();
            var snappedCutFills = (from int snapEdgeIndex in snapEdgeMap select cutFillRatio[snapEdgeIndex]).ToList();
            var slopeDesigns = (slopeDesign.Any()) ? (from int idx in snapEdgeMap select slopeDesign[idx]).ToList() : new List<AutoSlopeLimitingInfo>();
            return new Platform() {
                Name = platform.Name,
                InputIndexReference = platform.InputIndexReference,
                PavementThickness = platform.PavementThickness,
                PlatformType = platform.PlatformType,
                PtList = points,
                CutFillRatios = snappedCutFills,
                SlopeDesigns = slopeDesigns,
                GenerateExtras = platform.GenerateExtras,
                XProp = platform.XProp
            };
        }

        /// <summary>
        /// Check if there is self intersect
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        private bool NoSelfIntersect(PolygonD poly) {
            return !poly.IsSelfIntersect();
        }

        /// <summary>
        /// Each point list becomes its consecutive segments, n points giving n-1 lines; a list with
        /// fewer than two points gives an empty set.
        /// </summary>
        static List<List<LineD>> ConstructPtToLine(List<List<EW2DPoint>> pastVisitedPt) {
            var result = new List<List<LineD>>();
            foreach (var pts in pastVisitedPt) {
                var oneSet = new List<LineD>();
                for (int i = 0; i < pts.Count - 1; i++) {
                    oneSet.Add(new LineD(pts[i], pts[i + 1]));
                }
                result.Add(oneSet);
            }
            return result;
        }
        public List<List<LineD>> SnappedVallyLines {
            get; set;
        }

        /// <summary>
        /// Does the same as one set of ConstructPtToLine.
        /// </summary>
        static List<LineD> ConstructLine(List<EW2DPoint> pts) {
            List<LineD> line = new List<LineD>();
            for (int i = 0; i < pts.Count - 1; i++) {
                line.Add(new LineD(pts[i], pts[i + 1]));
            }
            return line;
        }

        static void CheckPolygon(List<PolygonD> polygonD) {
            polygonD.ForEach((poly) => { CheckPolygon(poly); });
        }
        static void CheckPolygon(PolygonD polygonD) {
            List<LineD> lines = (from line in polygonD.GetPolyLines() where line.Length == 0.0d select line).ToList();
        }

        /// <summary>
        /// Returns each snapped platform mapped to its kept snapped sub-platforms, and also fills
        /// SnapRoundedPlatforms, SnappedVallyLines and SnappedBoundaries.
        /// </summary>
        public Dictionary<Platform, List<SubPlatform2>> ComplateTheRounding() {
            this.SnapRoundedPlatforms = new List<Platform>();
            // The polygon list order decides which snapped polygon and edge map belong to which
            // platform, so it must match PlatformIndexRef2.
            EW3D.EWEngine.MeshManipulator.SnappingConstructionBase construction = new EW3D.EWEngine.MeshManipulator.SnappingConstructionBase(this.AllPlatformPolygons, Boundaries, VallyPts, new SortedDictionary<int, List<PolygonD>>());
            construction.PerformSnapRounding(this.RoundSize);
            List<PolygonD> platforms = construction.SnappedPlatforms;
            List<List<int>> edgListSet = construction.SnapEdgeIndex;
            // Each snapped extra point list becomes a chain of segments.
            this.SnappedVallyLines = construction.SnappedExtraPts.Select((pts) => { return ConstructLine(pts); }).ToList();
            this.SnappedBoundaries = construction.SnappedBoundaries;
            var subPlatformMap = new Dictionary<Platform, List<SubPlatform2>>();
            var indexRef = PlatformIndexRef2;
            var platformIndex = this.PlatformIndexWithSubPlatforms;
            int index = 0;
            // At the top of each pass, index points at a platform entry; the inner loop then steps
            // over that platform's sub-platform entries, one per sub-platform.
            while (index < platforms.Count) {
                var platform = (Platform)indexRef.GetByFirst(index);
                var snapedPlatformPoly = platforms[index];
                var snapEdgeIndex = edgListSet[index];
                var snapPlatform = GenPlatform(platform, snapedPlatformPoly, snapEdgeIndex);
                this.SnapRoundedPlatforms.Add(snapPlatform);
                index++;
                // The platform's key is found by reverse lookup so that its sub-platform list can
                // be read.
                var platformIndexVal = this.Platforms.GetBySecond(platform);
                var subPlatforms = platformIndex[platformIndexVal];
                var snapedSubPlats = new List<SubPlatform2>();
                for (int i = 0; i < subPlatforms.Count; i++) {
                    // Zero-area snapped sub-platforms, and rebuilt ones whose outline
                    // self-intersects, are dropped, but index still advances so later entries stay
                    // aligned.
                    if(platforms[index].Area != 0) {
                        var subPlatform = GenPlatform(subPlatforms[i], platforms[index]);
                        if (NoSelfIntersect(subPlatform.PolyBound())) {
                            snapedSubPlats.Add(subPlatform);
                        }
                    }
                    index++;
                    
                }
                subPlatformMap.Add(snapPlatform, snapedSubPlats);
            }
            return subPlatformMap;
        }
    }
}
