/*
 * Watches a drainage project for edits by joining monitors for tracing data and parameters with
 * one monitor per drain and per catchment, built through collection mappings. Catchment monitors
 * report straight to OnChanged, which clears the project's stored results.
 */
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.DraNet.Data
{
    public class ProjectChangedMonitor : ProjectChangedMonitorBase
    {
        private readonly IDrainResults _result;
        private readonly TracingDataChangedMonitor _tracingMonitor;
        private readonly ParametersChangedMonitor _parameter;

        private readonly IReadOnlyObservableCollectionMapping<DrainChangedMonitor> _drains;
        private readonly IReadOnlyObservableCollectionMapping<CatchmentChangedMonitor> _catchments;

        public ProjectChangedMonitor(Project project, IProjectMonitorData data) : base(data, project.Catchments, project.Nodes)
        {
            _result = project;
            _tracingMonitor = new TracingDataChangedMonitor(project.TracingData, data);
            _drains = ObservableCollectionMapping.Create<Drain, DrainChangedMonitor>(project.Drains, rs => new DrainChangedMonitor(rs, data, project));
            _catchments = ObservableCollectionMapping.Create<Catchment, CatchmentChangedMonitor>(project.Catchments, rs => new CatchmentChangedMonitor(rs, this.OnChanged));
            _parameter = new ParametersChangedMonitor(project.Parameters, project, data);
        }

        /// <summary>
        /// Clears Result after the base handling, so output from the previous analysis is dropped
        /// once the project changes.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();
            _result.Result = null;
        }
    }
}
