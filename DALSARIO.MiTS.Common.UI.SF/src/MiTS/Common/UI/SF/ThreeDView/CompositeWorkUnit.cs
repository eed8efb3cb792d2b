/*
 * Runs background work on a 3D viewport one unit at a time from a queue, and the head unit stays
 * in the queue while it runs. Enqueue starts the chain when the queue goes from empty to one item.
 * The viewport then calls DoWork, which hands the head unit to StartWork, and the viewport's
 * completion or failure event dequeues that unit and starts the next one. When the queue is empty,
 * the view is zoomed to fit on the first drain only, entities are re-sorted by draw order, and
 * WorkCompleted is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using devDept;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;

public class CompositeWorkUnit : WorkUnit
{
    private readonly ThreeDViewportLayout _viewport;
    private readonly Queue<WorkUnit> _units = new();
    private readonly object _lock = new();

    public CompositeWorkUnit(ThreeDViewportLayout viewport)
    {
        _viewport = viewport;
        _viewport.WorkCompleted += OnWorkCompleted;
        _viewport.WorkFailed += OnWorkFailed;
        FirstCall = true;
    }

    public event EventHandler? WorkCompleted;

    public bool FirstCall { get; private set; }

    /// <summary>
    /// A failed unit is treated like a finished one, so the queue keeps draining.
    /// </summary>
    private void OnWorkFailed(object sender, WorkFailedEventArgs e) { OnWorkCompleted(sender, null); }

    private void OnWorkCompleted(object sender, WorkCompletedEventArgs? e)
    {
        bool hasMoreUnit;
        lock (_lock)
        {
            _units.Dequeue();
            hasMoreUnit = _units.Any();
        }

        if (hasMoreUnit) _viewport.DoWork(this);
        else
        {
            if (FirstCall)
            {
                _viewport.ZoomFit();
                FirstCall = false;
            }

            CleanUp();
            _viewport.ZoomToSelectedEntity();
            _viewport.Invalidate();
            WorkCompleted?.Invoke(this, EventArgs.Empty);
        }
    }

    private void CleanUp()
    {
        _viewport
           .Entities
           .Sort(new EyeshotEntitiesComparer()); //priority check, due to the fact that they finished to work at around same time
    }

    private class EyeshotEntitiesComparer : IComparer<Entity>
    {
        public int Compare(Entity? x, Entity? y)
        {
            if (ReferenceEquals(x, y)) return 0;
            // Entities without an OrderIndex sort before indexed ones, so the overlays, which
            // draw without a depth test, come last.
            if (x is not IOrderIndex xIndex) return y is IOrderIndex ? -1 : 0;
            if (y is not IOrderIndex yIndex) return 1;
            return xIndex.OrderIndex.CompareTo(yIndex.OrderIndex);
        }
    }

    public void Enqueue(WorkUnit unit)
    {
        var localHasTrigger = false;

        lock (_lock)
        {
            // The Contains check also skips a unit that is still at the head and running, so a
            // second request for it is dropped.
            if (!_units.Contains(unit))
            {
                _units.Enqueue(unit);

                // Only the empty-to-one transition triggers a run; units added later are picked up
                // by OnWorkCompleted.
                if (_units.Count == 1) localHasTrigger = true;
            }
        }

        if (localHasTrigger)
            _viewport.Dispatcher.BeginInvoke(() => { _viewport.DoWork(this); });
    }

    public override void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
    {
        var unit = _units.Peek();

        _viewport.StartWork(unit);
    }
}
