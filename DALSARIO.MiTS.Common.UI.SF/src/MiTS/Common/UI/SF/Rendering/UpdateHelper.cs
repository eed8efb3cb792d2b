/*
 * Queues update requests while the entities monitor reports an update in progress, then passes
 * them all on in one call when its NetworkChanged event fires. Outside an update, each request is
 * passed on at once.
 */
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public class UpdateHelper<RE, Entity> where Entity: INotifyPropertyChanged
{
    private readonly EntitiesMonitor<Entity> _entitiesMonitor;
    private readonly Action<IEnumerable<RE>> _updateAction;

    /// <summary>
    /// This is a set, so an item queued several times during one update is passed on once.
    /// </summary>
    private readonly HashSet<RE> _toUpdate = new();
    public UpdateHelper(EntitiesMonitor<Entity> monitor, Action<IEnumerable<RE>> updateUpdateAction)
    {
        _entitiesMonitor = monitor;
        _updateAction = updateUpdateAction;

        // The weak subscription keeps the monitor from holding this helper alive.
        WeakEventManager<EntitiesMonitor<Entity>, EventArgs>.AddHandler(_entitiesMonitor, nameof(_entitiesMonitor.NetworkChanged), OnUpdateEnded);
    }

    public void QueueUpdate(RE node)
    {
        if (_entitiesMonitor.IsUpdating)
        {
            _toUpdate.Add(node);
        }
        else
        {
            _updateAction.Invoke(node.Yield());
        }
    }

    private void OnUpdateEnded(object sender, EventArgs e)
    {
        // The queued set itself is passed and then cleared right after, so the action must not
        // keep it. The action is called even when nothing was queued.
        _updateAction.Invoke(_toUpdate);
        _toUpdate.Clear();
    }
}
