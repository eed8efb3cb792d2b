/*
 * Indexes platforms in a quad tree for location lookups and keeps that index current as platforms
 * change. The constructor gives the base class a wrapper factory and a predicate that rejects
 * platforms without points. It then listens weakly to the collection's property events, so the
 * collection does not keep this object alive. Point edits on one platform re-index that platform,
 * and events raised by the collection itself re-index every platform. Each path ends by raising
 * Updated, which the Z-value providers pass on as a refresh request.
 */
using System;
using System.Windows;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.MiTS.Common.Data.InputModes.EntityDetection;

namespace DALSARIO.EW3D.Engine.Entities;

public class PlatformDetection : EntityDetection<Platform, PlatformDetection.PlatformQuadObject>
{
    public PlatformDetection(PlatformCollection platforms)
        : base(platforms, plat => new PlatformQuadObject(plat),
            plat => plat.PointCount != 0)
    {
        WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(platforms,
            nameof(PlatformCollection.PlatformPropertyChanged),
            this.OnPlatformsChanged);
    }

    private void OnPlatformsChanged(object? sender, PlatformChangedEventArgs e)
    {
        // Only a Points change on a platform that still has points is re-indexed. A platform whose
        // points were all removed is left as it was.
        if (e.PropertyName == nameof(Platform.Points) && e.RootSource is Platform p)
        {
            if (p.PointCount != 0)
            {
                this.Update(new PlatformQuadObject(p));
            }
        }

        // Re-indexes through Tree.Update directly rather than this.Update, so Updated fires once
        // for the whole collection instead of once per platform.
        if (e.Source is PlatformCollection collection)
        {
            foreach (var platform in collection)
            {
                this.Tree.Update(new PlatformQuadObject(platform));
            }
            this.Updated?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Every single-platform update raises Updated after the base class has applied it.
    /// </summary>
    public override void Update(PlatformQuadObject obj)
    {
        base.Update(obj);
        this.Updated?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        base.OnCollectionChanged(sender, e);
        this.Updated?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler Updated;

    /// <summary>
    /// Quad tree entry for one platform; equality and hash come from the wrapped platform, so a
    /// freshly made wrapper matches one already held for the same platform.
    /// </summary>
    public class PlatformQuadObject : IEntityQuadObject<Platform>
    {
        public Platform Entity { get; }

        public RectangleD Bounds
        {
            get
            {
                var ret = this.Entity.Shape.RectBound();
                // A box with zero width and zero height (a single point) is inflated by 0.1 in
                // each direction so it still covers an area. A box that is flat in only one
                // direction is kept as is.
                if (ret.Width == 0 && ret.Height == 0)
                {
                    ret.Inflate(0.1, 0.1);
                }
                return ret;
            }
        }

        public PlatformQuadObject(Platform entity)
        {
            this.Entity = entity;
        }

        /// <summary>
        /// The accessors do nothing, so no subscriber is ever notified; bound changes reach the
        /// tree only through the Update calls above.
        /// </summary>
        public event EventHandler? BoundsChanged
        {
            add { }
            remove { }
        }
        public override bool Equals(object obj)
        {
            if (obj is not PlatformQuadObject other)
            {
                return false;
            }

            return this.Entity == other.Entity;
        }

        public override int GetHashCode()
        {
            return this.Entity.GetHashCode();
        }
    }
}
