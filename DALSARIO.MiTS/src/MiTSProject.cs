using System;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.Compatibility;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// An open MiTS project with its background tasks and change monitor.
    /// </summary>
    public class MiTSProjectInstance : IProjectInstance
    {
        public MiTSProjectInstance(Project project, ProjectInstanceParams param)
        {
            Data = project;
            TaskManager = param.TaskManager;
            ChangeMonitor = param.ChangeMonitor;
        }

        public IProject Data { get; }
        public BackgroundTasksManager TaskManager { get; }
        public IProjectMonitorData ChangeMonitor { get; }
        public Verifiers Verifiers => null;
    }

    public class MiTSProjectFactory : ProjectFactory<Project, MiTSProjectInstance>
    {
        public MiTSProjectFactory(Func<Project, IProjectMonitorData, IProjectChangedMonitor> monitorFactory, Func<ProjectInstanceParams> instanceParamsFac, UserSettingsManager userSettingManager)
            : base(monitorFactory, instanceParamsFac, userSettingManager)
        {
        }

        protected override MiTSProjectInstance InstanceFactory(Project project, ProjectInstanceParams instanceParams)
        {
            return new MiTSProjectInstance(project, instanceParams);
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
            var legacy = string.Equals(System.IO.Path.GetExtension(file).TrimStart('.'), MiTSFileExtensions.LegacyExtension, StringComparison.OrdinalIgnoreCase);
            return _factory.Create(legacy ? new ProjectConverter().Open(file) : _serializer.Read<Project>(file));
        }
    }
}
