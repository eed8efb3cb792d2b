/*
 * Tracks survey point collections and invalidates surface-based results when their points change.
 * The base class keeps one collection monitor per named collection and adds or removes monitors as
 * the survey point database reports added and removed entries; the subclass decides how each
 * monitor is built. Each collection monitor notifies on any change. For the collections used as
 * base or comparison surface it also clears cut/fill, slope, DEM and end-area results. It then
 * removes collections left empty, which flows back through the database event and disposes their
 * monitors.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    public abstract class SurveyPointsChangedMonitorBase
    {
        protected readonly IProjectMonitorData _data;
        protected readonly SurveyPointDatabase _spDatabase;
        /// <summary>
        /// Keyed by collection name; empty collections never get an entry.
        /// </summary>
        private readonly Dictionary<string, SurveyPointCollectionMonitor> _monitors = new Dictionary<string, SurveyPointCollectionMonitor>();

        public SurveyPointsChangedMonitorBase(SurveyPointDatabase spDatabase, IProjectMonitorData data)
        {
            this._data = data;
            _spDatabase = spDatabase;
            this._spDatabase.CollectionChanged += this.OnSurveyDatabaseChanged;
        }
        private void OnSurveyDatabaseChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Notification comes before monitors are swapped; database items are expected to be
            // name/collection pairs, and Cast throws if they are not.
            _data.NotifyChange();
            if (e.OldItems != null)
            {
                RemoveMonitors(e.OldItems.Cast<KeyValuePair<string, SurveyPointCollection>>());
            }

            if (e.NewItems != null)
            {
                AddMonitors(e.NewItems.Cast<KeyValuePair<string, SurveyPointCollection>>());
            }
        }
        protected void AddMonitors(IEnumerable<KeyValuePair<string, SurveyPointCollection>> collections)
        {
            foreach (KeyValuePair<string, SurveyPointCollection> item in collections)
            {
                // Empty collections are skipped; Dictionary.Add throws if a name is already
                // monitored, so a name must be removed before it is added again.
                if (item.Value.Count != 0)
                {
                    this._monitors.Add(item.Key, SurveyPointFunc(item));
                }
            }
        }
        private void RemoveMonitors(IEnumerable<KeyValuePair<string, SurveyPointCollection>> collections)
        {
            foreach (KeyValuePair<string, SurveyPointCollection> item in collections)
            {
                // TryGetValue tolerates names without a monitor, such as collections that were
                // empty when added.
                if (this._monitors.TryGetValue(item.Key, out SurveyPointCollectionMonitor monitor))
                {
                    monitor.Dispose();
                    this._monitors.Remove(item.Key);
                }
            }
        }
        protected abstract SurveyPointCollectionMonitor SurveyPointFunc(KeyValuePair<string, SurveyPointCollection> collection);
    }
    public class SurveyPointsChangedMonitor : SurveyPointsChangedMonitorBase
    {
        private readonly IEW3DProject _project;
        private readonly IEW3DResults _results;

        public SurveyPointsChangedMonitor(IEW3DProject project, IEW3DResults results, IProjectMonitorData data) : base(project.SurveyPoints,data )
        {
            this._project = project;
            this._results = results;
            // Existing collections are registered here rather than in the base constructor,
            // because SurveyPointFunc reads _project and _results, which are only set after the
            // base constructor has run.
            this.AddMonitors(_spDatabase);
        }
        protected override SurveyPointCollectionMonitor SurveyPointFunc(KeyValuePair<string, SurveyPointCollection> collection)
        {
            return new SurveyPointCollectionMonitor(_project, _results, _data, collection.Key, collection.Value);
        }
    }    
    public class SurveyPointCollectionMonitor
    {
        private readonly IEW3DProject _project;
        private readonly IEW3DResults _results;
        private readonly SurveyPointCollection _collection;
        private readonly string _name;
        private readonly IProjectMonitorData _data;
        private readonly EndAreaData _endAreaData;

        /// <summary>
        /// This overload chains to the end-area overload and then sets _project; with the other
        /// overload _project stays null.
        /// </summary>
        public SurveyPointCollectionMonitor(IEW3DProject project, IEW3DResults results, IProjectMonitorData data, string name, SurveyPointCollection collection)
            : this(project.EndAreaData, results, data, name, collection)
        {
            this._project = project;
        }
        public SurveyPointCollectionMonitor(EndAreaData endAreaData, IEW3DResults results, IProjectMonitorData data, string name, SurveyPointCollection collection)
        {
            this._endAreaData = endAreaData;
            this._results = results;
            this._collection = collection;
            this._name = name;
            this._data = data;

            collection.PropertyChanged += this.OnSurveyPointsPropertyChanged;
            collection.PointsChanged += OnSurveyPointChanged;
            collection.CollectionChanged += OnSurveyPointChanged;
        }
        private void OnSurveyPointsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // AlphaLevel changes count as point changes and may clear results, AlphaValue changes
            // are ignored, and any other property only notifies.
            if (e.PropertyName == nameof(SurveyPointCollection.AlphaLevel))
            {
                OnChanged();
            }
            //Don't notify change because we don't wish it to 
            else if (e.PropertyName != nameof(SurveyPointCollection.AlphaValue))
            {
                _data.NotifyChange();
            }
        }
        private void OnSurveyPointChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
        private void OnChanged()
        {
            _data.NotifyChange();

            // With no project, every change clears the results; otherwise only the collections
            // named as base or comparison surface do. Example: changing points in the collection
            // named by BaseSurface clears cut sections, DTM, grid, slopes, DEM and end-area
            // results.
            if (_project == null || _name == _project.Surfaces.BaseSurface || _name == _project.Surfaces.ComparisonSurface)
            {
                //Clear Cut Fill
                _results.CutSection = default(Result<CutSections>);
                _results.DtmCutFill = default(Result<IDtmResult>);
                _results.GridCutFill = default(Result<GridResult>); 
                _results.Slopes = default(Result<Slopes>);
                _results.DEM = default(Result<DEMResults>);

                //Cut/Fill result clearing
                foreach (IEndAreaDefinition endArea in _endAreaData.EndAreaDefinitions)
                {
                    EndAreaContainer container = this._endAreaData.GetContainerFor(endArea);
                    container.Results?.Dispose();
                    container.Results = null;
                }
            }
            // The data 'unionisation' in the 'build stage' may delete some survey points
            // Get list of empty survey points and remove them
            if (_project != null)
            {
                // ToList takes a snapshot first, so removing entries does not alter the sequence
                // being enumerated; each removal raises the database CollectionChanged event,
                // which disposes and drops that collection's monitor.
                foreach (var sp in _project.SurveyPoints.Where(sp => sp.Value.Count == 0).ToList())
                {
                    _project.SurveyPoints.Remove(sp.Key);
                }
            }
        }
        /// <summary>
        /// Detaches the property and point handlers from the watched collection; RemoveMonitors
        /// calls it before dropping the monitor from the dictionary.
        /// </summary>
        public void Dispose()
        {
            _collection.PropertyChanged -= this.OnSurveyPointsPropertyChanged;
            _collection.PointsChanged -= OnSurveyPointChanged;
        }
    }
}
