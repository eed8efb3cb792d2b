/*
 * Produces cut, fill and topsoil cross-section polygons for cut lines along a road by intersecting
 * the road's cross sections with terrain. PreProcess must run before GetAreas, since it fills the
 * center-point map and builds the profile getter that GetAreas calls. PreProcess scales each
 * cross-section line by SCALE, cuts it against the terrain and stores the result by line. The
 * getter later turns a cut line's terrain sections into a 2D profile, picks a slope shape and
 * builds a RoadProfile. GetAreas asks that profile for 2D cut, fill and topsoil polygons and lifts
 * them back onto the 3D cut line.
 */
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.Engine.Volume.EndArea;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Report.CutSection;
using DALSARIO.RenviTra.Report.CutSection.Slope;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Engine.ChainageFormatters;
using DALSARIO.Road.Engine.CrossSections;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using ILine = DALSARIO.Geometry.Line3D;
using Line2 = DALSARIO.EW3D.EWReport.CutSection.PlatformTerrainSection;

namespace DALSARIO.Road.Engine.EndArea
{
    public class InputBasedEndAreaMethod : ICutLineAreaProvider
    {
        /// <summary>
        /// Keyed by cross-section mark, holding each section's center point already multiplied by
        /// SCALE; null until PreProcess runs.
        /// </summary>
        private Dictionary<string, PointD> _centerPointMap;
        /// <summary>
        /// Built in PreProcess; it finds a cut line's terrain sections by its line, so the
        /// definition's line must equal one of the scaled cross-section lines or the dictionary
        /// lookup throws.
        /// </summary>
        private Func<CutLineDefintion, RoadProfile> _profileGetter;

        private readonly CrossSectionParams _crossSectionParams;
        private readonly SlopeGeneration _slopeParams;
        private readonly RoadStringEngine _road;
        private readonly Func<RoadStringEngine, IRoadString> _roadWrapperFactory;
        private readonly DALSARIO.CGAPINet.ElementCoordinate3D _terrain;
        private readonly double _topsoilDepth;
        /// <summary>
        /// Factor applied to cross-section lines, center points and left/right offsets, so geometry
        /// here is 1000 times the road's units; RoadEndAreas scales its cut lines by the same 1000.
        /// </summary>
        private const int SCALE = 1000;

        public InputBasedEndAreaMethod(DALSARIO.CGAPINet.ElementCoordinate3D terrain, double topsoilDepth,
            RoadStringEngine road, Func<RoadStringEngine, IRoadString> roadWrapperFactory, CrossSectionParams xsParams, SlopeGeneration slopeParams)
        {
            _terrain = terrain;
            _topsoilDepth = topsoilDepth;
            _road = road;
            _roadWrapperFactory = roadWrapperFactory;
            _crossSectionParams = xsParams;
            _slopeParams = slopeParams;
        }

        public CutLineAreaData GetAreas(CutLineDefintion line)
        {
            var profile = _profileGetter(line);
            var shapes = profile.GetCutFillAreas();
            var topsoilPolys = profile.GetTopSoil();
            var center = _centerPointMap[line.Mark];
            // Maps a 2D profile point to 3D: x is an offset from the section center along the cut
            // line's unit vector, and y becomes the elevation. Center (5000, 2000), unit vector
            // (1, 0) and point (-3000, 12) give (2000, 2000, 12).
            Polygon3D LiftToCoord(PolygonD polygonD)
            {
                var polypts = polygonD.Select(pt => new Point3D(center + pt.X * line.Line.UnitVector(), pt.Y));
                return new Polygon3D(polypts.ToList());
            }

            var cut = new List<CutFillCrossSection>();
            var fill = new List<CutFillCrossSection>();
            // Each shape carries a flag; the lifted polygon goes to the cut list when it is true
            // and to the fill list otherwise.
            foreach (var (polyd, iscut) in shapes)
            {
                var poly = LiftToCoord(polyd);
                if (iscut)
                    cut.Add(new CutFillCrossSection(poly));
                else
                    fill.Add(new CutFillCrossSection(poly));
            }
            // Topsoil polygons are lifted the same way but kept in one list with no cut/fill
            // split.
            var tops = topsoilPolys.Select(LiftToCoord)
                .Select(poly => new CutFillCrossSection(poly))
                .ToList();

            var data = new CutLineAreaData()
            {
                CutShapes = cut,
                FillShapes = fill,
                TolSoilPolygon3D = tops,
            };
            return data;
        }

        /// <summary>
        /// Returns the signed distance from the section center to the start of the first terrain
        /// line, with the sign taken from where the center maps along that line. GetTerrainLines
        /// subtracts it so that x = 0 falls on the center. Gives 0 when there are no sections, the
        /// first section has no terrain lines, or that line has zero length.
        /// </summary>
        private static double ComputeStartPosition(List<Line2> platformTerrainSections, PointD zeroPoint)
        {
            if (!platformTerrainSections.Any()) return 0;
            if (!platformTerrainSections[0].TerrainLines.Any()) return 0;

            var secLine = (LineD)platformTerrainSections[0].FirstTerrianLine;
            if (secLine.Length == 0) return 0;

            return PointD.Distance(zeroPoint, secLine.StartPoint) * Math.Sign(secLine.MapPointToLinePos(zeroPoint));
        }

