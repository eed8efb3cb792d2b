/*
 * Offers two ways to react to any property change on one object through the weak
 * PropertyChangedEventManager, where an empty property name means all properties. SimpleMonitor
 * marks the project data as changed. SimpleMonitor2 calls the given handler with itself as sender
 * and empty arguments.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public class SimpleMonitor : ChangeMonitorBase
    {
        public SimpleMonitor(INotifyPropertyChanged obj, IProjectMonitorData data)
            : base(data)
        {
            PropertyChangedEventManager.AddListener(obj, this, string.Empty);
        }
    }

    public class SimpleMonitor2
    {
        private readonly EventHandler _handler;

        public SimpleMonitor2(INotifyPropertyChanged obj, EventHandler handler)
        {
            _handler = handler;
            PropertyChangedEventManager.AddHandler(obj, OnChanged, string.Empty);
        }

        private void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            _handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
