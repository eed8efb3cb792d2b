/*
 * Turns any change in the given collections into a single notification on the monitor data. It
 * listens for items being added or removed, and also for property changes on each item through
 * weak listeners. Listeners are kept in step as items come and go.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data;

public abstract class ProjectChangedMonitorBase : ChangeMonitors.ChangeMonitorBase, IProjectChangedMonitor
{
    private readonly IProjectMonitorData _data;
    protected ProjectChangedMonitorBase(IProjectMonitorData data, params INotifyCollectionChanged[] collections) : base(data)
    {
        _data = data;

        foreach (var collection in collections)
        {
            collection.CollectionChanged += OnEntitiesChanged;

            // Each collection must also enumerate as INotifyPropertyChanged items, or this cast
            // throws. The empty property name listens to every property.
            foreach (System.ComponentModel.INotifyPropertyChanged entity in (System.Collections.Generic.IEnumerable<System.ComponentModel.INotifyPropertyChanged>)collection)
                System.ComponentModel.PropertyChangedEventManager.AddListener(entity, this, "");
        }
    }

    protected virtual void OnChanged()
    {
        _data.NotifyChange();
    }

    private void OnEntitiesChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        OnChanged();

        // Listeners are dropped from removed items and attached to new ones, so property changes
        // are heard only on current members.
        if (e.OldItems != null)
            foreach (System.ComponentModel.INotifyPropertyChanged item in e.OldItems.Cast<System.ComponentModel.INotifyPropertyChanged>())
                System.ComponentModel.PropertyChangedEventManager.RemoveListener(item, this, "");

        if (e.NewItems != null)
            foreach (System.ComponentModel.INotifyPropertyChanged item in e.NewItems.Cast<System.ComponentModel.INotifyPropertyChanged>())
                System.ComponentModel.PropertyChangedEventManager.AddListener(item, this, "");
    }

    /// <summary>
    /// Every weak property-change event, whichever property changed, counts as a project change.
    /// </summary>
    public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        OnChanged();
        return true;
    }
}
