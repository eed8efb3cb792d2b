/*
 * Keeps the entities of an observable list in a quad tree of wrapper objects so that point and
 * rectangle queries can return nearby entities. EntityDetection builds the tree in the background
 * through TreeContainer. After that it patches the tree on each add or remove event and rebuilds
 * it on a reset. The point wrappers give each IPointEntity a small square bound: one wrapper needs
 * explicit Update calls after a move, the other raises BoundsChanged itself.
 * PointEntityDetectionBase picks the closest point within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Entities;

namespace DALSARIO.MiTS.Common.Data.InputModes.EntityDetection
{
    /// <summary>
    /// TE is the entity type and TO the tree wrapper built for it. Wrappers are matched to stored
    /// ones only through Equals, so TO must compare equal for the same entity.
    /// </summary>
    public class EntityDetection<TE, TO> : IEntityDetection<TE> where TO : class, IEntityQuadObject<TE>
    {
        protected TreeContainer<TO> TreeContainer;
        /// <summary>
        /// Reused in OnCollectionChanged to build throwaway wrappers for tree lookups, so it must
        /// produce equal wrappers for the same entity.
        /// </summary>
        private readonly Func<TE, TO> _constructor;

        public EntityDetection(IObservableList<TE> entities, Func<TE, TO> constructor) : this(entities, constructor,
            _ => true)
        {
        }

        public EntityDetection(IObservableList<TE> entities, Func<TE, TO> constructor,
            Func<TE, bool> entityObjFilter)
        {
            _constructor = constructor;

            // Where and Select are deferred, so every rebuild started by a Reset enumerates the
            // list's current contents through the filter again.
            TreeContainer = new TreeContainer<TO>(entities.Where(entityObjFilter).Select(constructor));
            // Subscribed through the weak event manager, so the list does not keep this detector
            // alive.
            CollectionChangedEventManager.AddHandler(entities, OnCollectionChanged);
        }

        // When the TreeContainer is re-calculated this property will return an empty tree until recalculation completes
        protected QuadTree<TO> Tree
        {
            get
            {
                // TryGetValue leaves quadTree null while no finished tree exists. The fallback is
                // created anew on every call, so inserts or removes made to it are not kept.
                TreeContainer.TryGetValue(out var quadTree);
                return quadTree ?? new QuadTree<TO>(new Tuple<double, double>(1, 1), 1);
            }
        }

        public virtual void Update(TO obj)
        {
            Tree.Update(obj);
        }

        protected virtual void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset carries no item lists, so the whole tree is rebuilt from the source instead
            // of being patched.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                TreeContainer.UpdateValueAsync();
                return;
            }

            // Read once, so every change in this event goes to the same tree instance.
            var tree = Tree;
            if (e.OldItems != null)
                foreach (TE item in e.OldItems.Cast<TE>())
                {
                    // A fresh wrapper finds the stored one because equality compares the wrapped
                    // entity reference.
                    var eq = _constructor(item);
                    if (tree.Contains(eq))
                        tree.Remove(eq);
                }

            if (e.NewItems != null)
                foreach (TE item in e.NewItems.Cast<TE>())
                {
                    // The Contains check means a repeated add notification does not insert a
                    // second wrapper for the same entity.
                    var locator = _constructor(item);
                    if (!tree.Contains(locator))
                        tree.Insert(locator);
                }
        }

        public IEnumerable<TE> EntitiesNear(PointD location, double tolerance)
        {
            // Builds a square of side 2*tolerance centred on the point. For example, location
            // (5,5) with tolerance 2 gives a 4x4 rectangle at (3,3). Its corners lie farther away
            // than tolerance, so callers filter by true distance.
            var region = new RectangleD(location.X - tolerance, location.Y - tolerance, 2 * tolerance, 2 * tolerance);
            return Tree.Query(region).Select(o => o.Entity);
        }

        public IEnumerable<TE> GetEntities(RectangleD region, Func<TE, bool> selector)
        {
            return Tree.Query(region).Select(o => o.Entity).Where(selector);
        }
    }

    /// <summary>
    ///     This is a quad object that expects to be manually maintained between entities and QuadTree instances
    /// </summary>
    public class ManualPointQuadObject<T> : IEntityQuadObject<T> where T : class, IPointEntity
    {
        /// <summary>
        /// Side of the square bound around each point. A point at (2,3) gets a 0.1 by 0.1 square
        /// starting at (1.95,2.95).
        /// </summary>
        public const double BOUND_SIZE = 0.1;

        public T Entity { get; }

        /// <summary>
        /// The accessors discard subscribers, so moving the entity signals nothing and Update must
        /// be called after a position change.
        /// </summary>
        public event EventHandler BoundsChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        ///     Makes no attempt to watch for point changes
        /// </summary>
        public ManualPointQuadObject(T entity)
        {
            Entity = entity;
        }

        /// <summary>
        /// Recomputed from the current Position on every read rather than cached.
        /// </summary>
        public RectangleD Bounds
        {
            get
            {
                var p = Entity.Position;
                return new RectangleD(p.X - BOUND_SIZE / 2, p.Y - BOUND_SIZE / 2, BOUND_SIZE, BOUND_SIZE);
            }
        }

        /// <summary>
        /// Two wrappers are equal only if they wrap the same entity object, which lets throwaway
        /// wrappers locate the stored ones.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ManualPointQuadObject<T>;
            if (other == null) return false;

            // No need to compare positions, the tree manages their locations
            return ReferenceEquals(other.Entity, Entity);
        }

        /// <summary>
        /// Consistent with Equals: wrappers of the same entity share the entity's hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Entity.GetHashCode();
        }
    }

    /// <summary>
    ///     Manages detection of point-based entities.
    /// </summary>
    public class ManualPointEntityDetection<T> : PointEntityDetectionBase<T, ManualPointQuadObject<T>>
        where T : class, IPointEntity
    {
        public ManualPointEntityDetection(IObservableList<T> entities) :
            base(entities, e => new ManualPointQuadObject<T>(e))
        {
        }

        /// <summary>
        /// The new wrapper matches the stored one through Equals on the entity reference.
        /// </summary>
        public void Update(T entity)
        {
            Update(new ManualPointQuadObject<T>(entity));
        }
    }

    /// <summary>
    ///     This is a quad object that will monitor the point moving around and will maintain the bound
    ///     so the tree will always return the correct values
    /// </summary>
    public class NotifyingPointQuadObject<T> : IEntityQuadObject<T>
        where T : class, IPointEntity, INotifyPropertyChanged
    {
        public const double BOUND_SIZE = 0.1;

        public T Entity { get; }

        public event EventHandler BoundsChanged;

        public NotifyingPointQuadObject(T entity)
        {
            Entity = entity;
            // Listens only for Position changes, through a weak handler, so the entity does not
            // keep the wrapper alive.
            PropertyChangedEventManager.AddHandler(Entity, OnEntityChanged, nameof(IPointEntity.Position));
        }

        private void OnEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            // Turns the position change into BoundsChanged. The new Bounds is computed when it is
            // next read.
            BoundsChanged?.Invoke(this, EventArgs.Empty);
        }

        public RectangleD Bounds => new RectangleD(Entity.Position.X - BOUND_SIZE / 2,
            Entity.Position.Y - BOUND_SIZE / 2, BOUND_SIZE, BOUND_SIZE);

        public override bool Equals(object obj)
        {
            var other = obj as NotifyingPointQuadObject<T>;
            if (other == null) return false;

            // No need to compare positions, the tree manages their locations
            return ReferenceEquals(other.Entity, Entity);
        }

        public override int GetHashCode()
        {
            return Entity.GetHashCode();
        }
    }

    /// <summary>
    ///     Manages detection of point-based entities.
    /// </summary>
    public class NotifyingPointEntityDetection<T> : PointEntityDetectionBase<T, NotifyingPointQuadObject<T>>
        where T : class, IPointEntity, INotifyPropertyChanged
    {
        public NotifyingPointEntityDetection(IObservableList<T> entities) :
            base(entities, e => new NotifyingPointQuadObject<T>(e))
        {
        }
    }

    /// <summary>
    ///     Manages detection of point-based entities.
    /// </summary>
    public abstract class PointEntityDetectionBase<T, TO>
        where T : class, IPointEntity where TO : class, IEntityQuadObject<T>
    {
        /// <summary>
        /// No filter is passed, so every entity in the list is indexed.
        /// </summary>
        private readonly EntityDetection<T, TO> _detection;

        protected PointEntityDetectionBase(IObservableList<T> entities, Func<T, TO> constructor)
        {
            _detection = new EntityDetection<T, TO>(entities, constructor);
        }

        protected void Update(TO obj)
        {
            _detection.Update(obj);
        }

        /// <summary>
        ///     Return the PointEntity object closest to the specified location. This will return null if nothing is within the
        ///     tolerance.
        /// </summary>
        public T EntityAt(PointD location, double tolerance)
        {
            var nearby = _detection.EntitiesNear(location, tolerance);

            T closest = default(T); // Null if nothing found...
            // Starting at tolerance means only points strictly closer than tolerance can win. If
            // none qualifies, the default null is returned.
            var closeDistance = tolerance;

            foreach (var entity in nearby)
            {
                var dist = entity.Position.Distance(location);
                // The comparison is strict. With tolerance 2 and two points both at distance 1.5,
                // the first found is kept, and a point at exactly 2 is never chosen.
                if (!(dist < closeDistance))
                    continue;

                closeDistance = dist;
                closest = entity;
            }

            return closest;
        }

        public IEnumerable<T> GetEntities(RectangleD region, bool partial)
        {
            // partial is ignored, and the selector accepts every entity the region query returns.
            return _detection.GetEntities(region, e => true); // All points are inside or partial...
        }
    }
}
