/*
 * Watches the EW3D parameter objects and, when one changes, discards the cached results that
 * depend on it and reports the change through the shared project monitor data. The handlers form a
 * cascade. Input changes go through the slope handler, which clears slopes and then falls through
 * to the cut/fill handler. That handler clears cut sections, DTM and grid cut/fill and the
 * end-area results before calling NotifyChange. Parameter groups that feed no cached result are
 * either registered with this object as a weak-event listener or wrapped in per-item layer and
 * simple monitors. GradientCategoriesMonitor turns any profile change into one Notify event.
 */
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Output;
using DALSARIO.EW3D.Data.Parameters.RetainingWalls;
using DALSARIO.EW3D.Data.Result;
using DALSARIO.EW3D.Data.Result.Volume;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Layers;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DALSARIO.EW3D.Data.ChangeMonitors
{
    using CutSections = DALSARIO.EW3D.Data.Result.CutSections;
    using LayerChangedMonitor = DALSARIO.MiTS.Common.Data.ChangeMonitors.LayerChangedMonitor;
    public class ParametersChangedMonitor : ChangeMonitorBase
    {
        private readonly IEW3DResults _results;
        private readonly EndAreaData _endArea;
        private readonly IProjectMonitorData _data;
        /// <summary>
        /// The monitor sequences are materialised once with ToArray, so they cover the layers, 3D
        /// layers, watershed layers and wall designs present at construction; holding them in
        /// fields keeps the per-item monitors referenced.
        /// </summary>
        private readonly IEnumerable<LayerChangedMonitor> _layerMonitors;
        private readonly IEnumerable<SimpleMonitor> _3dLayerMonitors;
        private readonly IEnumerable<SimpleMonitor> _watershedLayerMonitors;
        private readonly GradientCategoriesMonitor _gradientMonitor;
        private readonly IEnumerable<SimpleMonitor> _wallshapeMonitors;
        private readonly IReadOnlyObservableCollectionMapping<SimpleMonitor> _structuresMonitors;

        public ParametersChangedMonitor(EW3DParameters param,IEW3DResults results,EndAreaData endArea, IProjectMonitorData data) : base(data)
        {
            _results = results;
            _endArea = endArea;
            _data = data;
            // An empty property name subscribes to every property of the source; these groups are
            // delivered to this object's ReceiveWeakEvent through the weak-event manager rather
            // than to a clearing handler.
            PropertyChangedEventManager.AddListener(param.Backup, this, string.Empty);
            PropertyChangedEventManager.AddListener(param.ProjectInfo, this, string.Empty);
            PropertyChangedEventManager.AddListener(param.Model, this, string.Empty);
            PropertyChangedEventManager.AddListener(param.Output.CutSection, this, string.Empty);
            PropertyChangedEventManager.AddListener(param.Output.Report, this, string.Empty);

            _layerMonitors = param.Input.Layers.Layers
                .Concat(param.Output.CutFillLayers.Layers)
                .Concat(param.Output.CutSectionLayers.Layers)
                .Concat(param.Output.Layers)
                .Select(l => new LayerChangedMonitor(l, data))
                .ToArray();
            // Cut/fill, material and platform modelling changes enter the cascade at its last
            // step, so they clear the volume results but leave the slope result in place.
            PropertyChangedEventManager.AddHandler(param.CutFillVolume, OnCutFillChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Material, OnCutFillChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.PlatformModelling, OnCutFillChanged, string.Empty);

            // Input changes take the same path as slope changes. For example, a slope-property
            // change clears Slopes, then cut sections, DTM and grid results and the end-area
            // results, and notifies once.
            PropertyChangedEventManager.AddHandler(param.Input, OnAnalysisParamChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Slope, OnSlopeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Slope.CutProperties, OnSlopeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Slope.FillProperties, OnSlopeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Slope.SlopeInProperties, OnSlopeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Output, OnSlopeChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(param.Terrain, OnSlopeChanged, string.Empty);

            // Layout settings only trigger a notification; no cached result is cleared.
            PropertyChangedEventManager.AddHandler(param.Input.Layers.LayoutSettings, OnSnapSettingChanged, string.Empty);

            _gradientMonitor = new GradientCategoriesMonitor(param.GradientCategories);
            _gradientMonitor.Notify += (o, e) => _data.NotifyChange();

            _structuresMonitors = ObservableCollectionMapping.Create(param.RetainingStructures.StructureTypes.Wrap(),
                c => new SimpleMonitor(c, data));
            // Adding or removing a structure type notifies directly, in addition to the
            // SimpleMonitor the mapping builds for each structure type.
            CollectionChangedEventManager.AddHandler(param.RetainingStructures.StructureTypes, (o, e) => _data.NotifyChange());
            _wallshapeMonitors = param.RetainingStructures.WallDesigns.Select(w => new SimpleMonitor(w, data)).ToArray();

            _3dLayerMonitors = param.Output.ThreeDLayers.Layers
                .Select(l => new SimpleMonitor(l, data)).ToArray();

            _watershedLayerMonitors = param.Output.WatershedLayers.Layers
                .Select(l => new SimpleMonitor(l, data)).ToArray();
        }
        private void OnAnalysisParamChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSlopeChanged(sender, e);
        }
        private void OnSlopeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Slopes are cleared first, then the call falls through so every result the cut/fill
            // step clears is dropped as well.
            _results.Slopes = default(Result<Slopes>);
            OnCutFillChanged(sender, e);
        }
        private void OnSnapSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            _data.NotifyChange();
        }
        private void OnCutFillChanged(object sender, PropertyChangedEventArgs e)
        {
            _results.CutSection = default(Result<CutSections>);
            _results.DtmCutFill = default(Result<IDtmResult>);
            _results.GridCutFill = default(Result<GridResult>);

            //Cut/Fill result clearing
            foreach (IEndAreaDefinition endArea in _endArea.EndAreaDefinitions) {
                EndAreaContainer container = this._endArea.GetContainerFor(endArea);
                container.Results?.Dispose();
                container.Results = null;
            }
            _data.NotifyChange();
        }
    }

    /// <summary>
    /// Wraps the gradient profile collection so that both membership changes and changes inside any
    /// profile, reported through the SimpleMonitor2 callback, raise the same parameterless Notify
    /// event.
    /// </summary>
    public class GradientCategoriesMonitor
    {
        private readonly IReadOnlyObservableCollectionMapping<SimpleMonitor2> _categoryMonitors;

        public GradientCategoriesMonitor(GradientCategories categories)
        {
            CollectionChangedEventManager.AddHandler(categories.Profiles, OnChanged);
            // The mapping is kept in a field so the per-profile monitors stay referenced for this
            // object's lifetime.
            _categoryMonitors = ObservableCollectionMapping.Create(categories.Profiles.Wrap(),
                c => new SimpleMonitor2(c, OnChanged));
        }

        public event EventHandler Notify;
        private void OnChanged(object sender, EventArgs e)
        {
            Notify?.Invoke(this, EventArgs.Empty);
        }
    }
}
