/*
 * Builds and opens MiTS projects. MiTSOpen reads a file, through the legacy converter or the
 * serializer depending on its extension, and passes the resulting Project to MiTSProjectFactory.
 * The factory wraps it in a MiTSProjectInstance. That constructor builds the terrain meshes, the
 * current terrain and the ground provider in that order, because each depends on the one before.
 * It then attaches the networks' nodes and the catchments to that ground, both now and for later
 * additions.
 */
using System;
using System.Linq;
using DALSARIO.EW3D.Engine;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.Compatibility;
using DALSARIO.MiTS.Data.Engine;
using DALSARIO.Road.Engine.EntityEngines;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// An open MiTS project with its background tasks and change monitor, the earthworks' terrain
    /// meshes, the ground that the networks' nodes and the catchments' overland flows follow, the
    /// road's engine and the project's verifiers.
    /// </summary>
    public class MiTSProjectInstance : IProjectInstance
    {
        /// <summary>
        /// Ground must be assigned before the Join calls, because FollowGround compares against it.
        /// Verifiers are built last, so the verifiers factory receives an instance whose other
        /// properties are already set.
        /// </summary>
        public MiTSProjectInstance(Project project, ProjectInstanceParams param, Func<MiTSProjectInstance, MiTSVerifiers> verifiers)
        {
            Data = project;
            TaskManager = param.TaskManager;
            ChangeMonitor = param.ChangeMonitor;
            var earthworks = project.EarthWorks;
            TerrainMeshes = new EW3D.Data.TerrainMeshPool(earthworks.SurveyPoints, earthworks.Parameters.Terrain, new Mesher(), new EW3D.Data.TerrainMeshFactory(TaskManager));
            Terrain = new CurrentTerrainMeshContainer(earthworks.SurveyPoints, TerrainMeshes, mesh => new ZValuesFinderContainer(mesh, TaskManager));
            Ground = new MiTSGroundLevelProvider(Terrain, earthworks.Results);
            // One slope computer is shared by every catchment's overland flow.
            var slope = new OverlandSlopeCompute(Ground);
            // Nodes of all three networks, existing and added later, take this instance's Ground
            // as their ground level provider.
            Join(project.Drainage.Nodes, FollowGround);
            Join(project.SewNet.Nodes, FollowGround);
            Join(project.LoopWin.Nodes, FollowGround);
            Join(project.Drainage.Catchments, catchment => catchment.OverlandFlow.SlopeProvider = slope);
            // The road engine reads ground levels from the same current terrain that Ground uses.
            RoadEngine = new ProjectEngine(project.Road, project.Parameters, new RoadGroundLevelsFactory(Terrain, earthworks.Parameters.Model));
            Verifiers = verifiers(this);
        }

        /// <summary>
        /// Hands each entity of the list, and each one added later, what the open project gives it.
        /// </summary>
        private static void Join<T>(ObservableCollectionEx<T> entities, Action<T> join)
        {
            // Entities already in the list are handled at once. The handler below only sees later
            // additions.
            foreach (var entity in entities)
                join(entity);
            entities.CollectionChanged += (sender, e) =>
            {
                // NewItems is null for changes that add nothing, such as removals, so those give
                // an empty sequence and nothing is joined.
                foreach (var entity in e.NewItems?.Cast<T>() ?? Enumerable.Empty<T>())
                    join(entity);
            };
        }

        /// <summary>
        /// A node added back (undo) keeps the ground it had: each assignment adds a handler.
        /// </summary>
        private void FollowGround(object node)
        {
            // Entities that are not IGroundLevelEntity are skipped. The inequality check leaves a
            // node that already has this Ground untouched.
            if (node is IGroundLevelEntity entity && entity.GroundLevelProvider != Ground)
                entity.GroundLevelProvider = Ground;
        }

        public IProject Data { get; }
        public BackgroundTasksManager TaskManager { get; }
        public IProjectMonitorData ChangeMonitor { get; }
        public Verifiers Verifiers { get; }
        public EW3D.Data.TerrainMeshPool TerrainMeshes { get; }
        public CurrentTerrainMeshContainer Terrain { get; }
        public MiTSGroundLevelProvider Ground { get; }
        public ProjectEngine RoadEngine { get; }
    }

    public class MiTSProjectFactory : ProjectFactory<Project, MiTSProjectInstance>
    {
        /// <summary>
        /// Called once per instance with that instance, so each open project gets its own
        /// verifiers.
        /// </summary>
        private readonly Func<MiTSProjectInstance, MiTSVerifiers> _verifiers;

        public MiTSProjectFactory(Func<Project, IProjectMonitorData, IProjectChangedMonitor> monitorFactory, Func<ProjectInstanceParams> instanceParamsFac, UserSettingsManager userSettingManager,
            Func<MiTSProjectInstance, MiTSVerifiers> verifiers)
            : base(monitorFactory, instanceParamsFac, userSettingManager)
        {
            _verifiers = verifiers;
        }

        protected override MiTSProjectInstance InstanceFactory(Project project, ProjectInstanceParams instanceParams)
        {
            return new MiTSProjectInstance(project, instanceParams, _verifiers);
        }
    }

    /// <summary>
    /// Opens a MiTS project file; a file of the former MiTS type is joined from its modules' files.
    /// </summary>
    public class MiTSOpen : Open
    {
        private readonly ISerializer _serializer;
        private readonly MiTSProjectFactory _factory;

        public MiTSOpen(OpenParams param, IRecentProjectsContainer recent, ISerializer serializer, MiTSProjectFactory factory) : base(param, recent)
        {
            _serializer = serializer;
            _factory = factory;
        }

        protected override IProjectInstance LoadAction(string file, bool saveOnImport)
        {
            // Path.GetExtension keeps the leading dot, so it is trimmed before comparing. The
            // comparison ignores case, so an upper-case extension still counts as legacy.
            var legacy = string.Equals(System.IO.Path.GetExtension(file).TrimStart('.'), MiTSFileExtensions.LegacyExtension, StringComparison.OrdinalIgnoreCase);
            // Both branches yield a Project, so legacy and current files go through the same
            // factory path.
            return _factory.Create(legacy ? new ProjectConverter().Open(file) : _serializer.Read<Project>(file));
        }
    }
}
