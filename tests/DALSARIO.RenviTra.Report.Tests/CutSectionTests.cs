using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.RenviTra.Report.CutSection;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;
using GradientTypes = DALSARIO.RenviTra.Engine.GradientTypes;

namespace DALSARIO.RenviTra.Report.Tests
{
    public class CutSectionTests
    {
        private static (RoadSectionView view, List<vdFigure> figures) Draw(SectionRoad road, double step, double[] ground,
            CrossSectDetailLayers layers = null, double chainage = 10, GradientTypes gradient = GradientTypes.Ratio)
        {
            var vdraw = new VDraw();
            var view = new RoadSectionView(vdraw, road, layers ?? new CrossSectDetailLayers(), chainage, gradient);
            view.Draw(step, ground);
            return (view, vdraw.Doc.Model.Entities.ToList());
        }

        private static IEnumerable<string> Texts(IEnumerable<vdFigure> figures, string layer)
            => figures.OfType<vdText>().Where(t => t.Layer.Name == layer).Select(t => t.TextString);

        // Ground 98.000 at -20 m, 99.000 at the centre line and 107.000 at +20 m: fill on the left,
        // cut on the right.
        private static readonly double[] Ground = { 98000, 99000, 107000 };

        [Fact]
        public void CutSectionHoldsItsSlopeLines()
        {
            var (view, figures) = Draw(new SectionRoad(), 20000, Ground);

            // Fill 1:2 down to the ground on the left, cut 1:1.5 up to it on the right.
            var profile = figures.OfType<vdPolyline>().Single(p => p.Layer.Name == "Line_Platform");
            Assert.Equal(new[] { (-6111.1, 98694.4), (-3500, 100000), (0, 100070), (3500, 100000), (5000, 101000) },
                profile.VertexList.Select(v => (Math.Round(v.x, 1), Math.Round(v.y, 1))));
            Assert.Equal(new[] { "Slope", "Carriageway", "Slope" }, view.Platform.RProfile.GetProfile().Select(r => r.Type));
            Assert.Equal(new[] { "1:2.0", "1:50.0", "1:50.0", "1:1.5" }, Texts(figures, "Text_Gradient"));
            Assert.Single(figures.OfType<vdPolyhatch>(), h => h.Layer.Name == "Solid_LocalHatchFill1");
            Assert.Single(figures.OfType<vdPolyhatch>(), h => h.Layer.Name == "Solid_LocalHatchFill2");
            Assert.True(view.Context.CutArea > 0 && view.Context.FillArea > 0);
            // The level table reads the proposed levels off the drawn profile, toes and crown included.
            Assert.Contains("100.07", Texts(figures, "Text_Text"));
            Assert.Contains("98.69", Texts(figures, "Text_Text"));
            Assert.Contains("101.00", Texts(figures, "Text_Text"));
            Assert.False(view.Context.WarningMessage);
        }

        [Fact]
        public void SlopesThatMissTheGroundRaiseTheWarning()
        {
            // The fill slope runs off the left end of the ground: no toe drain, and a warning.
            var (view, figures) = Draw(new SectionRoad { ToeDrain = true }, 20000, new double[] { 90000, 99000, 107000 });
            Assert.True(view.Context.WarningMessage);
            Assert.Equal(new[] { "Slope", "Carriageway", "Slope" }, view.Platform.RProfile.GetProfile().Select(r => r.Type));
            Assert.Equal(-20000, view.Platform.RProfile.GetProfile().First().From.X, 6);
            Assert.Single(figures.OfType<vdText>(), t => t.Layer.Name == "Text_WarningMsg");

            // Ground narrower than the road: the carriageway is cut to it and no slope is drawn.
            (view, _) = Draw(new SectionRoad(), 2000, new double[] { 99000, 99000, 99000 });
            Assert.True(view.Context.WarningMessage);
            var range = Assert.Single(view.Platform.RProfile.GetProfile());
            Assert.Equal((-2000.0, 2000.0), (range.From.X, range.To.X));
        }

        [Fact]
        public void FillSlopeThatMeetsTheGroundGetsAToeDrain()
        {
            var (view, _) = Draw(new SectionRoad { ToeDrain = true }, 20000, Ground);
            var drain = view.Platform.RProfile.GetProfile().Single(r => r.Type == "TOE Drain");
            // Hung from the toe of the left fill slope; the right side is in cut and gets none.
            Assert.Equal((-6111.1, 98694.4), (Math.Round(drain.From.X, 1), Math.Round(drain.From.Y, 1)));
        }

