using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.NodeBranchCompute.Tests
{
    public class ElementGeometryTests
    {
        private static ElementGeometry Element(string mark, params PointD[] points)
        {
            // Ground falls from 10 to 8 and invert from 9 to 7; the level test relies on these
            // numbers.
            var element = new ElementGeometry(points.First(), points.Last(), 10, 8, 9, 7, 0.3, mark, ElementGeometry.ElementType.Drain);
            // The first and last points are the ends and the rest are bends, so at least two
            // points are needed.
            element.IntermediatePoints.AddRange(points.Skip(1).Take(points.Length - 2));
            return element;
        }

        [Fact]
        public void SideBranchesCrossingOrOverlappingAMainBranchAreFoundAlongIt()
        {
            // The main branch runs 20 long: (0,0)-(10,0)-(10,10).
            var main = Element("main", new PointD(0, 0), new PointD(10, 0), new PointD(10, 10));
            var crossing = Element("crossing", new PointD(5, -5), new PointD(5, 5));
            var overlap = Element("overlap", new PointD(2, 0), new PointD(6, 0));
            var apart = Element("apart", new PointD(20, 0), new PointD(20, 5));

            var result = new ComputeDiffElementConnection<ElementGeometry, ElementGeometry>(
                new List<ElementGeometry> { main }, new List<ElementGeometry> { crossing, overlap, apart }).ComputeIntersection();

            var found = result[main];
            // "apart" lies 10 beyond the main branch's end and is not found.
            Assert.Equal(new[] { "crossing", "overlap" }, found.Select(kv => kv.Key.Mark));
            var point = Assert.IsType<IntersectPoint>(found[0].Value);
            // The crossing point (5,0) is 5 of 20 along the main branch and 5 of 10 along the
            // crossing pipe.
            Assert.Equal(0.25, point.Pos1, 9);
            Assert.Equal(0.5, point.Pos2, 9);
            // The overlap begins at (2,0), which is 2 of 20 = 0.1 along the main branch.
            Assert.Equal(0.1, Assert.IsType<IntersectOverlay>(found[1].Value).StartPos, 9);
        }

        [Fact]
        public void LevelsAlongAnElementAreInterpolatedByDistance()
        {
            var element = Element("d", new PointD(0, 0), new PointD(30, 0), new PointD(30, 10));

            // 30 of 40 along, the ground has fallen 0.75 of its 2.0 from 10 and the invert 0.75 of 2.0 from 9.
            Assert.Equal(8.5, element.GetGroundLevels(1), 9);
            Assert.Equal(7.5, element.GetInvertLevels(1), 9);
        }

        [Fact]
        public void SerializedLevelsReadBackByVersion()
        {
            var element = Element("D1", new PointD(1, 2), new PointD(3, 4));
            element.DrainType = "U";
            element.D1 = 0.6;
            var stream = new MemoryStream();
            element.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var copy = new ElementGeometry();
            copy.Deserialize(new BinaryReader(stream));
            // The end point (3,4) and end invert 7 come from the fixture.
            Assert.Equal(("D1", 3.0, 7.0, 0.6, "U"), (copy.Mark, copy.EndPoint.X, copy.EndIL, copy.D1, copy.DrainType));

            // An invert level of version 1 carries a trailing int that is skipped.
            var old = new MemoryStream();
            var writer = new BinaryWriter(old);
            // Version 1, level 8.25, iterate false, a trailing 99, and then -1 as the next value.
            writer.Write(1); writer.Write(8.25); writer.Write(false); writer.Write(99); writer.Write(-1);
            old.Position = 0;
            var reader = new BinaryReader(old);
            var config = new InvertLevelIterateConfig();
            config.Deserialize(reader);
            Assert.Equal((8.25, false), (config.InvertLevel, config.Iterate));
            // The -1 that follows is read as the element's version, and no reader exists for it.
            Assert.Throws<SerializeVersionNotFound>(() => new ElementGeometry().Deserialize(reader));
        }
    }
}
