using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.EW3D.Engine.Verifiers;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Verification;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.Road.Engine.Verification;
using DR = DALSARIO.DraNet.Data;
using LW = DALSARIO.LoopWin.Data;
using SW = DALSARIO.SewNet.Data;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The open project's checks, made with its instance: the water, drainage, sewerage, earthworks
    /// and road modules' verifications, one per entity where a module checks its entities one by
    /// one, and the networks' checks on the drains and sewers. The main window lists their outputs
    /// and the analysis stops on their errors.
    /// </summary>
    public class MiTSVerifiers : Verifiers
    {
        private readonly ObjectSelection _selection;
        private readonly IDispatcher _dispatcher;
        private readonly IActionMonitor _actionMonitor;
        private readonly List<IVerification> _verifications;

        public MiTSVerifiers(MiTSProjectInstance instance, ObjectSelection selection, IDispatcher dispatcher, IActionMonitor actionMonitor)
        {
            _selection = selection;
            _dispatcher = dispatcher;
            _actionMonitor = actionMonitor;
            // The instance's data is cast to Project, so data of another type throws
            // InvalidCastException.
            var project = (Project)instance.Data;
            // The module iterators are lazy. ToList runs each of them once, so every enumeration
            // returns the same verification objects, in the order water, drainage, sewerage,
            // earthworks, roads.
            _verifications = Water(project, instance.TaskManager)
                .Concat(Drainage(project, instance.TaskManager))
                .Concat(Sewerage(project.SewNet, instance.TaskManager))
                .Concat(Earthworks(project.EarthWorks, instance))
                .Concat(Roads(project.Road, instance.RoadEngine, instance.TaskManager))
                .ToList();
        }

        public override IEnumerator<IVerification> GetEnumerator() => _verifications.GetEnumerator();

        /// <summary>
        /// Every call returns a new display factory on the shared selection.
        /// </summary>
        private SelectionDisplayFactory<T> Display<T>() => new SelectionDisplayFactory<T>(_selection);

        /// <summary>
        /// This wraps a per-entity factory for modules that check their entities one by one. The
        /// dispatcher is passed on with it.
        /// </summary>
        private IVerification Each<T>(IObservableList<T> entities, Func<T, IVerification> verification) =>
            new EntitiesVerification<T>(entities, verification, _dispatcher);

        /// <summary>
        /// The checks of a drain or sewer network on its monitors, input limits and edges' name.
        /// </summary>
        public static IEnumerable<IVerification> Network<E, N>(NetworkMonitor<E, N> edges, NodeMonitor<N> nodes, IInputLimit limit, string edgeName, ObjectSelection selection, BackgroundTasksManager tasks)
            where E : class, IEdge<N>
            where N : class, INode
        {
            // Edges and nodes each get their own display factory. The method is static so it can
            // run without an instance, taking the selection and task manager explicitly.
            var edgeDisplay = new SelectionDisplayFactory<E>(selection);
            var nodeDisplay = new SelectionDisplayFactory<N>(selection);
            yield return new OrphanNodeVerification<E, N>(nodes, edges.AllEntities, nodes.AllEntities, nodeDisplay, edgeName, tasks);
            yield return new IntersectionVerification<E, N>(edges, edgeDisplay, edgeName, tasks);
            yield return new DuplicatedEdgeVerification<E, N>(edges, edgeDisplay, edgeName);
            // The edge name is pluralised by appending "s": "drain" becomes "drains".
            yield return new MultipleOutflowVerification<E, N>(edges.AllEntities, nodes.AllEntities, nodeDisplay, edgeName + "s");
            yield return new NodesVerification<N>(nodes, limit, nodeDisplay);
            yield return new StartNodeVerification<E, N>(edges.AllEntities, edgeDisplay);
            yield return new StartNodeNoUniquePipeVerification<E, N>(edges.AllEntities, nodes.AllEntities, nodeDisplay);
        }

        private IEnumerable<IVerification> Water(Project project, BackgroundTasksManager tasks)
        {
            var water = project.LoopWin;
            var parameters = water.Parameters;
            var nodes = Display<LW.Entities.INode>();
            var pipes = Display<LW.Entities.Pipe>();
            // The same mark check is yielded on its own and also handed to the network check.
            var marks = new MarkVerification<LW.Entities.INode>(water.Nodes, "node", nodes);
            yield return marks;
            yield return new LW.Verification.NetworkVerification(water, marks, nodes, _actionMonitor, tasks);
            yield return Each(water.Pipes, p => new LW.Verification.PipeVerification(p, parameters.Input.InputLimit, parameters.Analysis, pipes, parameters.PipeTypes));
            yield return Each(water.Nodes, n => new LW.Verification.NodeVerification(n, nodes));
            yield return new LW.Verification.LoopVerification(water.NetworkMonitor, pipes);
            yield return new LW.Verification.ValveConnectionVerification(water, pipes);
            yield return new LW.Verification.PipeDiameterIterateVerification(water.Pipes, parameters, pipes);
            yield return new LW.Verification.MultipleTappingLineVerification(water.Pipes, water.Nodes, nodes);
            yield return new LW.Verification.ParametersVerification(parameters);
        }

        /// <summary>
        /// Nodes of the MiTS project (DrainNode) are also checked against the ground they follow.
        /// </summary>
        private IEnumerable<IVerification> Drainage(Project project, BackgroundTasksManager tasks)
        {
            var drainage = project.Drainage;
            var parameters = drainage.Parameters;
            var drains = Display<DR.Drain>();
            var nodes = Display<DR.INode>();
            var catchments = Display<DR.Catchment>();
            yield return Each(drainage.Drains, d => new DR.Verification.Drain.DrainVerification(d, project.Parameters, parameters.Input.InputLimit, parameters, drains, drainage));
            // Nodes of the MiTS project get the drainage node check and the ground check combined
            // into one verification. Any other node gets only the drainage check.
            yield return Each(drainage.Nodes, n => n is DrainNode node
                ? new CompositeVerification(new DR.Verification.NodeVerification(n, nodes), new Data.Verification.NodeVerification(node, nodes, _actionMonitor))
                : new DR.Verification.NodeVerification(n, nodes));
            yield return new DR.Verification.ParametersVerification(parameters);
            yield return Each(drainage.Catchments, c => new DR.Verification.Drain.CatchmentVerification(c, catchments));
            yield return new DR.Verification.CatchmentAssignmentsVerification(drainage.Drains, drainage.Catchments);
            yield return new DR.Verification.CatchmentOverlapVerification(drainage.CatchmentMonitor, tasks, catchments);
            yield return new DR.Verification.Drain.DrainLoopVerification(drainage, nodes, tasks);
            yield return new DR.Verification.Drain.PreFlowRateVerification(drainage.NetworkMonitor, drainage.Drains, drainage.Nodes, drains);
            // The edge name is given in the singular; InletOutletVerification below takes the
            // plural form.
            foreach (var check in Network(drainage.NetworkMonitor, drainage.NodeMonitor, parameters.Input.InputLimit, "drain", _selection, tasks))
                yield return check;
            yield return Each(drainage.Nodes, n => new InletOutletVerification<DR.Drain, DR.INode>(n, drainage.NetworkMonitor, parameters.Input.InputLimit, nodes, "drains"));
        }

        private IEnumerable<IVerification> Sewerage(SW.Project sewerage, BackgroundTasksManager tasks)
        {
            var parameters = sewerage.Parameters;
            var sewers = Display<SW.Entities.Sewer>();
            yield return Each(sewerage.Sewers, s => new SW.Verification.SewerVerification(s, parameters.Input.InputLimit, parameters.Design, sewers));
            // A new display factory is created for each node.
            yield return Each(sewerage.Nodes, n => new SW.Verification.NodeVerification(n, Display<SW.Entities.Node>()));
            yield return new SW.Verification.ParametersVerification(parameters);
            yield return new SW.Verification.DiameterVerification(sewerage.NetworkMonitor, sewers);
            yield return new SW.Verification.PEAssignmentsVerification(sewerage.Sewers);
            foreach (var check in Network(sewerage.NetworkMonitor, sewerage.NodeMonitor, parameters.Input.InputLimit, "sewer", _selection, tasks))
                yield return check;
        }

        /// <summary>
        /// The platform checks that work on the snap-rounded platforms share one snap rounding,
        /// whose platforms stand in the order of the project's.
        /// </summary>
        private IEnumerable<IVerification> Earthworks(EW3D.Data.Project earthworks, MiTSProjectInstance instance)
        {
            var tasks = instance.TaskManager;
            var parameters = earthworks.Parameters;
            var surfaces = earthworks.Surfaces;
            var platforms = Display<Platform>();
            // A single snap rounding is shared by every platform check that needs the snapped
            // platforms.
            var snap = new SnapRoundDataCalc(earthworks, earthworks.Results, "Snap rounding the platforms", tasks);
            // This is deferred: the polygons are taken from the shared snap rounding each time a
            // check calls it, not once here.
            Func<IEnumerable<PolygonD>> snapped = () => snap.SnapRoundedPlatform().Select(p => p.PolyBound());
            yield return new EW3D.Engine.Verifiers.ParametersVerification(parameters);
            yield return new GridVerification(earthworks);
            yield return new SurveyPointDatabaseVerification(earthworks.SurveyPoints, surfaces);
            yield return new SurveyorPointIntegrityVerification(instance.TerrainMeshes, parameters.Kernel);
            yield return new BoreHolesVerification(instance.Terrain, earthworks.SoilInfo, Display<BoreHoleInfo>());
            yield return Each(earthworks.Boundaries, b => new BoundaryVerification(surfaces, b, Display<Boundary>()));
            yield return Each(earthworks.Platforms, p => new PlatformVerification(surfaces, p, earthworks.Platforms, parameters.Kernel, parameters.PlatformModelling, platforms));
            yield return new PlatformsVerification(surfaces, earthworks.Platforms, earthworks.Results, snapped, platforms);
            yield return new PlatformOverlapVerification(surfaces, earthworks.Platforms, earthworks.Results, snapped, tasks, platforms);
            yield return new PlatformBoundaryIntersectionVerification(surfaces, earthworks.Platforms, snap, earthworks.Boundaries, platforms, tasks);
            yield return new MultipleEffectivePlatformVerification(surfaces, earthworks.Platforms, snap, platforms, tasks);
            yield return new EffectivePlatformContainmentVerification(surfaces, snap, Display<EffectivePlatform>(), tasks);
            yield return Each(earthworks.SurveyPoints.Wrap(), g => new SurveyPointsVerification(g.Value, g.Key));
            yield return Each(earthworks.SoilInfo.BoreHoleInfos, b => new BoreHoleVerification(b, Display<BoreHoleInfo>()));
        }

        private IEnumerable<IVerification> Roads(Road.Data.Project road, ProjectEngine engine, BackgroundTasksManager tasks)
        {
            // One set of display factories is shared by all junction checks.
            var factories = new DisplayFactories
            {
                RoadString = Display<Road.Data.Entities.RoadString>(),
                VertPoint = Display<Road.Data.Entities.Vertical.VerticalPoint>(),
                Junction = Display<JunctionT>(),
            };
            // One junction detection on the engine is shared by all individual junction checks.
            var detection = new PotentialJunctionDetection(engine);
            yield return new Road.Engine.Verification.ParametersVerification(road.Parameters);
            yield return new RoadsJunctionsMarkVerification(road.RoadStrings, road.Junctions, Display<IMarkedEntity>());
            yield return new JunctionsOverlapVerification(engine.Junctions, Display<JunctionT>());
            yield return Each(engine.Junctions.Wrap(), j => new IndividualJunctionVerification(j, engine, detection, factories, tasks));
            yield return Each(engine.RoadStrings.Wrap(), r => new SelfIntersectionVerification(r, tasks));
            // All checks of one road string are combined into a single verification per road
            // string.
            yield return Each(engine.RoadStrings.Wrap(), r => new CompositeVerification(Road(r, road.Parameters.Kernel)));
        }

        /// <summary>
        /// A road string's alignments, cross sections and widths, on the design parameters that its
        /// engine computes with.
        /// </summary>
        private IEnumerable<IVerification> Road(RoadStringEngine engine, Road.Data.Parameters.Kernel kernel)
        {
            var road = engine.Road;
            var design = engine.DesignParams;
            var superelevation = new SuperelevationDisplayFactory();
            var curves = Display<HorzCurveEngine>();
            var verticalCurves = Display<VerticalCurveEngine>();
            // The grade limits are built once per road string from its vertical design parameters.
            var grades = new GradeLimits(design.Vertical, road);
            var offsets = Display<RoadOffsetItem>();
            yield return new AlignmentSanityVerification<HorizontalPoint, HorizontalLine, HorizontalCurve>(road.HorizontalAlignment);
            yield return new AlignmentSanityVerification<VerticalPoint, VerticalLine, VerticalCurve>(road.VerticalAlignment);
            yield return Each(engine.HorizontalAlignment.Curves.Wrap(), c => new HorizontalCurveVerification(engine, c, design.Superelevation, design.Horizontal, curves, superelevation, curves));
            yield return Each(road.HorizontalAlignment.Lines, l => new HorizontalLineVerification(engine, l, Display<HorizontalPoint>(), Display<HorizontalLine>(), superelevation));
            // Vertical curves are checked at Error level.
            yield return Each(engine.VerticalAlignment.Curves.Wrap(), c => new VerticalCurveVerification(engine, c, VerificationOutput.Level.Error, verticalCurves, verticalCurves));
            yield return Each(engine.VerticalAlignment.Lines.Wrap(), l => new VerticalLineVerification(l.Data, grades, Display<VerticalPoint>(), l));
            yield return new VerticalPointsVerification(road.VerticalAlignment.Points.Wrap(), engine, Display<VerticalPoint>(), Display<VerticalLine>());
            yield return Each(road.CrossSections, c => new CrossSectionVerification(engine, c));
            // The left and right offsets are checked separately with the same display factory and
            // kernel.
            yield return new OffsetRegionsVerification(engine, road.RoadOffsets.Left, offsets, kernel);
            yield return new OffsetRegionsVerification(engine, road.RoadOffsets.Right, offsets, kernel);
            // The labels "IP points" and "VIP points" name the points whose marks are checked for
            // duplicates.
            yield return new RoadDuplicatedMarkVerification<HorizontalPoint, HorizontalLine, HorizontalCurve>(road.HorizontalAlignment, road.HorizontalAlignment.Points.Wrap(), "IP points", Display<HorizontalPoint>());
            yield return new RoadDuplicatedMarkVerification<VerticalPoint, VerticalLine, VerticalCurve>(road.VerticalAlignment, road.VerticalAlignment.Points.Wrap(), "VIP points", Display<VerticalPoint>());
            // Whatever the argument, the display always selects this whole road string.
            yield return new RoadWidthVerification(road, road.RoadOffsets, _ => Display<Road.Data.Entities.RoadString>().Create(road));
        }
    }
}
