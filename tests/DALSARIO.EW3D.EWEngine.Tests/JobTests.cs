using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.EW3D.EWEngine.Tests
{
    /// <summary>
    /// One test for each job of the engine, on the sloping terrain z = 0.1 x.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void CutAndFillOfAFlatPadOnASlopeMatchTheHandFigures()
        {
            // Pad 20..80 x 20..80 at z 5: the ground is above it for x > 50 and below for x < 50.
            // Cut = 60 * integral 50..80 of (0.1x - 5) dx = 60 * 45 = 2700; fill is the same by symmetry.
            var pad = Site.Pad(20, 20, 80, 80, 5);
            var result = new CutFill(Site.SlopingTerrain()).Difference(new List<Tuple<Platform, IEnumerable<Polygon3D>, double>>
            {
                Tuple.Create(pad, (IEnumerable<Polygon3D>)new[] { new Polygon3D(pad.PtList) }, 0.0)
            });
            var volumes = result[pad].CutFillVolume;
            Assert.Equal(2700, Math.Abs(volumes[PlatFormCondition.CutType]), 3);
            Assert.Equal(2700, Math.Abs(volumes[PlatFormCondition.FillType]), 3);
        }

        [Fact]
        public void CutSectionFollowsTheTerrain()
        {
            var section = new CutTerrain(Site.SlopingTerrain()).Cut(new LineD(new PointD(10, 30), new PointD(90, 30)));
            // The line crosses the edge between the two triangles at x 30, a quarter of its length.
            Assert.Equal(new[] { 0, 0.25, 1 }, section.Select(p => Math.Round(p.Item1, 9)));
            Assert.Equal(new[] { 10.0, 30, 90 }, section.Select(p => Math.Round(p.Item2.X, 9)));
            Assert.All(section, p => Assert.Equal(0.1 * p.Item2.X, p.Item2.Z, 6));
        }

        [Fact]
        public void ContourAtHalfHeightRunsAlongXIs50()
        {
            var terrain = Site.SlopingTerrain();
            var contour = new Contour(terrain.Coordinates, terrain.Elements, terrain.Coordinates.Select(p => p.Z).ToList(), false);
            contour.GenerateContour(new List<double> { 0, 5, 10 });
            var atFive = contour.Data.GetGroupedLines().Where(l => Math.Abs(l.ZLevel - 5) < 1e-9).SelectMany(l => l.Points).ToList();
            Assert.NotEmpty(atFive);
            Assert.All(atFive, p => Assert.Equal(50, p.X, 6));
        }

        [Fact]
        public void AutoSlopeOfAFillPadReachesTheGround()
        {
            // In millimetres, as the engine works: flat ground at z 0 over 100 m, a 20 m pad at
            // z 5 m with fill slopes of 1:2. The slope falls 3 m over 6 m, crosses a 1 m berm and
            // falls the last 2 m over 4 m: the toe lies 11 m out from the pad edge.
            var ground = Site.SlopingTerrain(0, 1000);
            var pad = Site.Pad(40000, 40000, 60000, 60000, 5000, AutoSlope.Yes);
            var site = new PolygonD(new PointD(0, 0), new PointD(100000, 0), new PointD(100000, 100000), new PointD(0, 100000));
            var slopes = new AutoslopeComputation(new PolyHoles(site), new List<Platform> { pad }, new List<PolygonD>(), ground.Coordinates, ground,
                null, 5000, 10, true) { MaxSlopeLength = 100 }.GenerateSubPlatform();
            var parts = slopes[pad];
            Assert.NotEmpty(parts);
            var reach = parts.SelectMany(s => s.PtList).Max(p => Math.Max(Math.Abs(p.X - 50000), Math.Abs(p.Y - 50000)));
            Assert.Equal(21000, reach, 0);
            Assert.Contains(parts, s => s.PtList.All(p => Math.Abs(p.Z - 2000) < 1e-6));
        }

        [Fact]
        public void PlatformDetectionFindsTheYardShutInByFourPads()
        {
            // Four pads framing the square 20..30 x 20..30.
            var infill = new PlatformInfillV2();
            infill.Append(new[]
            {
                new Polygon3D(Site.Pad(10, 10, 40, 20, 3).PtList),
                new Polygon3D(Site.Pad(30, 20, 40, 40, 3).PtList),
                new Polygon3D(Site.Pad(10, 30, 30, 40, 3).PtList),
                new Polygon3D(Site.Pad(10, 20, 20, 30, 3).PtList),
            });
            var yard = Assert.Single(infill.Infills);
            Assert.Equal(100, yard.Area, 6);
            Assert.True(infill.CanFormPlatform(yard));
            Assert.All(infill.PopulatePlatforms(yard).SelectMany(p => p.PtList), p => Assert.Equal(3, p.Z, 6));
        }
    }
}
