/*
 * Adapts the layer-level monitor to project change tracking: hatch, text, line and layer change
 * events from the inner monitor all pass through the weak-event entry point, marking the project
 * data as changed.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public class LayerChangedMonitor : ChangeMonitorBase
    {
        private readonly Layers.LayerChangedMonitor _internal;

        public LayerChangedMonitor(Layer layer, IProjectMonitorData data)
            : base(data)
        {
            _internal = new Layers.LayerChangedMonitor(layer);
            _internal.HatchChanged += OnChanged;
            _internal.TextChanged += OnChanged;
            _internal.LineChanged += OnChanged;
            _internal.LayerChanged += OnChanged;
        }

        private void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            ReceiveWeakEvent(null, sender, e);
        }
    }
}