        public void PreProcess(IEnumerable<LineD> allLines)
        {
            _centerPointMap = new Dictionary<string, PointD>();
            Dictionary<string, double> chainageMap = new Dictionary<string, double>();
            // Cross sections are generated with chainage labels shifted by the road's chainage
            // offset.
            var crosssections = _road.GetAllCrossSections(new OffsetFormatter(new ChainageFormatter(0, false), _road.Road.ChainageOffset), _crossSectionParams);
            var sectionLines = crosssections.Select(s => new CutLine(Scale(s.Line), s.Mark, _road.Road.CrossSectPlotterSettings))
                .ToList();
            // Only the first section seen for a mark is recorded, so later sections with the same
            // mark reuse its center and chainage; the chainage is stored unscaled.
            foreach (var section in crosssections)
            {
                if (!_centerPointMap.ContainsKey(section.Mark))
                {
                    _centerPointMap.Add(section.Mark, (section.CenterPoint * SCALE));
                }
                if (!chainageMap.ContainsKey(section.Mark))
                {
                    chainageMap.Add(section.Mark, section.Chainage);
                }
            }
            var cutter = new DALSARIO.EW3D.Engine.Inquiry.PlatformTerrainCut(new Dictionary<DALSARIO.EW3D.EWData.Platform, List<DALSARIO.EW3D.EWData.SubPlatform2>>(),
                _terrain, Enumerable.Empty<DALSARIO.EW3D.Data.Entities.Platform>());
            // Single throws unless each cut key holds exactly one line; that line becomes the key
            // the profile getter looks up.
            var sections = cutter.Cut(sectionLines)
                .ToDictionary(kv => kv.Key.Lines.Single(), kv => kv.Value.ToList());

            // The converted slope parameters, the road wrapper and the IncludeSlope flag are built
            // once here and captured by the getter instead of being rebuilt for every cut line.
            var slopeParams = new DALSARIO.EW3D.Data.Compatibility.TypicalSlopeConverter().Convert(_slopeParams);
            var rs = _roadWrapperFactory(_road);
            var autoSlope = _crossSectionParams.IncludeSlope;
            _profileGetter = l =>
            {
                var leftLength = ComputeStartPosition(sections[l.Line], _centerPointMap[l.Mark]);

                var cut2dLines = GetTerrainLines(sections[l.Line], leftLength, _topsoilDepth);
                ISlopeShape slopeShape;
                // AutoSlope needs at least one terrain segment; when slopes are off or there is no
                // terrain, the profile uses NoSlope.
                if (autoSlope && cut2dLines.Any())
                {
                    var terrain = new EW3D.EWReport.View.CutSectionView2.SegmentList();
                    // The OGL of each segment feeds the SegmentList, while the StrippedOGL lines
                    // are passed separately together with the topsoil depth.
                    foreach (var tl in cut2dLines) terrain.AddSegment(tl.OGL, EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Ogl);
                    slopeShape = new AutoSlope(slopeParams, PlatformConverter.SlopeDrainConverter(_slopeParams.CutProperties.SlopeDrain),
                    PlatformConverter.SlopeDrainConverter(_slopeParams.FillProperties.SlopeDrain),
                    PlatformConverter.SlopeDrainConverter(_slopeParams.SlopeInProperties.SlopeDrain), _slopeParams.UseVDrainLegacy, terrain, cut2dLines.Select(l1 => l1.StrippedOGL).ToList(), _topsoilDepth);
                }
                else slopeShape = new NoSlope();

                // Offsets are scaled and the left one is negated so left lies at negative x:
                // LeftOffset 15 and RightOffset 12 give a span from -15000 to 12000.
                return new RoadProfile(rs, chainageMap[l.Mark], slopeShape, cut2dLines,
                    -_crossSectionParams.LeftOffset * SCALE, _crossSectionParams.RightOffset * SCALE);
            };
        }

        /// <summary>
        /// Builds one continuous 2D ground profile across all the sections of a cut line, with x
        /// measured from the center and y as elevation.
        /// </summary>
        private static List<TerrainProfileCut2D> GetTerrainLines(List<Line2> sections, double leftLength, double topSoilDepth)
        {
            var terrainPoints = new List<PointD>();
            // With a leftLength of 4000 and section 0's platform lines totalling 6000, section 1
            // starts at x = 2000.
            for (int i = 0; i < sections.Count; i++)
            {
                //calc the section's start pos using the total length of all in-left-result using Sum()
                var currXPos = sections.Take(i)
                    .Sum(s => s.PlatformLines.Sum(pline => ((LineD)pline).Length)) - leftLength;

                //do the same for the terrain line
                var section = sections[i];
                // Terrain lines of length 1e-8 or less are dropped. Only the very first line adds
                // its start point, so each later section's first segment joins the last point of
                // the section before it.
                section.TerrainLines.Where(line => line.Length > 1e-8)
                    .ToList()
                    .ForEach(line => AddTerrainLineFromPlatform(ref currXPos, line, terrainPoints));
            }
            // Pairwise turns the point list into TerrainProfileCut2D segments, each one carrying
            // the topsoil depth.
            return terrainPoints.Pairwise((p1, p2) => new TerrainProfileCut2D(p1, p2, topSoilDepth))
                    .ToList();
        }

        /// <summary>
        /// Advances x by the line's length and records the end elevation; the start point is added
        /// only while the list is empty.
        /// </summary>
        private static void AddTerrainLineFromPlatform(ref double currXPos, ILine line, List<PointD> list)
        {
            if (list.Count == 0) list.Add(new PointD(currXPos, line.StartPoint.Z));
            currXPos += ((LineD)line).Length;
            list.Add(new PointD(currXPos, line.EndPoint.Z));
        }

        /// <summary>
        /// Scales both endpoints by SCALE; the resulting lines are the keys used later to find a
        /// cut line's terrain sections.
        /// </summary>
        private static LineD Scale(LineD input)
        {
            return new LineD(input.StartPoint * SCALE, input.EndPoint * SCALE);
        }

    }
}
