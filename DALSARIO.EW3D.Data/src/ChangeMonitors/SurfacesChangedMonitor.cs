/*
 * Clears surface-dependent results when the analysis surface provider switches its base or
 * comparison surface. The constructor subscribes to the provider's PropertyChanged. The handler
 * ignores every other property name. For a switch, it notifies the monitor data, resets the
 * cut/fill results, resets slopes only for a base-surface switch, and disposes each end-area
 * container's results.
 */
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    /// <summary>
    /// Subscribes with a strong handler, so this monitor lives as long as the surface provider.
    /// </summary>
    public class SurfacesChangedMonitor
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DProject _project;
        private readonly IEW3DResults _results;

        public SurfacesChangedMonitor(IEW3DProject project, IEW3DResults results, IProjectMonitorData data)
        {
            this._project = project;
            this._results = results;
            _data = data;
            project.Surfaces.PropertyChanged += OnSurfaceChanged;
        }

        private void OnSurfaceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AnalysisSurfaceProvider.BaseSurface)
                || e.PropertyName == nameof(AnalysisSurfaceProvider.ComparisonSurface))
            {
                // NotifyChange runs before the results are reset, so anything it triggers at once
                // still sees the old results.
                _data.NotifyChange();

                //Clear Cut Fill
                _results.CutSection = default(Result<CutSections>);
                _results.DtmCutFill = default(Result<IDtmResult>);
                _results.GridCutFill = default(Result<GridResult>);

                // Slopes depend on the base surface only. A comparison-surface switch keeps
                // slopes.
                if (e.PropertyName == nameof(AnalysisSurfaceProvider.BaseSurface))
                {
                    _results.Slopes = default(Result<Slopes>);
                }

                //Cut/Fill result clearing
                foreach (IEndAreaDefinition endArea in _project.EndAreaData.EndAreaDefinitions)
                {
                    EndAreaContainer container = this._project.EndAreaData.GetContainerFor(endArea);
                    // Each container's results are disposed and then dropped; containers with no
                    // results are skipped by the null check.
                    container.Results?.Dispose();
                    container.Results = null;
                }
            }
        }
    }
}
