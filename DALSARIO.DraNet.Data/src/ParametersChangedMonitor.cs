/*
 * Subscribes to the parts of the design parameters and sorts their changes into two kinds. Output,
 * report, style, layer and project settings only tell the project data that something changed.
 * Design, drain type, input limit, location and manual settings also clear the stored drain result
 * first, because the computed result depends on them. DrainTypeMonitor and its nested
 * DimensionMonitor carry the second kind down to each drain type and each of its dimensions.
 */
using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;
using System.ComponentModel;
using System.Linq;
using LayerChangedMonitor = DALSARIO.MiTS.Common.Data.ChangeMonitors.LayerChangedMonitor;

namespace DALSARIO.DraNet.Data
{
    public class ParametersChangedMonitor
    {
        private readonly IDrainResults _result;
        private readonly MiTS.Common.Data.IProjectMonitorData _data;
        /// <summary>
        /// Kept in a field so these monitors stay reachable, since the weak event manager does not
        /// keep listeners alive.
        /// </summary>
        private readonly LayerChangedMonitor[] _layerMonitors;
        private readonly DrainTypeMonitor[] _drainTypes;

        public ParametersChangedMonitor(Parameters.Parameters parameters, IDrainResults result, MiTS.Common.Data.IProjectMonitorData data)
        {
            _result = result; 
            _data = data;
            // One LayerChangedMonitor is built per layer of the key plan output, the long section
            // output and the input layers, all reporting to the same project data.
            _layerMonitors = parameters.Output.KeyPlan.Layers.Layers.Concat(parameters.Output.LongSection.LongSectLayers.Layers).Concat(parameters.Input.Layers.Layers).Select(l => new LayerChangedMonitor(l, data)).ToArray();
            PropertyChangedEventManager.AddHandler(parameters.Backup, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.ProjectInfo, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Output.KeyPlan.NodeTable.Entries, OnChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Output.LongSection, OnChanged, string.Empty);

            foreach (var item in parameters.Report.All)
            {
                PropertyChangedEventManager.AddHandler(item, OnChanged, string.Empty);
            }

            // Drain and node styles are walked together as one sequence, and null entries are
            // skipped because AddHandler needs a source.
            foreach(INotifyPropertyChanged style in parameters.Input.Drain.All.Concat<INotifyPropertyChanged>(parameters.Input.Node.All))
            {
                if (style != null)
                {
                    PropertyChangedEventManager.AddHandler(style, OnChanged, string.Empty);
                }
            }

            // From here on, changes make the drain result stale, so they go to OnResultInvalidated
            // instead of OnChanged.
            PropertyChangedEventManager.AddHandler(parameters.Design, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Design.Culvert, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Design.OpenDrain, OnResultInvalidated, string.Empty);

            // Each drain type gets its own monitor, and the array keeps those monitors alive. The
            // lambda adapts the optional-parameter handler to a plain Action.
            _drainTypes = parameters.DrainTypes.AllDrainTypes.Select(t=>new DrainTypeMonitor(t, ()=>OnResultInvalidated())).ToArray();

            PropertyChangedEventManager.AddHandler(parameters.Input.InputLimit, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Location, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Location.MSMA1, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Location.MSMA2, OnResultInvalidated, string.Empty);
            PropertyChangedEventManager.AddHandler(parameters.Manual, OnResultInvalidated, string.Empty);
        }

        /// <summary>
        /// Optional parameters let this serve both as a PropertyChanged handler and as a
        /// parameterless callback. The result is cleared before the notification, so listeners
        /// never see the old result as current.
        /// </summary>
        private void OnResultInvalidated(object sender = null, EventArgs e = null)
        {
            _result.Result = null;
            OnChanged();
        }

        private void OnChanged(object sender = null, EventArgs e = null)
        {
            _data.NotifyChange();
        }

    }

    /// <summary>
    /// Calls one callback when a drain type's properties change or when any of its dimensions
    /// change.
    /// </summary>
    public class DrainTypeMonitor
    {
        private readonly Action _onChanged;
        /// <summary>
        /// Holding the mapping keeps the DimensionMonitor instances it creates referenced.
        /// </summary>
        private readonly Library.Mvvm.Delegating.IReadOnlyObservableCollectionMapping<DimensionMonitor> _dimensions;

        public DrainTypeMonitor(DrainTypes.DrainType type, Action onChanged)
        {
            _onChanged = onChanged;
            PropertyChangedEventManager.AddHandler(type, OnChanged, string.Empty);
            var col = Library.Mvvm.DataStructures.ObservableCollectionWrapper.Wrap(type.Dimensions);
            // The mapping builds a DimensionMonitor for each entry of the wrapped Dimensions
            // collection, each sharing the same callback.
            _dimensions = Library.Mvvm.Delegating.ObservableCollectionMapping.Create(col, d=>new DimensionMonitor(d, onChanged));
        }

        private void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            _onChanged();
        }

        private class DimensionMonitor
        {
            private readonly Action _onChanged;

            public DimensionMonitor(DrainDimensions.DimensionsBase dimension, Action onChanged)
            {
                _onChanged = onChanged;
                PropertyChangedEventManager.AddHandler(dimension, OnChanged, string.Empty);
            }
            
            private void OnChanged(object sender, PropertyChangedEventArgs e)
            {
                _onChanged();
            }
        }
    }
}
