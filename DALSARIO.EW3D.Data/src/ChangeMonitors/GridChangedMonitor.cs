/*
 * Watches the project's grid system and invalidates the grid cut/fill result when it changes. The
 * Delegator attribute turns a replacement of Project.Grid into a Grid property change. Each new
 * grid gets handlers for its AreaElements collection and its MarkChanged event. Replacing the grid
 * after construction, or changing its area elements, resets GridCutFill; a mark change only
 * notifies. Events before _isInitialized is set produce neither a reset nor a notification.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using GridSystem = DALSARIO.EW3D.Data.Volume.GridSystem;
    public class GridChangedMonitor : ObservableObject
    {
        private readonly IProjectMonitorData _data;
        private readonly IEW3DResults _results;
        private bool _isInitialized;
        private IEW3DProject Project { get; }

        public GridChangedMonitor(
            IEW3DProject project,
            IEW3DResults results,
            IProjectMonitorData data)
        {
            _data = data;
            _results = results;
            Project = project;
            RaisePropertyChanged(nameof(Project));
            _isInitialized = true;
        }

        [Delegator(nameof(Project), nameof(IEW3DProject.Grid))]
        private GridSystem Grid => Project.Grid;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Grid))
            {
                // Project.Grid can be null, so handlers are attached only when a grid exists. The
                // reset and notification below still happen for a null grid.
                if (Grid != null!)
                {
                    System.Collections.Specialized.CollectionChangedEventManager.AddHandler(Grid.AreaElements, OnElementsChanged);
                    System.Windows.WeakEventManager<GridSystem, MarkChangedEventArgs>.AddHandler(Grid, nameof(Grid.MarkChanged), OnElementsChanged);
                }
                if (_isInitialized)
                {
                    _results.GridCutFill = new Result<GridResult>();
                }
            }
            if (!_isInitialized)
            {
                return;
            }
            _data.NotifyChange();
        }

        private void OnElementsChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            // Only collection changes carry NotifyCollectionChangedEventArgs. MarkChangedEventArgs
            // from the mark event falls through to a plain notification.
            if (e is NotifyCollectionChangedEventArgs)
            {
                _results.GridCutFill = new Result<GridResult>();
            }
            _data.NotifyChange();
        }
    }
}
