/*
 * Converts platform, boundary and effective-platform input into snap-rounded engine data. Convert
 * first cleans each platform and boundary polygon. It then assigns each effective platform to the
 * first platform the quad tree finds containing it. The cleaned polygons and the grouped
 * effective-platform shapes go to SnappingConstructionBase for one snap-rounding pass. Afterwards
 * the snapped outlines and edge-index maps are read back per platform and per contained effective
 * platform, and each snapped edge copies its slope settings from the source edge at the recorded
 * index. Effective platforms that no platform contains are passed on unsnapped.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Point = DALSARIO.Geometry.PointD;
using EffectivePlatform = DALSARIO.EW3D.Data.Entities.EffectivePlatform;

namespace DALSARIO.EW3D.Engine.Compatibility
{
    /// <summary>
    /// Originally, snap rounding is working exclusively for traditional platform and boundary input.
    /// To accomodate the EffectivePlatform, some function require us to record the input index for later reference.
    /// Thus this converter is developed to do so.
    /// </summary>
    public class PlatformSnapRoundConverter
    {
        
        /// <summary>
        /// Platform shape tagged with its position in the input PlatformCollection, so a quad-tree
        /// hit can be mapped back to that platform. Containment casts every tree polygon to this
        /// type, so only instances of it may be inserted into that tree.
        /// </summary>
        private class PolygonDWithIndex : PolygonD
        {
            public int Index { get; }

            public PolygonDWithIndex(int index, PolygonD poly) : base(poly.PointList)
            {
                Index = index;
            }
        }

        /// <summary>
        /// Drops each point equal to the one just before it, then returns an empty polygon if fewer
        /// than three points remain. For example A, A, B, C becomes A, B, C, while A, B, B becomes
        /// A, B and so comes back empty. Only neighbours are compared, so a closing point equal to
        /// the first is kept.
        /// </summary>
        private static PolygonD CleanInput(PolygonD shape)
        {
            var poly = new PolygonD();
            foreach (var p in shape)
            {
                if(!poly.Any() || poly.Last() != p)
                {
                    poly.Add(p);
                }
            }

            if(poly.Count() < 3)
            {
                return new PolygonD();
            }
            else
            {
                return poly;
            }
        }

        /// <returns>Index of containing platform, maintaining the precedence list.</returns>
        private static int Containment(QuadTree<PolygonDQuadObject> quadTree, EffectivePlatform ePlatform)
        {
            // The bounding rectangle narrows the candidates before the exact test. The first
            // candidate in query order that contains the whole shape wins, and -1 means none did.
            var rb = ePlatform.Shape.RectBound();
            var queryResult = quadTree.Query(rb);

            foreach (var poly in queryResult)
            {
                if (((PolygonDWithIndex)poly.Polygon).Contains(ePlatform.Shape))
                {
                    return ((PolygonDWithIndex)poly.Polygon).Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Splits effective platforms into those contained by a platform, grouped under that
        /// platform's input index in ascending key order, and those contained by none. Within a
        /// group, items keep their order from effectivePlatforms, which later pairs item i with
        /// snapped inner polygon i.
        /// </summary>
        private static Tuple<SortedDictionary<int, List<EffectivePlatform>>, List<EffectivePlatform>> EffectivePlatformMapping(PlatformCollection platforms,
            EffectivePlatformCollection effectivePlatforms)
        {
            if(effectivePlatforms.Count == 0)
            {
                return new Tuple<SortedDictionary<int, List<EffectivePlatform>>, List<EffectivePlatform>>(new SortedDictionary<int, List<EffectivePlatform>>(), new List<EffectivePlatform>());
            }

            var nonContainedEP = new List<EffectivePlatform>();
            var containedEP = new SortedDictionary<int, List<EffectivePlatform>>();

            var quadTree = new QuadTree<PolygonDQuadObject>(new Tuple<double, double>(1, 1), 10);

            // The tree holds the raw platform shapes, not the cleaned ones; the tagged index
            // becomes the group key later used with platforms and SnappedInnerPlatforms.
            for(int idx = 0; idx < platforms.Count; idx++)
            {
                quadTree.Insert(new PolygonDQuadObject(new PolygonDWithIndex(idx, platforms[idx].Shape)));
            }

            //containment. (while maintaining the self precedence)
            foreach (var ep in effectivePlatforms)
            {
                var idx = Containment(quadTree, ep);
                if (idx != -1)
                {
                    if (!containedEP.ContainsKey(idx))
                    {
                        containedEP.Add(idx, new List<EffectivePlatform>() { ep });
                    }
                    else
                    {
                        containedEP[idx].Add(ep);
                    }
                }
                else
                {
                    // These keep their original shape and reach the result unsnapped through
                    // EffPlatformContainer.
                    nonContainedEP.Add(ep);
                }
            }

            return new Tuple<SortedDictionary<int, List<EffectivePlatform>>, List<EffectivePlatform>>(containedEP, nonContainedEP);
        }

        /// <summary>
        /// Returns one engine platform per input platform in input order, including platforms whose
        /// shapes were emptied by cleaning.
        /// </summary>
        public static SnapRoundedData Convert(
            PlatformCollection platforms, 
            BoundaryCollection boundaries, 
            EffectivePlatformCollection effectivePlatforms,
            SlopeGeneration slopeGeneration,
            Data.Parameters.Kernel kernel,
            double tolerance)
        {
            var snapOption = new SnapRoundingOption(tolerance, false, false, 1);
            // Cleaning maps position to position, so cleanPlatform[i] still matches platforms[i]
            // even when a shape comes back empty.
            var cleanPlatform = platforms.Select(p => CleanInput(p.Shape)).ToList();
            var cleanBoundaries = boundaries.Select(p => CleanInput(p.Shape)).ToList();

            var epResult = EffectivePlatformMapping(platforms, effectivePlatforms);

            // Keeps each group's list order, so inner polygon i under a key matches effective
            // platform i in epResult.Item1; these shapes skip CleanInput.
            var innerPlatformsDict = new SortedDictionary<int, List<PolygonD>>(epResult.Item1.ToDictionary(ep => ep.Key, ep =>ep.Value.Select(plat => plat.Shape).ToList()));

            var snapBase = new SnappingConstructionBase(cleanPlatform, cleanBoundaries, new List<List<Point>>(), innerPlatformsDict);

            // Must run before SnappedPlatforms, SnapEdgeIndex, SnappedInnerPlatforms,
            // SnapInnerEdgeIndex and SnappedBoundaries are read below.
            snapBase.PerformSnapRounding(snapOption);

            var snappedPlatform = GetSnapRoundedPlatform(snapBase, platforms, cleanPlatform, slopeGeneration, kernel);
            var snappedEffPlatform = GetSnapRoundedEffPlatform(snapBase, platforms, epResult.Item1, slopeGeneration, kernel);

            return new SnapRoundedData()
            {
                Platforms = snappedPlatform,
                Boundaries = snapBase.SnappedBoundaries,
                EffectivePlatform = new EffPlatformContainer(epResult.Item2, snappedEffPlatform),
            };

        }

        /// <summary>
        /// Builds one engine effective platform per contained input, under the same platform key.
        /// Only the slope-in fields of the source edges are used. Each inner point takes its height
        /// from Polygon3D.GetZ on the containing platform's points.
        /// </summary>
        private static SortedDictionary<int, List<DALSARIO.EW3D.EWData.EffectivePlatform>> GetSnapRoundedEffPlatform(
            SnappingConstructionBase constructionBase,
            PlatformCollection platforms,
            SortedDictionary<int, List<EffectivePlatform>> effectivePlatformList,
            SlopeGeneration slopeGeneration,
            Data.Parameters.Kernel kernel)
        {
            var container = new SortedDictionary<int, List<DALSARIO.EW3D.EWData.EffectivePlatform>>();

            foreach(var kvp in effectivePlatformList)
            {
                var platform = platforms[kvp.Key];
                container.Add(kvp.Key, new List<EWData.EffectivePlatform>());

                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    var effPlat = kvp.Value[i];
                    var innerPoly = new PolygonD();
                    var poly3D = new Polygon3D();
                    var autoSlopes = new List<AutoSlopeLimitingInfo>();
                    var cutFillRatios = new List<CutFillRatio>();

                    // Shapes with two or fewer points still get an entry, with empty lists, so
                    // each group keeps one output per input.
                    if (effPlat.Shape.PCount > 2)//prevent null input
                    {
                        poly3D = new Polygon3D(platform.Points.ToList());
                        innerPoly = constructionBase.SnappedInnerPlatforms[kvp.Key][i];

                        // Entries index the effective platform's original edges; one ratio and one
                        // slope design is made per entry, in entry order.
                        var snappedEdges = constructionBase.SnapInnerEdgeIndex[kvp.Key][i];

                        var edgeList = effPlat.Edges.ToList();
                        // The slope-in ratio fills all three ratio slots, with zero replaced by
                        // kernel.CutFillMinRatio.
                        cutFillRatios = snappedEdges.Select(
                            idx => new CutFillRatio(
                                CutFillRatioCorrection(edgeList[idx].Slope.SlopeInRatio, kernel),
                                CutFillRatioCorrection(edgeList[idx].Slope.SlopeInRatio, kernel),
                                CutFillRatioCorrection(edgeList[idx].Slope.SlopeInRatio, kernel),
                                edgeList[idx].Slope.Direction.ToEwAutoSlope(),
                                edgeList[idx].Slope.Direction.ToEwDirection()
                                )).ToList();

                        // Likewise the slope-in maximum height and drain fill all three height and
                        // drain slots.
                        autoSlopes = snappedEdges.Select(
                            idx => new AutoSlopeLimitingInfo(
                                edgeList[idx].Slope.SlopeInMaxHeight,
                                edgeList[idx].Slope.SlopeInMaxHeight,
                                edgeList[idx].Slope.SlopeInMaxHeight,
                                edgeList[idx].Slope.BermLength,
                                slopeGeneration.UseVDrainLegacy,
                                edgeList[idx].Slope.SlopeInDrain.SlopeDrainConverter(),
                                edgeList[idx].Slope.SlopeInDrain.SlopeDrainConverter(),
                                edgeList[idx].Slope.SlopeInDrain.SlopeDrainConverter())).ToList();

                    }

                    
                    var thisPlatform = new EWData.EffectivePlatform
                    {
                        PtList = innerPoly.Select(p => new Point3D(p, poly3D.GetZ(p))).ToList(),
                        CutFillRatios = cutFillRatios,
                        SlopeDesigns = autoSlopes,
                    };

                    container[kvp.Key].Add(thisPlatform);
                }
            }
            return container;
        }

        /// <summary>
        /// Replaces exactly 0.0 with kernel.CutFillMinRatio and returns any other value unchanged,
        /// negatives included; 0.0 gives CutFillMinRatio, 1.5 gives 1.5.
        /// </summary>
        private static double CutFillRatioCorrection(double ratio, Data.Parameters.Kernel kernel)
        {
            if (ratio == 0.0)
            {
                return kernel.CutFillMinRatio;
            }

            return ratio;
        }

        /// <summary>
        /// Pairs cleanPlatformPoly[i] with platforms[i] and with position i of the construction
        /// base. Each snapped-edge index picks the source edge whose ratios, maximum heights,
        /// drains and wall heights apply.
        /// </summary>
        private static List<EWData.Platform> GetSnapRoundedPlatform(
            SnappingConstructionBase constructionBase, 
            PlatformCollection platforms, 
            List<PolygonD> cleanPlatformPoly,
            SlopeGeneration slopeGeneration,
            Data.Parameters.Kernel kernel)
        {
            var container = new List<EWData.Platform>();
            for (int i = 0; i < cleanPlatformPoly.Count; i++)
            {
                var platform = platforms[i];

                var poly = cleanPlatformPoly[i];
                var outerPoly = new PolygonD();
                var poly3D = new Polygon3D();
                var autoSlopes = new List<AutoSlopeLimitingInfo>();
                var cutFillRatios = new List<CutFillRatio>();
                var startEndWallHeights = new List<StartEndWallHeight>();

                // Only shapes emptied by CleanInput fail here; they still yield a platform with
                // empty lists, keeping positions aligned with the input.
                if (poly.PCount > 2)//prevent null input
                {
                    // Heights come from the unsnapped 3D points, so each snapped 2D point gets its
                    // Z from Polygon3D.GetZ.
                    poly3D = new Polygon3D(platform.Points.ToList());
                    outerPoly = constructionBase.SnappedPlatforms[i];
                    var snappedEdges = constructionBase.SnapEdgeIndex[i];

                    var edgeList = platform.Edges.ToList();
                    cutFillRatios = snappedEdges.Select(
                        idx => new CutFillRatio(
                            CutFillRatioCorrection(edgeList[idx].Slope.CutRatio, kernel),
                            CutFillRatioCorrection(edgeList[idx].Slope.FillRatio, kernel),
                            CutFillRatioCorrection(edgeList[idx].Slope.SlopeInRatio, kernel),
                            edgeList[idx].Slope.Direction.ToEwAutoSlope(),
                            edgeList[idx].Slope.Direction.ToEwDirection()
                            )).ToList();

                    autoSlopes = snappedEdges.Select(
                        idx => new AutoSlopeLimitingInfo(
                            edgeList[idx].Slope.CutMaxHeight,
                            edgeList[idx].Slope.FillMaxHeight,
                            edgeList[idx].Slope.SlopeInMaxHeight,
                            edgeList[idx].Slope.BermLength,
                            slopeGeneration.UseVDrainLegacy,
                            edgeList[idx].Slope.SlopeOutCutDrain.SlopeDrainConverter(),
                            edgeList[idx].Slope.SlopeOutFillDrain.SlopeDrainConverter(),
                            edgeList[idx].Slope.SlopeInDrain.SlopeDrainConverter())).ToList();

                    startEndWallHeights = snappedEdges.Select(
                        idx => new StartEndWallHeight(
                            edgeList[idx].WallHeight.SlopeStartConfig,
                            edgeList[idx].WallHeight.RelativeHeight.WallHeightConverter(),
                            edgeList[idx].WallHeight.AbsHeight.WallHeightConverter())).ToList();
                }

                // Name falls back to an empty string when Mark is null, and InputIndexReference
                // records the input position i.
                var thisPlatform = new EWData.Platform
                {
                    Name = platform.Mark ?? string.Empty,
                    PlatformType = platform.Type.ToEwPlatformType(),
                    PtList = outerPoly.Select(p => new Point3D(p, poly3D.GetZ(p))).ToList(),
                    CutFillRatios = cutFillRatios,
                    PavementThickness = platform.PavementThickness,
                    FixHeight = platform.FixHeight,
                    SlopeDesigns = autoSlopes,
                    WallHeight = startEndWallHeights,
                    InputIndexReference = i,
                    GenerateExtras = platform.GenerateExtras,
                    XProp = platform.XProperties,
                };

                container.Add(thisPlatform);
            }
            return container;
        }
    }
}
