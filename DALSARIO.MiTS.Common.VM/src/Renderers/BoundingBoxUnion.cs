/*
 * Keeps the union of many objects' rectangles current as single objects are set, replaced or
 * removed, without rescanning them all. Four sorted sets order the objects by left, right, bottom
 * and top edge, so the outermost object on each side comes first. Bounds builds the union from
 * those four first elements and caches it until Set, Remove or Clear changes the contents.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class BoundingBoxUnion
  {
    /// <summary>
    /// The comparers look rectangles up here, so an object must stay in this dictionary while it
    /// sits in any sorted set.
    /// </summary>
    private readonly Dictionary<object, RectangleD> _objBounds = new();
    private readonly SortedSet<object> _left;
    private readonly SortedSet<object> _right;
    private readonly SortedSet<object> _top;
    private readonly SortedSet<object> _bottom;
    private RectangleD? _cachedBounds;

    public BoundingBoxUnion()
    {
      _left = new(new BoundsComparer(_objBounds, r => r.Left));
      // Negating the edge sorts largest first, so First() yields the rightmost object; the top set
      // works the same way.
      _right = new(new BoundsComparer(_objBounds, r => -r.Right));
      _bottom = new(new BoundsComparer(_objBounds, r => r.Bottom));
      _top = new(new BoundsComparer(_objBounds, r => -r.Top));
    }

    public RectangleD? Bounds
    {
      get
      {
        if (_cachedBounds is null && _objBounds.Any())
        {
          var minX = _objBounds[_left.First()].Left;
          var maxX = _objBounds[_right.First()].Right;
          var maxY = _objBounds[_top.First()].Top;
          var minY = _objBounds[_bottom.First()].Bottom;
          // Example: rectangles from (0,0) to (10,10) and from (5,-2) to (15,3) give minX 0, maxX
          // 15, maxY 10, minY -2, so the union starts at (0,-2) with width 15 and height 12.
          _cachedBounds = new(minX, minY, maxX - minX, maxY - minY);
        }
        return _cachedBounds;
      }
    }

    public void Set(object obj, RectangleD bounds)
    {
      if (bounds is null) return;
      // Removing first lets the sets find the object by its old rectangle; changing the stored
      // rectangle while the object is still in them would break their ordering.
      Remove(obj);
      Add(obj, bounds);
    }

    private void Add(object obj, RectangleD bounds)
    {
      _objBounds.Add(obj, bounds);
      _left.Add(obj);
      _right.Add(obj);
      _bottom.Add(obj);
      _top.Add(obj);
      _cachedBounds = null;
    }

    public void Remove(object obj)
    {
      if (_objBounds.ContainsKey(obj))
      {
        // The sets are emptied before the dictionary because their comparers still need the
        // rectangle to locate the object.
        _left.Remove(obj);
        _right.Remove(obj);
        _bottom.Remove(obj);
        _top.Remove(obj);
        _objBounds.Remove(obj);
        _cachedBounds = null;
      }
    }

    public void Clear()
    {
      _left.Clear();
      _right.Clear();
      _bottom.Clear();
      _top.Clear();
      _objBounds.Clear();
      _cachedBounds = null;
    }

    private class BoundsComparer : IComparer<object>
    {
      private readonly Dictionary<object, RectangleD> _objBounds;
      private readonly Func<RectangleD, double> _propertyGetter;

      public BoundsComparer(Dictionary<object, RectangleD> bounds, Func<RectangleD, double> getter)
      {
        _objBounds = bounds;
        _propertyGetter = getter;
      }

      public int Compare(object? x, object? y)
      {
        if (Equals(x, y)) return 0; // for SortedSet
        var res = _propertyGetter(_objBounds[x!]).CompareTo(_propertyGetter(_objBounds[y!]));
        if (res != 0) return res;
        res = x!.GetType().GetHashCode().CompareTo(y!.GetType().GetHashCode());
        if (res != 0) return res;
        res = x.GetHashCode().CompareTo(y.GetHashCode());
        if (res != 0) return res;
        return 0;
      }
    }
  }
}
