/*
 * Turns geometry change events into notifications that respect an alignment's update state.
 * BaseGeometryMonitor listens to RoadGeometries.GeometryChanged through a weak event subscription.
 * It raises Notify at once, or, while IsUpdating is true, remembers the change and raises Notify a
 * single time when a PropertyChanged for IsUpdating reports false. The horizontal and vertical
 * subclasses take IsUpdating from their alignment. JunctionConstrainedGeometryMonitor follows the
 * junctions that join its road and raises GeometryChanged when such a junction is added or
 * removed, or when its geometry changes. After the road's own horizontal geometry changes, it
 * swallows one echo from each junction.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Library.Mvvm;
using System.ComponentModel;
using DALSARIO.Road.Data.Entities.RoadWidth;
using System;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.RenviTra.Engine;
using VerticalPoint = DALSARIO.Road.Data.Entities.Vertical.VerticalPoint;

namespace DALSARIO.Road.Engine.Geometry
{
    public abstract class BaseGeometryMonitor: ObservableObject
    {
        /// <summary>
        /// Set when a geometry change arrives during an update. It is cleared only after the
        /// deferred Notify has been raised.
        /// </summary>
        private bool _isChanged;
        /// <summary>
        /// The base class relies on a PropertyChanged named IsUpdating reaching
        /// OnMyPropertyChanged. Without it, a deferred change is never reported.
        /// </summary>
        protected abstract bool IsUpdating { get; }

        private RoadGeometries Geometries { get; }
        public BaseGeometryMonitor(RoadGeometries geometries)
        {
            this.Geometries = geometries;
            // WeakEventManager keeps only a weak reference to this monitor, so the subscription
            // alone does not keep it alive.
            System.Windows.WeakEventManager<RoadGeometries, EventArgs>
                .AddHandler(Geometries, nameof(Geometries.GeometryChanged), OnGeometryChanged);
        }

        private void OnGeometryChanged(object sender, EventArgs e)
        {
            if (IsUpdating)
                _isChanged = true;
            else
                Notify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Several geometry changes during one update collapse into a single Notify when that
        /// update ends.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender,
            PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if(_isChanged && args.PropertyName == nameof(IsUpdating) && !IsUpdating)
            {
                Notify?.Invoke(this, EventArgs.Empty);
                _isChanged = false;
            }
        }

        public event EventHandler Notify;
    }

    public class HorzGeometryMonitor : BaseGeometryMonitor
    {
        HorizontalAlignment HorizontalAlignment { get; }
        public HorzGeometryMonitor(RoadGeometries geometries, HorizontalAlignment horz)
            :base(geometries)
        {
            HorizontalAlignment = horz;
            // Announces the alignment after it is assigned, because the getter-only property has
            // no setter that could raise it.
            RaisePropertyChanged(nameof(HorizontalAlignment));
        }

        /// <summary>
        /// The Delegator attribute names the HorizontalAlignment property and its IsUpdating member
        /// as the source of this value.
        /// </summary>
        [Delegator(nameof(HorizontalAlignment), nameof(Road.Data.Entities.Alignment<HorizontalPoint, HorizontalLine, HorizontalCurve>.IsUpdating))]
        protected override bool IsUpdating => HorizontalAlignment.IsUpdating;
    }
    public class VertGeometryMonitor : BaseGeometryMonitor
    {
        
        VerticalAlignment VerticalAlignment { get; }
        public VertGeometryMonitor(RoadGeometries geometries, VerticalAlignment horz)
            : base(geometries)
        {
            VerticalAlignment = horz;
            RaisePropertyChanged(nameof(VerticalAlignment));
        }

        [Delegator(nameof(VerticalAlignment), nameof(Road.Data.Entities.Alignment<VerticalPoint, VerticalLine, VerticalCurve>.IsUpdating))]
        protected override bool IsUpdating => VerticalAlignment.IsUpdating;
    }

    /// <summary>
    /// Only junctions whose MajorRoad or MinorRoad is Road are subscribed to. Dispose detaches from
    /// the junctions, from the list and from the road.
    /// </summary>
    public class JunctionConstrainedGeometryMonitor : IDisposable
    {
        private readonly Library.Mvvm.DataStructures.IObservableList<Road.Engine.EntityEngines.Junctions.JunctionTEngine> _junctions;
        
        public Road.Engine.EntityEngines.RoadStringEngine Road { get; }
        public EventHandler GeometryChanged;

        /// <summary>
        /// Junctions whose next GeometryChanged is to be ignored once, filled by OnSelfChanged.
        /// </summary>
        private HashSet<Road.Engine.EntityEngines.Junctions.JunctionTEngine> _suppress = new HashSet<Road.Engine.EntityEngines.Junctions.JunctionTEngine>();
        public JunctionConstrainedGeometryMonitor(Road.Engine.EntityEngines.RoadStringEngine road, Library.Mvvm.DataStructures.IObservableList<Road.Engine.EntityEngines.Junctions.JunctionTEngine> junctions)
        {
            this.Road = road;
            this._junctions = junctions;

            // Existing junctions are registered before the list is observed. Nothing can be
            // subscribed to GeometryChanged yet, so the raises made here reach no handler.
            foreach (var xJunction in junctions)
                OnJunctionAdded(xJunction);

            junctions.CollectionChanged += OnJunctionsChanged;
            this.Road.Geometries.HorizontalGeometryChanged += OnSelfChanged;
        }

        private void OnJunctionsChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Old items are handled before new ones, so a replaced junction is unsubscribed before
            // its replacement is subscribed.
            if (e.OldItems != null)
            {
                foreach (var xJunction in e.OldItems.Cast<Road.Engine.EntityEngines.Junctions.JunctionTEngine>())
                    OnJunctionRemoved(xJunction);
            }

            if (e.NewItems != null)
            {
                foreach (var xJunction in e.NewItems.Cast<Road.Engine.EntityEngines.Junctions.JunctionTEngine>())
                    OnJunctionAdded(xJunction);
            }
        }

        private void OnJunctionAdded(Road.Engine.EntityEngines.Junctions.JunctionTEngine j)
        {
            if (j.MajorRoad == Road || j.MinorRoad == Road)
            {
                j.GeometryChanged += OnGeometryChanged;
                RaiseGeometryChanged();
            }
        }

        private void OnJunctionRemoved(Road.Engine.EntityEngines.Junctions.JunctionTEngine j)
        {
            if (j.MajorRoad == Road || j.MinorRoad == Road)
            {
                j.GeometryChanged -= OnGeometryChanged;
                RaiseGeometryChanged();
            }
        }

        /// <summary>
        /// A suppressed junction's event is swallowed and its entry removed, so only the first
        /// change after a road change is ignored.
        /// </summary>
        private void OnGeometryChanged(object sender, EventArgs e)
        {
            if (_suppress.Contains(sender))
            {
                _suppress.Remove((Road.Engine.EntityEngines.Junctions.JunctionTEngine)sender);
                return;
            }

            RaiseGeometryChanged();
        }

        /// <summary>
        /// Marks every junction in the list, whether or not it joins this road, then reports the
        /// road change with one event.
        /// </summary>
        private void OnSelfChanged(object sender, EventArgs e)
        {
            foreach (var xJunction in this._junctions)
                _suppress.Add(xJunction);

            RaiseGeometryChanged();
        }



        private void RaiseGeometryChanged()
        {
            GeometryChanged?.Invoke(this, EventArgs.Empty);
            
        }

  



        /// <summary>
        /// Each junction that joins this road is unsubscribed, and this raises GeometryChanged once
        /// per such junction before the list and road handlers are removed.
        /// </summary>
        public void Dispose()
        {
            foreach (var xJunction in this._junctions)
                OnJunctionRemoved(xJunction);

            _junctions.CollectionChanged -= OnJunctionsChanged;
            this.Road.Geometries.HorizontalGeometryChanged -= OnSelfChanged;
        }
    }
}