        [Fact]
        public void SectionSettingsShapeTheDrawing()
        {
            // Gradients as percentages; the automatic datum drops to 5 m below the lowest road level.
            var (view, figures) = Draw(new SectionRoad(), 20000, Ground, gradient: GradientTypes.Percentage);
            Assert.Equal(new[] { "50.0%", "2.0%", "2.0%", "66.7%" }, Texts(figures, "Text_Gradient"));
            Assert.Equal(95000, view.Context.Datum);

            // Past the end of the road string the road drawers draw nothing.
            (view, figures) = Draw(new SectionRoad(), 20000, Ground, chainage: 100);
            Assert.Null(view.Platform.RProfile);
            Assert.DoesNotContain(figures, f => f.Layer?.Name == "Line_Platform" || f.Layer?.Name == "Text_Gradient");
        }

        [Fact]
        public void KerbAndDrainHangFromTheDrainReserve()
        {
            var (_, figures) = Draw(new SectionRoad { LeftDrain = true }, 20000, Ground);

            // Kerb type A at the reserve 4 m left: the drain starts at its outer lip (W1 + W2 + X
            // = 850 out, H1 = 125 up); the drain's end line drops from the slope to the drain.
            var kerb = figures.OfType<vdPolyhatch>().Single(h => h.Layer.Name == "Line_Kerb");
            Assert.Equal((-4850.0, 100125.0), (kerb.BoundingBox.Left, kerb.BoundingBox.Top));
            var drain = figures.OfType<vdPolyline>().Single(p => p.Layer.Name == "Line_Drainage");
            Assert.Equal((-4850.0, 100125.0), (drain.VertexList[0].x, drain.VertexList[0].y));
            var endLine = figures.OfType<vdLine>().Single(l => l.Layer.Name == "Line_Drainage");
            Assert.Equal(endLine.StartPoint.x, endLine.EndPoint.x);
            Assert.Equal(100000 - 0.5 * (-3500 - endLine.StartPoint.x), endLine.StartPoint.y, 6);
            Assert.Equal(100125, endLine.EndPoint.y);

            var layers = new CrossSectDetailLayers { DrainType = (DrainType)99 };
            Assert.Throws<NotSupportedException>(() => Draw(new SectionRoad { LeftDrain = true }, 20000, Ground, layers));
        }

        [Fact]
        public void PlatformSectionsGetTheirDimensionsAndDrains()
        {
            var vdraw = new VDraw();
            var road = new SectionRoad();
            var view = new RoadSectionView(vdraw, road, new CrossSectDetailLayers());
            // A named 10 m platform over level ground from -5 m; its first segment ends 4 m out,
            // at the left drain reserve.
            view.Draw(5000, new double[] { 99000, 99000, 99000 }, section =>
            {
                section.PlatformName = "P1";
                section.PlatformLines.Add(new Line3D(new Point3D(0, 0, 100000), new Point3D(10000, 0, 100000)));
                section.MetaData.Add(0, new PlatformSegmentInfo
                {
                    Type = SegmentType.Platform,
                    TerrainStart = new Point3D(0, 0, 99000), TerrainEnd = new Point3D(4000, 0, 99000),
                    PlatformStart = new Point3D(0, 0, 100000), PlatformEnd = new Point3D(4000, 0, 100000),
                });
            });

            // The platform's width, then the overall width, each with a leader down to the road.
            var dims = new PlatformDimensionsDrawer().Draw(view.Context).ToList();
            Assert.Equal(new[] { "10.000m", "10.000m" }, dims.OfType<VDimension>().Select(d => d.DimText));
            Assert.Equal(2, dims.OfType<VLine>().Count());

            // Kerb at the segment's end, -5 m + 4 m, at the higher of the platform and ground levels.
            road.LeftDrain = true;
            var drain = new PlatformKerbDrainDrawer().Draw(view.Context).ToList();
            var kerb = drain.OfType<VPolyhatch>().Single().Me;
            Assert.Equal((-1850.0, 100125.0), (kerb.BoundingBox.Left, kerb.BoundingBox.Top));
            var endLine = drain.OfType<VLine>().Single();
            Assert.Equal((-2300.0, 100024.0, 100125.0), (endLine.StartPoint.X, Math.Round(endLine.StartPoint.Y, 6), endLine.EndPoint.Y));
        }

        [Fact]
        public void DimensionRangesClipToTheGround()
        {
            Assert.Equal(new[] { new PointD(1, 1) }, new List<PointD> { new PointD(1, 1) }.ToDimRange("A").AllPoints);
            Assert.Empty(new List<PointD>().ToDimRange("A").Intermediate);

            var range = new List<PointD> { new PointD(-10, 0), new PointD(0, 10), new PointD(10, 0) }.ToDimRange("A");
            var clipped = range.Clip(-5, 20, out bool left, out bool right);
            Assert.Equal(new[] { new PointD(-5, 5), new PointD(0, 10), new PointD(10, 0) }, clipped.AllPoints);
            Assert.Equal((true, false, "A"), (left, right, clipped.Type));
            // A window past the range leaves less than a segment of it, which callers drop.
            Assert.Single(range.Clip(20, 30, out left, out right).AllPoints);
        }
    }
}
