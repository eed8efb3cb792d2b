using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.Data.InputModes.EntityDetection
{
    /// <summary>
    ///     This class describes a NODE that is drawn as a square. The shape is recalculated when the
    ///     node position or the height of its text layer properties changes.
    /// </summary>
    public class SquareNodeObject<N> : IPolygonEntity, INotifyPropertyChanged where N : IPointEntity, INotifyPropertyChanged
    {
        private readonly Func<N, RectangleD> _shapeGetter;
        private readonly Func<N, TextProperties> _textLayerGetter;
        private TextProperties _layerProps;

        public N Node { get; }

        public PolygonD Shape { get; private set; }

        /// <summary>
        ///     Construct a shape from a given node...
        /// </summary>
        public SquareNodeObject(N node, Func<N, RectangleD> shapeGetter, Func<N, TextProperties> textLayerGetter)
        {
            Node = node;

            _shapeGetter = shapeGetter;
            Shape = _shapeGetter(Node).Rect2Poly();

            _textLayerGetter = textLayerGetter;

            PropertyChangedEventManager.AddHandler(node, OnInvalidated, nameof(IPointEntity.Position));
            // An empty property name subscribes to every change on the node, so a new text layer
            // is picked up whatever property changed.
            PropertyChangedEventManager.AddHandler(node, OnNodeChanged, string.Empty);

            // This attaches the first text layer. With _layerProps still null, nothing is removed
            // first.
            OnNodeChanged(null, null);
        }

        private void OnNodeChanged(object sender, PropertyChangedEventArgs e)
        {
            // The old layer is unhooked before the new one is hooked, so repeated node changes do
            // not stack handlers.
            if (_layerProps != null)
                PropertyChangedEventManager.RemoveHandler(_layerProps, OnInvalidated, nameof(TextProperties.Height));

            _layerProps = _textLayerGetter(Node);
            PropertyChangedEventManager.AddHandler(_layerProps, OnInvalidated, nameof(TextProperties.Height));
        }

        private void OnInvalidated(object sender, PropertyChangedEventArgs e)
        {
            // A new Shape is raised as a change. The polygon wrapper turns that into a tree bounds
            // update.
            Shape = _shapeGetter(Node).Rect2Poly();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Shape)));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    ///     Manages detection of Polygon-based entities.
    /// </summary>
    public class PolygonEntityDetection<T> where T : class, IPolygonEntity, INotifyPropertyChanged
    {
        private readonly IEntityDetection<T> _detection;

        public PolygonEntityDetection(IObservableList<T> entities) :
            this(new EntityDetection<T, PolygonQuadObject>(entities, e => new PolygonQuadObject(e)))
        {
        }

        public PolygonEntityDetection(IEntityDetection<T> detection)
        {
            _detection = detection;
        }

        /// <summary>
        ///     Return the PolygonEntity object closest to the specified location. This will return null if nothing is within the
        ///     tolerance.
        /// </summary>
        public T EntityAt(PointD location, double tolerance, IEnumerable<T> prefered = null)
        {
            // Preferred entities are searched first. Any hit among them wins over nearer entities
            // from the tree.
            var orderedSource = (prefered ?? Enumerable.Empty<T>()).ToArray();
            var result = CollectionEntityAt(location, tolerance, orderedSource);
            if (result != null) return result;

            var source = _detection.EntitiesNear(location, tolerance).ToArray();
            return CollectionEntityAt(location, tolerance, source);
        }

        private T CollectionEntityAt(PointD location, double tolerance, IEnumerable<T> source)
        {
            // First look to see if the selected location is inside an item
            var entity = source.LastOrDefault(p => p.Shape.Contains(location));

            if (entity == null)
            {
                // Otherwise check the distance to the polylines
                var closeDistance = tolerance;
                foreach (var e in source)
                {
                    var lines = e.Shape.GetPolyLines();
                    foreach (var line in lines)
                    {
                        var dist = line.DistToLineSegment(location);
                        if (!(dist < closeDistance))
                            continue;

                        closeDistance = dist;
                        entity = e;
                    }
                }
            }

            return entity;
        }

        /// <summary>
        ///     This overload is used to find entities that are located within the bounds of a polygon.
        /// </summary>
        public IEnumerable<T> GetEntities(PolygonD region, bool partial)
        {
            // With partial true, a shape counts when it is inside the region in part. With partial
            // false, the region must contain all of it. The rectangle bound only narrows the tree
            // query.
            Func<T, bool> selector = partial ? e => region.IsPolygonInside(e.Shape) : e => region.Contains(e.Shape);
            return _detection.GetEntities(region.RectBound(), selector);
        }

        /// <summary>
        ///     This overload is used to find entities that are located within the bounds of a polygon.
        /// </summary>
        public IEnumerable<T> GetEntities(RectangleD region, bool partial)
        {
            Func<T, bool> selector = partial
                ? e => region.Rect2Poly().IsPolygonInside(e.Shape)
                : e => region.Contains(e.Shape);

            return _detection.GetEntities(region, selector);
        }

        private class PolygonQuadObject : IEntityQuadObject<T>
        {
            public T Entity { get; }

            public event EventHandler BoundsChanged;

            public PolygonQuadObject(T entity)
            {
                Entity = entity;
                PropertyChangedEventManager.AddHandler(entity, OnEntityChanged, nameof(IPolygonEntity.Shape));
            }

            private void OnEntityChanged(object sender, PropertyChangedEventArgs e)
            {
                BoundsChanged?.Invoke(this, EventArgs.Empty);
            }

            public RectangleD Bounds
            {
                get
                {
                    // A single-point shape has zero width and height and is widened by 0.1 each
                    // way.
                    var bounds = Entity.Shape.RectBound();

                    // RectangleD does not like zero-width and height rectangles...
                    if (bounds.Width == 0 && bounds.Height == 0)
                        bounds.Inflate(0.1, 0.1);

                    return bounds;
                }
            }

            public override bool Equals(object obj)
            {
                var other = obj as PolygonQuadObject;
                if (other == null) return false;

                // Equality is by entity reference, so a new wrapper can find and remove the one in
                // the tree.
                return ReferenceEquals(other.Entity, Entity);
            }

            public override int GetHashCode()
            {
                // Hash codes are only useful for HashTable, they are not good identifiers
                return Entity.GetHashCode();
            }
        }
    }

    /// <summary>
    ///     Builds a QuadTree of the given quad objects in the background.
    /// </summary>
    public class TreeContainer<TO> : AsyncCalculation<QuadTree<TO>> where TO : class, IQuadObject
    {
        private readonly IEnumerable<TO> entities;

        /// <summary>
        /// The build starts at once, so Tree stays empty until the first calculation ends.
        /// </summary>
        public TreeContainer(IEnumerable<TO> entities) : base("", null)
        {
            this.entities = entities;
            UpdateValueAsync();
        } // No defaulting for us... 

        protected override QuadTree<TO> Calculate(CalculationContext context)
        {
            // The tree is built from the enumerable given here. An entity list's lazy query is
            // re-run on every rebuild.
            var newQuad = new QuadTree<TO>(new Tuple<double, double>(1, 1), 10);
            foreach (var entity in entities)
                newQuad.Insert(entity);

            return newQuad;
        }
    }
}
