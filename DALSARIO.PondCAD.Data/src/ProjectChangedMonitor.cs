/*
 * Watches a Project for edits and reports them through IProjectMonitorData. The base class watches
 * the sub-module collection, and two helper monitors cover tracing data and parameters.
 * ParametersChangedMonitor listens to ProjectInfo and Culvert through PropertyChangedEventManager
 * with an empty property name, which matches every property. A culvert edit also moves a culvert
 * CurrentModule back to the ParameterSet stage.
 */
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Project;
using DALSARIO.Library.Mvvm;


namespace DALSARIO.PondCAD.Data
{
    public class ProjectChangedMonitor : ProjectChangedMonitorBase
    {
        private readonly Project _project;
        /// <summary>
        /// These fields keep the helper monitors alive as long as this monitor.
        /// PropertyChangedEventManager holds its handlers weakly, so those handlers alone would not
        /// keep them alive.
        /// </summary>
        private readonly TracingDataChangedMonitor _tracingMonitor;
        private readonly ParametersChangedMonitor  _paramMonitor;

        public ProjectChangedMonitor(Project project, IProjectMonitorData data) : base(data, project.SubModules)
        {
            _project = project;
            _tracingMonitor = new TracingDataChangedMonitor(project.TracingData, data);
            _paramMonitor = new ParametersChangedMonitor(project, project.Parameters, data);
        }
    }

    public class ParametersChangedMonitor
    {
        private readonly IProjectMonitorData _data;
        private readonly Project _prj;

        public ParametersChangedMonitor(Project prj, Parameters.Parameters parameters, IProjectMonitorData data)
        {
            _data = data;
            _prj = prj;
            parameters.PropertyChanged += Parameters_PropertyChanged;
            PropertyChangedEventManager.AddHandler(parameters.ProjectInfo, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Culvert, OnCulvertDesignChanged, string.Empty);
        }

        private void OnCulvertDesignChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only applies when a culvert module is selected; any other module keeps its progress,
            // but the change is still reported.
            if (_prj.CurrentModule is CulvertDesignProject pd) pd.ProjectProgress = ProjectStateEnum.ParameterSet;
            OnResultInvalidated();
        }

        private void Parameters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnResultInvalidated(object sender = null, EventArgs e = null)
        {

            OnChanged();
        }

        private void OnChanged(object sender = null, EventArgs e = null)
        {
            _data.NotifyChange();
        }
    }
}
