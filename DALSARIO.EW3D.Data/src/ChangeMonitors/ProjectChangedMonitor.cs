/*
 * Builds the full set of change monitors for one project. Each monitor receives the project's
 * result object and the shared monitor data, so all of them clear the same results and notify
 * through the same channel. The effective-platforms, platforms and boundaries monitors come from
 * injected factories, and the rest are constructed directly. Apart from building them, the object
 * only holds them.
 */
using DALSARIO.MiTS.Common.Data;
using System;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    public class ProjectChangedMonitor : IProjectChangedMonitor
    {
        /// <summary>
        /// Holding each sub-monitor in a field keeps it referenced as long as this object; the
        /// parameters monitor subscribes through weak-event managers, which would not keep it alive
        /// on their own.
        /// </summary>
        private readonly BoundariesChangedMonitor _boundaries;
        private readonly CutLinesMonitor _cutlines;
        private readonly EndAreaDataChangedMonitor _endarea;
        private readonly GridChangedMonitor _grid;
        private readonly PlatformsChangedMonitor _platforms;
        private readonly EffectivePlatformsChangedMonitor _effectivePlatforms;
        private readonly ResultsChangedMonitor _results;
        private readonly SurfacesChangedMonitor _surfaces;
        private readonly SurveyPointsChangedMonitor _surveyPoints;
        private readonly ParametersChangedMonitor _parameters;

        public ProjectChangedMonitor(IEW3DProject project, IProjectMonitorData data,
            Func<IEW3DProject, IEW3DResults, IProjectMonitorData, EffectivePlatformsChangedMonitor> effPlatforms,
            Func<IEW3DProject, IEW3DResults, IProjectMonitorData, PlatformsChangedMonitor> platforms,
            Func<IEW3DProject, IEW3DResults, IProjectMonitorData, BoundariesChangedMonitor> boundaryMonitors)
        {
            // Every monitor receives the same ProjectResult instance, read once here.
            ProjectResult projResult = project.Results;
            this._boundaries = boundaryMonitors(project, projResult, data);
            this._cutlines = new CutLinesMonitor(project, projResult, data);
            this._endarea = new EndAreaDataChangedMonitor(project.EndAreaData, data);
            this._grid = new GridChangedMonitor(project, projResult, data);
            this._effectivePlatforms = effPlatforms(project, projResult, data);
            this._platforms = platforms(project, projResult, data);
            this._results = new ResultsChangedMonitor(projResult, data);
            this._surfaces = new SurfacesChangedMonitor(project, projResult, data);
            this._surveyPoints = new SurveyPointsChangedMonitor(project, projResult, data);
            this._parameters = new ParametersChangedMonitor(project.Parameters, projResult, project.EndAreaData, data);
            project.PropertyChanged += OnPropChanged;
        }
        private void OnPropChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
