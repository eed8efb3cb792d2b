/*
 * Grows a polygon toward a direction: the two vertices lying furthest apart along a reference line
 * are shifted by an offset, the convex hull of the polygon plus those two points is taken, and the
 * hull section around the shifted points is spliced into the original outline. Compute drives
 * these steps, and the number of shifted points GetIndices finds on the hull selects the splice
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
  public class PolygonExtrude
  {
    private readonly PolygonD poly;
    private readonly LineD   referenceLine;
    private readonly PointD  offset;

    public PolygonExtrude(PolygonD poly, LineD reference, PointD offset)
    {
      this.poly = poly;
      referenceLine = reference;
      this.offset = offset;
    }

    public PolygonD Compute()
    {
      var (first, last) = GetOffsetPoints();

      var hull    = GetHullIncluding(first, last);
      var indices = GetIndices(hull, new[] { first, last });

      // Neither shifted point is a hull vertex, so the input polygon is returned unchanged.
      if (indices.Count == 0)
        return poly;

      PointD hullStart, hullEnd;
      IEnumerable<PointD> effectivePoints;

      if (indices.Count == 1)
      {
        // The single match may be either shifted point, since GetIndices skips points not on the
        // hull; its two hull neighbours bound the splice.
        var pi = indices[0];

        hullStart       = GetCircular(hull, pi.Index - 1);
        hullEnd         = GetCircular(hull, pi.Index + 1);
        effectivePoints = pi.Point.Yield();
      }
      else
      {
        var startFit = indices[0];
        var endFit   = indices[1];

        hullStart = GetCircular(hull, startFit.Index - 1);
        hullEnd   = GetCircular(hull, endFit.Index   + 1);

        if (startFit.Index < endFit.Index)
        {
          // Skip(start+1) takes the hull vertices strictly between startFit and endFit. With start 1
          // and end 4, it takes hull[2] and hull[3] and then appends endFit.
          effectivePoints = startFit.Point
                              .Yield()
                              .Concat(hull.Skip(startFit.Index + 1)
                                          .Take(endFit.Index   - startFit.Index - 1))
                              .Append(endFit.Point);
        }
        else
        {
          // Wrapped case: with startFit at 4, endFit at 1 and six hull vertices, this takes
          // hull[5] and hull[0] between the two fits.
          effectivePoints = startFit.Point.Yield()
                              .Concat(hull.Skip(startFit.Index + 1))
                              .Concat(hull.Take(endFit.Index))
                              .Append(endFit.Point);
        }
      }

      var start = poly.PointList.IndexOf(hullStart);
      var end   = poly.PointList.IndexOf(hullEnd);

      IEnumerable<PointD> newOuter;

      // The splice keeps the original points from hullEnd around to hullStart and replaces those
      // between them with effectivePoints; when end < start that kept run is taken directly from
      // end to start inclusive.
      if (end < start)
        newOuter = poly
                  .PointList.Skip(end)
                  .Take(start - end + 1)
                  .Concat(effectivePoints);
      else
        newOuter = poly
                  .PointList.Take(start + 1)
                  .Concat(effectivePoints)
                  .Concat(poly.PointList.Skip(end));

      return new PolygonD(newOuter.ToList());
    }

    private static T GetCircular<T>(IList<T> source, int index)
    {
      var count = source.Count;

      // Adding count lets index -1 wrap: with 5 vertices, -1 maps to 4 and 5 maps to 0.
      return source[(index + count) % count];
    }

    private Tuple<PointD, PointD> GetOffsetPoints()
    {
      // Sorting by position along the reference line picks its two extreme vertices; ties keep the
      // PointList order since OrderBy is stable.
      var orderedPoints = poly.PointList.OrderBy(referenceLine.MapPointToLinePos).ToArray();
      var first         = orderedPoints.First() + offset;
      var last          = orderedPoints.Last()  + offset;

      return new Tuple<PointD, PointD>(first, last);
    }

    private List<PointD> GetHullIncluding(params PointD[] pts)
    {
      double _;

      return CGAPIInteropWrapper.ConvexHull(poly.PointList.Concat(pts), out _);
    }

    private List<PointIndex> GetIndices(List<PointD> list, IReadOnlyList<PointD> points)
    {
      var ret = new List<PointIndex>();

      foreach (var pt in points)
      {
        for (var i = 0; i < list.Count; i++)
        {
          if (list[i].Equals(pt))
          {
            ret.Add(new PointIndex(pt, i));

            break;
          }
        }
      }

      return ret;
    }

    private struct PointIndex
    {
      public PointD Point { get; }
      public int    Index { get; }

      public PointIndex(PointD pt, int idx)
      {
        Point = pt;
        Index = idx;
      }
    }
  }
}
