/*
 * Marks the project data as changed when any property of a tracing changes except ZoomRegion. It
 * also keeps one LayerChangedMonitor for each tracing layer through a collection mapping, so layer
 * edits count as changes too.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public class TracingDataChangedMonitor : ChangeMonitorBase
    {
        private readonly IReadOnlyObservableCollectionMapping<LayerChangedMonitor> _layerMonitors;

        public TracingDataChangedMonitor(TracingData tracing, IProjectMonitorData data)
            : base(data)
        {
            PropertyChangedEventManager.AddListener(tracing, this, string.Empty);
            _layerMonitors = ObservableCollectionMapping.Create(ObservableCollectionWrapper.Wrap(tracing.Layers), l => new LayerChangedMonitor(l, data));
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The cast relies on events arriving from the PropertyChangedEventManager listener
            // registered in the constructor.
            if (((System.ComponentModel.PropertyChangedEventArgs)e).PropertyName == nameof(TracingData.ZoomRegion))
            {
                return true;
            }
            return base.ReceiveWeakEvent(managerType, sender, e);
        }
    }
}
