/*
 * Invalidates cached analysis results when the project's boundaries change, and defers that work
 * while a user action is running. A property change on the boundary collection is mapped to one of
 * three handlers: a shape or mark change resets everything, a cut/fill setting change resets
 * cut/fill results, and anything else only notifies. The resets cascade (ClearAll, then
 * ClearSlopes, then ClearCutFill, then Notify), so a broader reset always includes the narrower
 * ones and ends in one notification. While IsInAction is true, the chosen handlers are queued and
 * run together once it turns false. Adding or removing boundaries calls ClearAll at once, even
 * during an action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using Boundary = DALSARIO.EW3D.Data.Entities.Boundary;
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    public class BoundariesChangedMonitor : ObservableObject
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DResults _results;
        private readonly IActionMonitor _actionMonitor;
        private readonly Volume.EndAreaData _endAreas;
        private readonly Operation.AnalysisSurfaceProvider _surfaces;
        /// <summary>
        /// Set only at the end of the constructor, so OnBoundaryChanged ignores boundary events
        /// raised before the monitor is fully set up.
        /// </summary>
        private bool _isInitialized;
        private BoundaryCollection Boundaries { get; }
        /// <summary>
        /// Handlers queued during an action. Delegates with the same target and method compare
        /// equal, so ten shape edits in one action queue ClearAll once. The set's enumeration order
        /// is not defined, so queued handlers may run in any order.
        /// </summary>
        private ISet<Action> _toHandle = new HashSet<Action>();

        public BoundariesChangedMonitor(
            IEW3DProject project,
            IEW3DResults results,
            IProjectMonitorData data,
            IActionMonitor actionMonitor)
        {
            _data = data;
            _results = results;
            _actionMonitor = actionMonitor;
            _surfaces = project.Surfaces;
            _endAreas = project.EndAreaData;
            project.Boundaries.PropertyChanged += OnBoundaryChanged;
            System.Collections.Specialized.CollectionChangedEventManager.AddHandler(
                project.Boundaries,
                OnCollectionChanged);
            Boundaries = project.Boundaries;
            RaisePropertyChanged(nameof(Boundaries));
            _isInitialized = true;
            // The weak manager filters on IsInAction, so OnActionFinished runs only when that
            // property changes.
            PropertyChangedEventManager.AddHandler(actionMonitor, OnActionFinished, nameof(IActionMonitor.IsInAction));
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ClearAll();
        }

        private void OnActionFinished(object sender, PropertyChangedEventArgs e)
        {
            // Queued handlers run only when the action ends, not when it starts.
            if (!_actionMonitor.IsInAction)
            {
                foreach (Action action in _toHandle)
                {
                    action();
                }
                // Clearing after the loop lets the next action start with an empty queue; handlers
                // added during the loop itself would break the enumeration.
                _toHandle.Clear();
            }
        }

        private void OnBoundaryChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Shape and Mark affect every derived result. DesiredCutFill and TopSoilDepth keep
            // snap-rounding and slopes but invalidate cut/fill. Any other property, such as a
            // display setting, needs no reset.
            var action = e.PropertyName switch
            {
                nameof(Boundary.Shape) or nameof(Boundary.Mark)
                    => new Action(ClearAll),
                "DesiredCutFill" or "TopSoilDepth"
                    => new Action(ClearCutFill),
                _ => new Action(Notify)
            };

            // During an action the handler is queued instead of run, so many edits lead to one
            // reset when the action ends.
            if (_actionMonitor.IsInAction)
            {
                _toHandle.Add(action);
            }
            else
            {
                action();
            }
        }

        private void ClearAll()
        {
            _results.SnapRounded = new Result<SnapRoundedData>();
            ClearSlopes();
        }

        private void ClearSlopes()
        {
            _results.Slopes = new Result<Slopes>();
            ClearCutFill();
        }

        private void ClearCutFill()
        {
            _results.DtmCutFill = new Result<IDtmResult>();
            _results.GridCutFill = new Result<GridResult>();
            _results.CutSection = new Result<CutSections>();
            // End-area results are disposed and removed per definition, so each one is recomputed
            // on next use.
            foreach (Volume.IEndAreaDefinition definition in _endAreas.EndAreaDefinitions)
            {
                Volume.EndAreaContainer container = _endAreas.GetContainerFor(definition);
                container.Results?.Dispose();
                container.Results = null;
            }
            Notify();
        }

        private void Notify()
        {
            _data.NotifyChange();
        }
    }
}
