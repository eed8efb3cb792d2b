using System;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.RenviTra.Engine.Tests
{
    public class RoadWidthTests
    {
        [Fact]
        public void CrossSectionLevelsFollowLaneShoulderAndVergeSlopes()
        {
            // The alignment runs north from (0, 0) to (0, 500), then turns east towards (500,
            // 500).
            var road = Roads.Road(Roads.Standards(), 1, 60, 300, 0, 0, 0, 500, 500, 500);
            road.PrepareRoadWidth(3.5);
            // The left side has a 2 m shoulder and then a 1 m verge, so it ends 3.5 + 2 + 1 = 6.5
            // m out.
            road.RoadOffsets2.AddShoulder(RoadOffsetDirection.Left, "shoulder", road.GetLength(), 2, 0);
            road.RoadOffsets2.AddVerge(RoadOffsetDirection.Left, "verge", road.GetLength(), 1, 0);
            Roads.Prepared(road);
            Roads.Level(road, 10);

            // Lane at -2.5%, shoulder at -4%, verge at the fixed -2.5%; beyond the verge the
            // level stays at its edge.
            Assert.Equal(10, road.GetElevation(50, RoadOffsetDirection.Left, 0), 9);
            Assert.Equal(10 - 3.5 * 0.025, road.GetElevation(50, RoadOffsetDirection.Left, 3.5), 9);
            Assert.Equal(10 - 3.5 * 0.025 - 1.5 * 0.04, road.GetElevation(50, RoadOffsetDirection.Left, 5), 9);
            Assert.Equal(10 - 3.5 * 0.025 - 2 * 0.04 - 1 * 0.025, road.GetElevation(50, RoadOffsetDirection.Left, 9), 9);
            // A negative offset is refused with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => road.GetElevation(50, RoadOffsetDirection.Left, -1));

            // The carriageway edge runs 3.5 m to the left of the centreline, round the curve too.
            var lane = road.RoadOffsets2.GetLeftOffsets().OfType<CarriageWay2>().Single();
            var centre = road.GetGeometry(true).Get2DPoints();
            var edge = road.GetCWGeometry(RoadOffsetDirection.Left, lane).Get2DPoints();
            // The road starts heading north, so its left edge starts at x = -3.5. It ends heading
            // east, so that edge ends at y = 503.5.
            Assert.Equal(-3.5, edge.First().X, 9);
            Assert.Equal(503.5, edge.Last().Y, 9);
            Assert.All(edge, p => Assert.Equal(3.5, p.Distance(centre.MapPointToLineSegment(p)), 3));
            road.RoadOffsets2.GetLaneTotalWidth(RoadOffsetDirection.Left, lane, 50, out var before, out var after);
            Assert.Equal(3.5, before);
            road.RoadOffsets2.GetWidthTotal(RoadOffsetDirection.Left, 50, out before, out after);
            // The total width on the left runs to 6.5 m: lane, shoulder and verge.
            Assert.Equal(6.5, after);
        }

        [Fact]
        public void LanesAreUniqueBySideAndStripsStayOnOneSide()
        {
            var offsets = new RoadOffsetsEx();
            offsets.AddMedian(RoadOffsetDirection.Left, "median", 100, 1, 0);
            // Only one median is allowed on each side.
            Assert.Throws<RoadOffsetDuplicateLaneError>(() => offsets.AddMedian(RoadOffsetDirection.Left, "other", 100, 1, 0));
            // The same lane ID extends the lane with sub rows instead of adding a lane.
            var lane = offsets.AddCarriageway(RoadOffsetDirection.Right, "cw", 100, 3.5, 0);
            Assert.Same(lane, offsets.AddCarriageway(RoadOffsetDirection.Right, "cw", 100, 3.5, 2));
            Assert.Equal(3, lane.SubrowCount);
            // The two lanes here are the median and the carriageway.
            Assert.Equal(2, offsets.Count);

            var strips = new RoadOffsets();
            // A strip with a value of -2 is refused.
            Assert.Throws<RoadOffsetValidationError>(() => strips.Add("x", -2, 3, 100, RoadOffsetBase.CarriageWayID, null));
            strips.Add("a", 0, 3, 100, RoadOffsetBase.CarriageWayID, null);
            // A duplicate ID is refused even through the generic Add.
            Assert.Throws<RoadOffsetDuplicateIDValidationError>(() => strips.Add<CarriageWay>("a", 3, null));
        }

        [Fact]
        public void SavedRoadLoadsWithItsAlignmentAndWidths()
        {
            var stds = Roads.Standards();
            var road = Roads.Prepared(Roads.Road(stds, 4, 60, 300, 0, 0, 0, 500, 500, 500));
            road.AddCrossSection(120, 8, 9);
            var copy = new RoadString(stds);
            using (var ms = new MemoryStream())
            {
                road.Serialize(new BinaryWriter(ms));
                // The stream is rewound so that reading starts at the first byte written.
                ms.Position = 0;
                copy.Deserialize(new BinaryReader(ms));
            }
            Assert.Equal(4, copy.ID);
            // The mark is rebuilt from the ID.
            Assert.Equal("R4", copy.Mark);
            Assert.Equal(300, copy.HorzCurves[0].Radius);
            Assert.Equal(road.Length, copy.Length, 9);
            Assert.Equal(2, copy.NrOfLanes);
            Assert.Equal(9, copy.GetCustomCrossSection().Single().RightLength);
            Assert.Equal(road.SuperElevations.GetChainages(), copy.SuperElevations.GetChainages());
        }
    }
}
