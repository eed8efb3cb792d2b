/*
 * Discards derived results when the project's effective platforms change. Adding or removing
 * platforms clears everything at once. A property change picks a clear level by name and either
 * runs it at once or, while an action is running, queues it until IsInAction turns false. The
 * clears cascade from ClearAll through ClearSlopes and ClearCutFill to Notify. Cut/fill results
 * are dropped only when the comparison surface is "Platform".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using PlatformChangedEventArgs = DALSARIO.EW3D.Data.Entities.PlatformChangedEventArgs;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    /// <summary>
    /// Discards stale derived results when effective platforms change. Changes made during an
    /// action are deferred until the action ends.
    /// </summary>
    public class EffectivePlatformsChangedMonitor : ObservableObject
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DResults _results;
        private readonly Volume.EndAreaData _endAreas;
        private readonly Operation.AnalysisSurfaceProvider _surfaces;
        private readonly IActionMonitor _actionMonitor;
        private bool _isInitialized;
        private EffectivePlatformCollection Platforms { get; }
        /// <summary>
        /// Delegates for the same method on the same instance compare equal, so queuing ClearAll
        /// twice in one action stores it once.
        /// </summary>
        private ISet<Action> _toHandle = new HashSet<Action>();

        public EffectivePlatformsChangedMonitor(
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
            Platforms = project.EffectivePlatforms;
            System.Collections.Specialized.CollectionChangedEventManager.AddHandler(
                Platforms,
                OnCollectionChanged);
            Platforms.PropertyChanged += OnPlatformPropertyChanged;
            RaisePropertyChanged(nameof(Platforms));
            // Set only after the subscriptions and the initial raise, so the handlers ignore
            // anything raised during construction.
            _isInitialized = true;
            // The handler is weak and filtered to IsInAction, so it fires on both entering and
            // leaving an action; the drain runs only on leaving.
            PropertyChangedEventManager.AddHandler(actionMonitor, OnActionFinished, nameof(IActionMonitor.IsInAction));
        }

        private void OnPlatformPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Only a shape change clears everything; any other property just flags the project as
            // changed.
            Action action = e.PropertyName switch
            {
                "Shape"
                    => new Action(ClearAll),
                _ => new Action(Notify)
            };

            // While an action is running, the work is deferred, so a batch of edits triggers each
            // clear level at most once.
            if (_actionMonitor.IsInAction)
            {
                _toHandle.Add(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Unlike property changes, adding or removing platforms is never deferred, even inside an
        /// action.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ClearAll();
        }

        private void OnActionFinished(object sender, PropertyChangedEventArgs e)
        {
            if (!_actionMonitor.IsInAction)
            {
                // Distinct levels all run. For example, a Shape change and a Name change in one
                // action queue ClearAll and Notify, so NotifyChange is called twice: once at the
                // end of the ClearAll cascade and once directly.
                foreach (Action action in _toHandle)
                {
                    action();
                }
                // Emptied after the loop, so the next action starts with no pending work.
                _toHandle.Clear();
            }
        }

        /// <summary>
        /// Not subscribed to anywhere in this class.
        /// </summary>
        private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            Action action;
            // Collection-level changes, edge changes and mark changes invalidate everything. Slope
            // property changes clear slopes and the results below them.
            if (e.Source is PlatformCollection || e.PropertyName == "Edges" || e.RootSource is PlatformEdge || e.PropertyName == "Mark")
            {
                action = new Action(ClearAll);
            }
            else if (e.RootSource is SlopeProperties)
            {
                action = new Action(ClearSlopes);
            }
            else if (_surfaces.ComparisonSurface == "Platform" && e.PropertyName is "PavementThickness" or "Mark")
            {
                action = new Action(ClearSlopes);
            }
            else
            {
                action = new Action(Notify);
            }

            // Same deferral as for collection property changes, sharing the one queue.
            if (_actionMonitor.IsInAction)
            {
                _toHandle.Add(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Each level clears its own result and calls the next, so every level ends with exactly
        /// one Notify.
        /// </summary>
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
            // Platforms only affect cut/fill when they form the comparison surface, so with any
            // other surface the cut/fill results are kept and only the notification is sent.
            if (_surfaces.ComparisonSurface == "Platform")
            {
                _results.DtmCutFill = new Result<IDtmResult>();
                _results.GridCutFill = new Result<GridResult>();
                _results.CutSection = new Result<CutSections>();
                foreach (Volume.IEndAreaDefinition definition in _endAreas.EndAreaDefinitions)
                {
                    Volume.EndAreaContainer container = _endAreas.GetContainerFor(definition);
                    // Disposed before being dropped, because nulling the reference alone would
                    // leave the old result undisposed.
                    container.Results?.Dispose();
                    container.Results = null;
                }
            }
            Notify();
        }

        private void Notify()
        {
            _data.NotifyChange();
        }
    }
}
