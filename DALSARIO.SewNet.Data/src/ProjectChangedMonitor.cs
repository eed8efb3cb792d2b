using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using System.Collections.Specialized;

namespace DALSARIO.SewNet.Data
{
    /// <summary>
    /// Watches the whole project: the base class observes the node collection, and the constructor
    /// adds monitors for tracing data, parameters and sewers. The sewer collection is mapped to one
    /// `PipeChangedMonitor` per sewer, and these clear results on their own. `OnChanged` runs the
    /// base handling first and then clears the project's `Results`, so any change seen here
    /// invalidates them.
    /// </summary>
    public class ProjectChangedMonitor : ProjectChangedMonitorBase
    {
        #region Private Fields

        private readonly IReadOnlyObservableCollectionMapping<PipeChangedMonitor> _sewers;

        private readonly Project _result;

        private readonly TracingDataChangedMonitor _tracingMonitor;

        private readonly ParametersChangedMonitor _parameter;
        #endregion Private Fields

        #region Public Constructors

        public ProjectChangedMonitor(Project project, IProjectMonitorData data) : base(data, new INotifyCollectionChanged[] { project.Nodes })
        {
            _result = project;
            _tracingMonitor = new TracingDataChangedMonitor(project.TracingData, data);

            _parameter = new ParametersChangedMonitor(project.Parameters, project, data);
            _sewers = ObservableCollectionMapping.Create(project.Sewers, rs => new PipeChangedMonitor(rs, data, project));
        }
        #endregion Public Constructors

        protected override void OnChanged()
        {
            base.OnChanged();

            _result.Results = null;
        }
    }
}
