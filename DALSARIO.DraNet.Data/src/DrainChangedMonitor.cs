/*
 * Watches a drain and its ConcentrationTime, Dimension and RainfallIntensity objects. Relevant
 * edits clear the stored drain result, and each event is passed on to the ChangeMonitorBase
 * handling for the project data. When the drain swaps one of those objects for a new instance, the
 * new instance is subscribed as well.
 */
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using System.ComponentModel;
namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Monitor and notify the drain network data for change                                                            
    /// </summary>
    public class DrainChangedMonitor : ChangeMonitorBase
    {
        private readonly IDrainResults _result;
        private readonly Drain _drain;

        public DrainChangedMonitor(Drain drain, MiTS.Common.Data.IProjectMonitorData data, IDrainResults result) : base(data)
        {
            _result = result;
            _drain = drain;
            // The drain and its three sub-objects all feed the same handler, so sub-object edits
            // also reset the result.
            PropertyChangedEventManager.AddHandler(drain, OnDrainChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(drain.ConcentrationTime, OnDrainChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(drain.Dimension, OnDrainChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(drain.RainfallIntensity, OnDrainChanged, string.Empty);
        }

        private void OnDrainPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ReceiveWeakEvent(null, sender, e);
        }

        private void OnDrainChanged(object sender, PropertyChangedEventArgs e)
        {
            // These names are raised by the drain when a sub-object is replaced, so the new
            // instance read from _drain is subscribed and its inner changes keep being reported.
            if (e.PropertyName == nameof(Drain.ConcentrationTime))
            {
                PropertyChangedEventManager.AddHandler(_drain.ConcentrationTime, OnDrainChanged, string.Empty);
            }
            else if (e.PropertyName == nameof(Drain.Dimension))
            {
                PropertyChangedEventManager.AddHandler(_drain.Dimension, OnDrainChanged, string.Empty);
            }
            else if (e.PropertyName == nameof(Drain.RainfallIntensity))
            {
                PropertyChangedEventManager.AddHandler(_drain.RainfallIntensity, OnDrainChanged, string.Empty);
            }
            // Every change except ReverseLabeling, including changes inside the sub-objects, makes
            // the computed result stale.
            if (e.PropertyName != nameof(Drain.ReverseLabeling))
                _result.Result = null;

            ReceiveWeakEvent(null, sender, e);
        }
    }
}
