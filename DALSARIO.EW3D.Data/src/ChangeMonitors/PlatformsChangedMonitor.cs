/*
 * Invalidates cached results when platforms change, choosing how much to clear from what changed.
 * A property change is classified into one of the actions ClearAll, ClearSlopes or Notify. Each
 * clearing action clears its own level and then calls the next, ending in NotifyChange. While the
 * action monitor reports IsInAction, actions are queued in a set and replayed when IsInAction
 * turns false, so a burst of edits runs each distinct action once. Collection changes bypass the
 * queue and clear everything at once.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    public class PlatformsChangedMonitor : ObservableObject
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DResults _results;
        private readonly EndAreaData _endAreas;
        private readonly DALSARIO.EW3D.Data.Operation.AnalysisSurfaceProvider _surfaces;
        private readonly IActionMonitor _actionMonitor;

        private PlatformCollection Platforms { get; }
        /// <summary>
        /// A HashSet collapses repeated actions: delegates built from the same method on this
        /// instance compare equal, so ten queued ClearAll calls run once. Replay order follows set
        /// enumeration, not arrival order.
        /// </summary>
        private ISet<Action> _toHandle = new HashSet<Action>();
        private bool _isInitialized;
        public PlatformsChangedMonitor(IEW3DProject project,
           IEW3DResults results,   IProjectMonitorData data,
            IActionMonitor actionMonitor)
        {
            _data = data;
            _results = results;
            _actionMonitor = actionMonitor;
            _surfaces = project.Surfaces;
            _endAreas = project.EndAreaData;

            WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(project.Platforms, nameof(PlatformCollection.PlatformPropertyChanged),
                OnPlatformsChanged);
            CollectionChangedEventManager.AddHandler(project.Platforms, OnCollectionChanged);
            this.Platforms = project.Platforms;
            RaisePropertyChanged(nameof(Platforms));
            // The flag is set after the subscriptions and the Platforms notification, and
            // OnPlatformsChanged ignores events until then.
            _isInitialized = true;
            // Only IsInAction changes are delivered; the handler flushes and empties the queue
            // when it becomes false.
            PropertyChangedEventManager.AddHandler(actionMonitor, OnActionFinished, nameof(IActionMonitor.IsInAction));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ClearAll();
        }

        private void OnActionFinished(object sender, PropertyChangedEventArgs e)
        {
            if (!_actionMonitor.IsInAction)
            {
                foreach (Action action in _toHandle)
                {
                    action.Invoke();
                }
                _toHandle.Clear();
            }
        }

        private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
         Action action;       
            //If we have an edit value or edge information change, we will always clear all (for the time being)
            if (e.Source is PlatformCollection || e.PropertyName == "Points" || e.RootSource is PlatformEdge||
                e.PropertyName == nameof(Entities.Platform.Mark) || e.PropertyName == nameof(Entities.Platform.FixHeight))
            {
                action = ClearAll;
            }
            else if (e.RootSource is SlopeProperties)
            {
                action = ClearSlopes;
            }    
            else if (_surfaces.ComparisonSurface == "Platform"
                && (e.PropertyName == nameof(Entities.Platform.PavementThickness)|| e.PropertyName == nameof(Entities.Platform.Mark)))
            {action = ClearSlopes;}
            else
            {
                action = Notify;
            }

            // Example: editing Points during an action queues ClearAll; when the action ends it
            // clears SnapRounded and Slopes, clears the cut/fill results if the comparison surface
            // is Platform, and then notifies.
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
            _results.SnapRounded = default(Result<SnapRoundedData>);
            ClearSlopes();
        }
        private void ClearSlopes()
        {
            _results.Slopes = default(Result<Slopes>);
            ClearCutFill();
        }
        private void ClearCutFill()
        {
            // Cut/fill results are only cleared when the platform is the comparison surface; in
            // every case the notification is still sent.
            if(_surfaces.ComparisonSurface == "Platform")
            {
                _results.DtmCutFill = default(Result<IDtmResult>);
                _results.GridCutFill = default(Result<GridResult>);
                _results.CutSection = default(Result<CutSections>);

                foreach (IEndAreaDefinition endArea in _endAreas.EndAreaDefinitions)
                {
                    EndAreaContainer container = this._endAreas.GetContainerFor(endArea);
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
