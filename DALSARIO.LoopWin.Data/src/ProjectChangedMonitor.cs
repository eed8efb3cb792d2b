/*
 * Watches a project and its parameters for edits and clears Project.Results whenever an edit can
 * change the analysis. ProjectChangedMonitor builds pipe monitors through collection mappings,
 * plus tracing-data and parameter monitors. ParametersChangedMonitor reports edits through
 * IProjectMonitorData.NotifyChange, and PipeChangedMonitor reports them through ReceiveWeakEvent.
 * Handlers are attached with the weak event managers, which do not keep listeners alive, so each
 * monitor object is held in a field of the monitor that created it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.LoopWin.Data
{
    public class ProjectChangedMonitor : ProjectChangedMonitorBase
    {
        private readonly Project _result;
        private readonly TracingDataChangedMonitor _tracingMonitor;
        private readonly IReadOnlyObservableCollectionMapping<PipeChangedMonitor> _pipes;
        private readonly IReadOnlyObservableCollectionMapping<SimpleMonitor> _accessories;
        private readonly ParametersChangedMonitor _parameter;
        public ProjectChangedMonitor(Project project, IProjectMonitorData data) : base(data, project.Nodes)
        {
            _result = project;
            _tracingMonitor = new TracingDataChangedMonitor(project.TracingData, data);
            // The lambda builds a PipeChangedMonitor for a pipe and passes it the project, so
            // edits to that pipe can clear the project's Results.
            _pipes = ObservableCollectionMapping.Create(project.Pipes, rs => new PipeChangedMonitor(rs, data, project));
            _accessories = ObservableCollectionMapping.Create(project.Pipes, rs => new SimpleMonitor(rs, data));
            _parameter = new ParametersChangedMonitor(project.Parameters, project, data);
        }

        /// <summary>
        /// Runs the base handling first and then clears Results, so any change that reaches this
        /// override discards the stored analysis.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();
            _result.Results = null;
        }
    }

    /// <summary>
    /// Watches one pipe and its current category. Pipe edits other than ReverseLabeling clear the
    /// project's Results, while category edits are only forwarded.
    /// </summary>
    public class PipeChangedMonitor : ChangeMonitorBase
    {
        private readonly Project _result;
        private readonly Pipe _pipe;

        public PipeChangedMonitor(Pipe pipe,IProjectMonitorData data, Project result) : base(data)
        {
            _result = result;
            _pipe = pipe;
            PropertyChangedEventManager.AddHandler(pipe, OnPipeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(pipe.Category, OnCategoryChanged, string.Empty);
        }

        private void OnCategoryChanged(object sender, PropertyChangedEventArgs e)
        {
            ReceiveWeakEvent(null, sender, e);
        }

        private void OnPipeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Pipe.Category))
            {
                // When the pipe is given a new category, the new category object is subscribed so
                // its later edits are forwarded too.
                PropertyChangedEventManager.AddHandler(_pipe.Category, OnCategoryChanged, string.Empty);
            }
            // ReverseLabeling is the only pipe property that leaves Results in place; a Category
            // change, for example, clears them.
            if (e.PropertyName != nameof(Pipe.ReverseLabeling))
            {
                _result.Results = null;
            }
            ReceiveWeakEvent(null, sender, e);
        }
    }

    /// <summary>
    /// Edits to backup, project info, water demand, building types, key plan tables, long section,
    /// report, label order and input pipe and node entries only call NotifyChange. Analysis, fire
    /// flow, peak flow, pipe type and input limit edits go through OnResultInvalidated, which also
    /// clears Results.
    /// </summary>
    public class ParametersChangedMonitor
    {
        private readonly Project _result;
        private readonly IProjectMonitorData _data;
        private readonly IEnumerable<LayerChangedMonitor> _layerMonitors;
        private readonly IEnumerable<PipeTypeMonitor> _pipeTypes;
        private readonly IEnumerable<BuildingTypeMonitor> _buildingTypes;

        public ParametersChangedMonitor(LoopWin.Data.Parameters.Parameters parameters, Project result, IProjectMonitorData data)
        {
            _result = result;
            _data = data;
            // ToArray builds every LayerChangedMonitor now; a lazy Select would create none until
            // it was enumerated, and this field is never enumerated.
            _layerMonitors = parameters.Detailing.KeyplanLayers.Layers.Concat(parameters.Detailing.LongSection.LongSectLayers.Layers).Concat(parameters.Input.Layers.Layers).Select(l => new LayerChangedMonitor(l, data)).ToArray();

            PropertyChangedEventManager.AddHandler(parameters.Backup, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.ProjectInfo, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.WaterDemand, OnChanged, string.Empty);
            _buildingTypes = parameters.WaterDemand.BuildingTypes.Select(t=>new BuildingTypeMonitor(t, () => OnChanged())).ToArray();
            PropertyChangedEventManager.AddHandler(parameters.Detailing.KeyPlan.NodeTable.Entries, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Detailing.KeyPlan.KeyPlanSummaryTable.Entries, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Detailing.LongSection, OnChanged, string.Empty);

            foreach (var t in parameters.Report.All)
            {
                PropertyChangedEventManager.AddHandler(t, OnChanged, string.Empty);
            }
            CollectionChangedEventManager.AddHandler(parameters.DrawOffLabelOrder, OnChanged);
            // The foreach casts each entry to INotifyPropertyChanged, and null entries are skipped
            // since they cannot be subscribed.
            foreach (INotifyPropertyChanged r in parameters.Input.Pipe.All.Concat(parameters.Input.Node.All))
            {
                if (r != null)
                {
                    PropertyChangedEventManager.AddHandler(r, OnChanged, string.Empty);
                }
            }
            PropertyChangedEventManager.AddHandler(parameters.Analysis, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Analysis.FireFlow, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Analysis.PeakFlow, OnResultInvalidated, string.Empty);
            _pipeTypes = parameters.PipeTypes.Select(t=>new PipeTypeMonitor(t, () => OnResultInvalidated())).ToArray();
            PropertyChangedEventManager.AddHandler(parameters.Input.InputLimit, OnResultInvalidated, string.Empty);
        }

        /// <summary>
        /// The optional parameters let this method serve both as an event handler and as the Action
        /// given to PipeTypeMonitor. Results is cleared before NotifyChange, so anything reacting
        /// to the notification already sees it as null.
        /// </summary>
        private void OnResultInvalidated(object sender = null, EventArgs e = null)
        {
            _result.Results = null;
            OnChanged();
        }

        private void OnChanged(object sender = null, EventArgs e = null)
        {
            _data.NotifyChange();
        }
    }

    /// <summary>
    /// Calls the given action when a pipe type property changes or its diameter collection changes,
    /// so edits to the available diameters also clear Results.
    /// </summary>
    public class PipeTypeMonitor
    {
        private readonly Action _onChanged;

        public PipeTypeMonitor(PipeType type, Action onChanged)
        {
            _onChanged = onChanged;
            PropertyChangedEventManager.AddHandler(type, OnChanged, string.Empty);
            CollectionChangedEventManager.AddHandler(type.Diameters, OnChanged);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            _onChanged();
        }
    }

    public class BuildingTypeMonitor
    {
        private readonly Action _onChanged;

        public BuildingTypeMonitor(Data.WaterDemand.BuildingType type, Action onChanged)
        {
            _onChanged = onChanged;
            PropertyChangedEventManager.AddHandler(type, OnChanged, string.Empty);
        }

        private void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            _onChanged();
        }
    }
}
