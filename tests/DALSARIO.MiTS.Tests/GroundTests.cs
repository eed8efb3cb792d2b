using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using DALSARIO.CGAPINet;
using DALSARIO.DraNet.Data;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Engine;
using DALSARIO.EW3D.Engine.Compatibility;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.Engine;
using Xunit;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.MiTS.Tests
{
    /// <summary>
    /// The ground under the open project's networks. Drawing units are mm, levels m: 100 m x 100 m
    /// of survey points, the ground rising 1 m for every 10 m of x, and a 5 m platform over x 20 to
    /// 40 m. The terrain's mesh and Z finder (TerrainMesh, ZValuesFinderContainer) follow their
    /// sources through WPF's weak events, which Mono lacks: the mesh is made by the earthworks'
    /// Mesher and its finder handed to the terrain as the finder container would.
    /// </summary>
    public class GroundTests
    {
        static GroundTests() => DALSARIO.Library.Mvvm.Bindings.Binding.WeakEventsAllowed = false;

        private static readonly List<Point3D> Survey =
            (from x in new[] { 0, 50000, 100000 } from y in new[] { 0, 50000, 100000 } select new Point3D(x, y, 0.1 * x)).ToList();

        private static readonly PointD OnPlatform = new PointD(30000, 50000), OffPlatform = new PointD(80000, 50000);

        /// <summary>The platform as the earthworks analysis leaves it in the project's results.</summary>
        private static Slopes ComputedPlatform()
        {
            var platforms = new PlatformCollection();
            platforms.Add(new Platform(new PolygonD(new PointD(20000, 40000), new PointD(40000, 40000), new PointD(40000, 60000), new PointD(20000, 60000)), 5000, SlopeProperties.None));
            var snapped = PlatformSnapRoundConverter.Convert(platforms, new BoundaryCollection(), new EffectivePlatformCollection(), new SlopeGeneration(), new Kernel(), 1);
            return new Slopes { PlatformsWithSlopes = snapped.Platforms.ToDictionary(p => p, p => new List<EW3D.EWData.SubPlatform2>()) };
        }

        /// <summary>
        /// The Z finder that ZValuesFinderContainer computes from a mesh. Its constructor (never
        /// run) follows the mesh through WPF's weak events, so only its base is constructed.
        /// </summary>
        private sealed class MeshFinder : ZValuesFinderContainer
        {
            private ElementCoordinate3D _mesh;
            private MeshFinder() : base(null, null) { }

            public static MeshFinder Of(ElementCoordinate3D mesh)
            {
                var finder = (MeshFinder)FormatterServices.GetUninitializedObject(typeof(MeshFinder));
                typeof(AsyncCalculation<IZValueFinder>).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic).Single().Invoke(finder, new object[] { "ground", null });
                finder._mesh = mesh;
                return finder;
            }

            protected override IZValueFinder Calculate(CalculationContext context) => new ElementCoordZValueFinder(_mesh);
        }

        /// <summary>Meshes the survey points under the terrain and waits until the ground says it changed.</summary>
        private static void Mesh(CurrentTerrainMeshContainer terrain, IGroundLevelProvider ground)
        {
            using (var meshed = new ManualResetEventSlim())
            {
                EventHandler ready = (sender, e) => { if (ground.IsAvailable) meshed.Set(); };
                ground.LevelChanged += ready;
                var finder = MeshFinder.Of(new Mesher().Mesh(Survey, new TerrainGeneration()));
                terrain.FinderContainer = finder;
                finder.UpdateValueAsync();
                Assert.True(meshed.Wait(TimeSpan.FromSeconds(30)));
                ground.LevelChanged -= ready;
            }
        }

        private static MiTSGroundLevelProvider Ground(out CurrentTerrainMeshContainer terrain, ProjectResult results)
        {
            terrain = new CurrentTerrainMeshContainer(new SurveyPointDatabase(), null, mesh => null);
            return new MiTSGroundLevelProvider(terrain, results);
        }

        [Fact]
        public void TheGroundIsAComputedPlatformsLevelWhereOneCoversThePointElseTheTerrains()
        {
            var results = new ProjectResult();
            var ground = Ground(out var terrain, results);
            // No survey points, no terrain mesh: no ground.
            Assert.False(ground.IsAvailable);

            Mesh(terrain, ground);
            Assert.Equal(8, ground.LevelAt(OnPlatform + new PointD(50000, 0), HeightPreference.Highest), 6);
            var changes = 0;
            ground.LevelChanged += (sender, e) => changes++;
            results.Slopes = ComputedPlatform();

            Assert.Equal(1, changes);
            Assert.Equal(new[] { 5.0, 8.0 }, ground.LevelAt(new List<PointD> { OnPlatform, OffPlatform }, HeightPreference.Lowest).Select(z => Math.Round(z, 6)));
        }

        [Fact]
        public void ACatchmentsDefaultOverlandSlopeAndTimeComeFromTheGround()
        {
            var ground = Ground(out var terrain, new ProjectResult());
            // 50 m of overland flow rising 5 m, handed its slope as the open project does, before
            // the terrain is meshed.
            var catchment = new Catchment();
            catchment.OverlandFlow.Coefficient = 0.02;
            catchment.OverlandFlow.Line = new LineD(new PointD(50000, 80000), new PointD(100000, 80000));
            catchment.OverlandFlow.SlopeProvider = new OverlandSlopeCompute(ground);

            Mesh(terrain, ground);

            Assert.Equal(10, catchment.OverlandFlow.DefaultSlope, 6);
            Assert.True(catchment.OverlandFlow.Time > 0);
        }

        /// <summary>A drainage project on the same ground, opened as MiTSProjectFactory opens it.</summary>
        private static (Data.Project project, DrainNode free, DrainNode userDefined) Opened()
        {
            var project = new Data.Project();
            project.EarthWorks.SurveyPoints.Add("Survey", new SurveyPointCollection(Survey.Select(p => new SurveyPoint(p))));
            var free = new DrainNode { Mark = "N1", Position = OffPlatform, GroundLevel = 20 };
            var userDefined = new DrainNode { Mark = "N2", Position = OffPlatform, UserDefinedGroundLevel = true, GroundLevel = 20 };
            project.Drainage.Nodes.AddRange(new[] { free, userDefined });
            new MiTSProjectInstance(project, new ProjectInstanceParams(new BackgroundTasksManager(), new ProjectMonitorData()), instance => null);
            Assert.True(SpinWait.SpinUntil(() => Math.Abs(free.GroundLevel - 8) < 1e-6, TimeSpan.FromSeconds(30)));
            return (project, free, userDefined);
        }

        [WindowsFact]
        public void ANodeOfAnOpenedProjectTakesItsLevelFromTheGroundUnlessUserDefined()
        {
            var (project, free, userDefined) = Opened();
            Assert.Equal(20, userDefined.GroundLevel);
            free.Position = OffPlatform + new PointD(10000, 0);
            Assert.Equal(9, free.GroundLevel, 6);
            var added = new DrainNode { Mark = "N3", Position = OffPlatform };
            project.Drainage.Nodes.Add(added);
            Assert.Equal(8, added.GroundLevel, 6);
        }

        [WindowsFact]
        public void AUserDefinedNodeLevelAboveTheGroundIsWarnedOfAndOneBelowItPasses()
        {
            var (_, _, node) = Opened();
            // The check that the program's verifier set gives each drainage node of the project.
            var check = new Data.Verification.NodeVerification(node, new SelectionDisplayFactory<INode>(new ObjectSelection()), new ActionMonitor(new Library.ActionsManager.ActionManager()));
            Assert.Equal("The defined drain level should be lower than actual PL/OGL level", check.Outputs.Single().Message);
            node.GroundLevel = 7;
            Assert.Empty(check.Outputs);
        }
    }

    /// <summary>A fact on the MiTS project itself, whose WPF colours and weak events Mono lacks.</summary>
    internal sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null) Skip = "needs WPF (the MiTS project), which Mono lacks";
        }
    }
}
