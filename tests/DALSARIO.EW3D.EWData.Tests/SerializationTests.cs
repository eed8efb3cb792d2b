using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void PlatformComesBackWithEveryField()
        {
            var platform = Shapes.Square();
            platform.PavementThickness = 0.3;
            platform.PlatformType = PlatformType.Pond;
            platform.InputIndexReference = 3;
            platform.GenerateExtras = true;
            platform.WallHeight[2] = new StartEndWallHeight(1, 2);

            var copy = Shapes.RoundTrip(platform, new Platform());

            Assert.Equal(("P1", 0.3, PlatformType.Pond, 3, true, (string)null), (copy.Name, copy.PavementThickness, copy.PlatformType, copy.InputIndexReference, copy.GenerateExtras, copy.XProp));
            Assert.Equal(platform.PtList, copy.PtList);
            Assert.Equal(new double[] { 1, 2, 3, 4 }, copy.CutFillRatios.Select(r => r.CutRatio));
            Assert.Equal(SlopeStartHeightConfig.UseRelativeHeight, copy.WallHeight[2].SlopeStartHeight);
            Assert.Equal(2, copy.WallHeight[2].RelativeHeight.ZLevel2);
            platform.XProp = "pad";
            Assert.Equal("pad", Shapes.RoundTrip(platform, new Platform()).XProp);
        }

        [Fact]
        public void SubPlatformComesBackAndRecomputesAnUnsetType()
        {
            var edge = new Line3D(new Point3D(0, 0, 0), new Point3D(8, 0, 0));
            var band = new SubPlatform2(PlatFormCondition.FillType)
            {
                Name = "S1", PtList = { new Point3D(0, 0, 0), new Point3D(8, 0, 0), new Point3D(8, 4, -2) },
                PlatformEdge = edge, SlopeStartEdge = edge, WhichLayer = 1, CutMaxH = 1, FillMaxH = 2, SlopeInMaxH = 3,
                SlopeOutOrIn = Direction.Out, CutFillOption = new CutFillRatio(2, 1.5, 4, AutoSlope.Yes, Direction.Out), XProp = "x",
            };

            var copy = Shapes.RoundTrip(band, new SubPlatform2());
            band.SubPlatformType = SubPlatformType.Auxiliary;
            var typed = Shapes.RoundTrip(band, new SubPlatform2());

            Assert.Equal(("S1", PlatFormCondition.FillType, Direction.Out, 1, 2.0, 3.0, "x"), (copy.Name, copy.PlatformCondition, copy.SlopeOutOrIn, copy.WhichLayer, copy.FillMaxH, copy.SlopeInMaxH, copy.XProp));
            Assert.Equal(AutoSlope.Yes, copy.CutFillOption.AutoSlope);
            Assert.Equal(SubPlatformType.Berm, copy.SubPlatformType);
            Assert.Equal(SubPlatformType.Auxiliary, typed.SubPlatformType);
        }

        [Fact]
        public void SlopeLimitsComeBackWithTheirDrains()
        {
            var limits = new AutoSlopeLimitingInfo(3, 4, 5, 2, false, new VSlopeDrain(100, 200, 1, 2), new NoneDrain(), new NoneDrain());

            var copy = Shapes.RoundTrip(limits, new AutoSlopeLimitingInfo());

            Assert.Equal((3.0, 4.0, 5.0, 2.0, false), (copy.CutMaxHeight, copy.FillMaxHeight, copy.SlopeInMaxHeight, copy.BermLength, copy.LegacyVDrainHandling));
            Assert.Equal(300, Assert.IsType<VSlopeDrain>(copy.SlopeOutCutDrain).TotalXLength);
            Assert.IsType<NoneDrain>(copy.SlopeInDrain);
        }

        [Fact]
        public void OlderVersionsFillTheFieldsTheyLackWithDefaults()
        {
            // CutFillRatio version 2: a boundary slope becomes an outward slope without auto-slope.
            var ratio = Shapes.Read(new CutFillRatio(), w => { w.Write(2); w.Write(1.0); w.Write(3.0); w.Write((int)AutoSlope.Yes); w.Write((int)Direction.Boundary); });
            Assert.Equal((1.0, 3.0, 1.5, AutoSlope.No, Direction.Out), (ratio.CutRatio, ratio.FillRatio, ratio.SlopeInRatio, ratio.AutoSlope, ratio.SlopeDirection));

            // AutoSlopeLimitingInfo version 1: one drain width for all slopes, 0 meaning none.
            var drained = Shapes.Read(new AutoSlopeLimitingInfo(), w => { w.Write(1); w.Write(3.0); w.Write(4.0); w.Write(2.0); w.Write(300.0); });
            var undrained = Shapes.Read(new AutoSlopeLimitingInfo(), w => { w.Write(1); w.Write(3.0); w.Write(4.0); w.Write(2.0); w.Write(0.0); });
            Assert.Equal((3.0, true), (drained.SlopeInMaxHeight, drained.LegacyVDrainHandling));
            Assert.Equal(600, drained.SlopeInDrain.TotalXLength);
            Assert.IsType<NoneDrain>(undrained.SlopeOutFillDrain);

            // StartEndWallHeight version 1: one relative height at both ends.
            var wall = Shapes.Read(new StartEndWallHeight(), w => { w.Write(1); w.Write(1.5); });
            Assert.Equal((SlopeStartHeightConfig.UseNeigbor, 1.5, 1.5), (wall.SlopeStartHeight, wall.RelativeHeight.ZLevel1, wall.RelativeHeight.ZLevel2));

            // Platform version 4: no type, index reference, extras or wall heights yet.
            var old = Shapes.Square();
            var platform = Shapes.Read(new Platform(), w =>
            {
                w.Write(4); w.Write("old"); w.Write(0.2);
                old.PtList.SerializeWithTypes(w);
                old.CutFillRatios.SerializeWithTypes(w);
            });
            Assert.Equal(("old", 4, 4, -1, 0), (platform.Name, platform.PtList.Count, platform.CutFillRatios.Count, platform.InputIndexReference, platform.WallHeight.Count));
        }

        [Fact]
        public void UnknownVersionsAreRefused()
        {
            void Version99(BinaryWriter w) => w.Write(99);

            Assert.Throws<SerializeVersionNotFound>(() => Shapes.Read(new Platform(), Version99));
            Assert.Throws<SerializeVersionNotFound>(() => Shapes.Read(new SubPlatform2(), Version99));
            Assert.Throws<SerializeVersionNotFound>(() => Shapes.Read(new CutFillRatio(), Version99));
            Assert.Throws<SerializeVersionNotFound>(() => Shapes.Read(new Zone(), Version99));
        }
    }
}
