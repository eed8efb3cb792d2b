/*
 * Exercises the older project through its own collections: Network() starts undo recording, adds
 * two nodes, a drain between their generated marks and a catchment on that drain, and most tests
 * edit that network and read the results back from the Record lists. xUnit builds a new instance
 * for every test, so the constructor calls Setup.Tables before each one. The time-of-concentration
 * test builds its own project beside an earthworks file, so the platform slope can reach the
 * catchment.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.DataSharing;
using DALSARIO.DataSharing.EW3D;
using DALSARIO.Geometry;
using DALSARIO.PondCAD.Engine;
using Xunit;
using DrainType = DALSARIO.Parameters.DraNet.Drain.DrainType;
using LegacyProject = DALSARIO.Dranet.Data.Project;

namespace DALSARIO.DraNet.Data.Tests
{
    /// <summary>
    /// The older project (012) that PondCAD reads its drainage network from: drains keyed by node
    /// marks, undo by copy, binary save and load.
    /// </summary>
    public class LegacyProjectTests
    {
        public LegacyProjectTests() => Setup.Tables();

        private static LegacyProject Network()
        {
            var project = new LegacyProject();
            // Undo recording starts before the first edit, so the undo test can step back over the
            // catchment added last.
            project.InitiateUndoRedo();
            project.Nodes.Add(new PointD(0, 0), 10, false, 0);
            project.Nodes.Add(new PointD(40000, 30000), 9, false, 0);
            // Nodes.Add takes no mark, so the generated marks are read back here; Drains.Add
            // refers to its end nodes by these marks.
            var marks = project.Nodes.Record.Select(n => n.Mark).ToList();
            var drain = project.Drains.Add(marks[0], marks[1], 9, true, 8, true, new List<PointD>(), DrainType.UDrainStandard,
                true, 200, true, 5, ARIValues.TenYears, false, 0, false, 0);
            project.Catchments.Add(drain.Mark, new List<PointD> { new PointD(0, 0), new PointD(40000, 0), new PointD(40000, 30000) });
            return project;
        }

        [Fact]
        public void NetworkIsSavedAndLoadedBack()
        {
            var project = Network();
            var stream = new MemoryStream();
            project.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var back = new LegacyProject();
            back.Deserialize(new BinaryReader(stream));

            var drain = back.Drains.Record.Single();
            Assert.Equal(project.Nodes.Record.Select(n => n.Mark), back.Nodes.Record.Select(n => n.Mark));
            // The nodes sit 40000 mm east and 30000 mm north of each other, a 3-4-5 triangle, so
            // the straight drain is 50000 mm long.
            Assert.Equal((project.Drains.Record[0].Mark, 50000d), (drain.Mark, drain.Length));
            // The catchment was attached by the drain's mark, so it must still point at that mark
            // after loading.
            Assert.Equal(drain.Mark, back.Catchments.Record.Single(c => c.Drain == drain.Mark).Drain);
        }

        [Fact]
        public void BendsTakeTheirLevelsFromTheStartTowardsTheEnd()
        {
            var project = Network();
            var marks = project.Nodes.Record.Select(n => n.Mark).ToList();
            project.Drains.Remove(project.Drains.Record[0]);
            // 40 m east, then 30 m north: the bend is 4/7 of the way down from 9 m to 8 m.
            var drain = project.Drains.Add(marks[0], marks[1], 9, true, 8, true, new List<PointD> { new PointD(40000, 0) }, DrainType.UDrainStandard,
                true, 200, true, 5, ARIValues.TenYears, false, 0, false, 0);

            // The path runs 40000 then 30000 mm, 70000 in all, and the bend is 40000 along it: 4/7
            // of the 1 m fall, so Z = 9000 - 571.43 = 8428.57 mm.
            Assert.Equal(9000 - 1000 * 4 / 7.0, drain.AllPoints3D[1].Z, 6);
        }

        [Fact]
        public void MergedDrainTakesOverTheCatchmentsOfTheDrainItReplaces()
        {
            var project = Network();
            project.Nodes.Add(new PointD(80000, 0), 8, false, 0);
            var marks = project.Nodes.Record.Select(n => n.Mark).ToList();
            var upstream = project.Drains.Record[0];
            var downstream = project.Drains.Add(marks[1], marks[2], 8, true, 7, true, new List<PointD>(), DrainType.UDrainStandard,
                true, 200, true, 5, ARIValues.TenYears, false, 0, false, 0);
            project.Catchments.Add(downstream.Mark, new List<PointD> { new PointD(40000, 30000), new PointD(80000, 0), new PointD(80000, 30000) });

            // Both catchments end up on the upstream drain's mark, so the upstream drain is the
            // one that survives the merge and takes over the downstream drain's catchment.
            Assert.True(project.Drains.MergeDrains(upstream, downstream));

            Assert.Equal(new[] { upstream.Mark, upstream.Mark }, project.Catchments.Record.Select(c => c.Drain));
        }

        [Fact]
        public void UndoTakesBackTheLastEditAndRedoRestoresIt()
        {
            var project = Network();
            // The last edit in Network() is the catchment, so one undo removes it and leaves the
            // drain in place.
            Assert.True(project.Undo(out var desc));
            Assert.Empty(project.Catchments.Record);
            Assert.Single(project.Drains.Record);
            Assert.True(project.Redo());
            Assert.Single(project.Catchments.Record);
        }

        [Fact]
        public void CatchmentTimeOfConcentrationFollowsItsFlowLengthAndSlope()
        {
            // The earthworks platform beside the project rises 32 in 100 northwards (y in mm).
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Earthworks"));
            // The corners rise 22.4 m over 70 m of y, 0.32 per metre; the drain at y = 0 lies on
            // the 6.8 edge's side.
            var plane = new List<Point3D> { new Point3D(-10000, -10000, 6.8), new Point3D(60000, -10000, 6.8), new Point3D(60000, 60000, 29.2), new Point3D(-10000, 60000, 29.2) };
            Assert.True(new SharedDataFactory().SaveEW3DPlatforms(Color.Red, 1, new List<EW3DPlatform> { new EW3DPlatform("P1", "10", plane, false, false) },
                false, new List<EW3DPlatform>(), Path.Combine(folder, "Earthworks", "net.pfs")));
            // The project file sits in a Drainage folder next to Earthworks, the folder the
            // platform was saved to.
            var project = new LegacyProject { FilePath = Path.Combine(folder, "Drainage", "net.dra") };
            project.InitiateUndoRedo();
            project.Nodes.Add(new PointD(0, 0), 10, false, 0);
            project.Nodes.Add(new PointD(40000, 0), 9, false, 0);
            var marks = project.Nodes.Record.Select(n => n.Mark).ToList();
            var drain = project.Drains.Add(marks[0], marks[1], 9, true, 8, true, new List<PointD>(), DrainType.Box,
                true, 200, true, 5, ARIValues.TenYears, false, 0, false, 0);

            // Overland flow from the drain's midpoint to the centroid, 27 m up the slope:
            // S = 8.64 / 27 x 100 = 32, so t = 107 n 27^(1/3) / 32^(1/5) = 160.5 n.
            var catchment = project.Catchments.Add(drain.Mark, new List<PointD> { new PointD(0, 0), new PointD(40000, 0), new PointD(40000, 54000), new PointD(0, 54000) });

            // 27^(1/3) is 3 and 32^(1/5) is 2, so t = 107 x 3 / 2 x n = 160.5 n, whatever Manning
            // value the box drain carries.
            Assert.Equal(160.5 * drain.Manning, catchment.TC, 9);
        }

        [Fact]
        public void DrainBetweenUnknownNodesIsNotAdded()
        {
            var project = Network();
            // Neither mark belongs to a node, so Add returns null and adds nothing to the record.
            Assert.Null(project.Drains.Add("X", "Y", 0, true, 0, true, new List<PointD>(), DrainType.Box,
                true, 200, true, 5, ARIValues.TenYears, false, 0, false, 0));
            Assert.Single(project.Drains.Record);
        }
    }
}
