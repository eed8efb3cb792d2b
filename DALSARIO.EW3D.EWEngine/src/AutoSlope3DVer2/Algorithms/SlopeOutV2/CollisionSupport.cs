using System;
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
  internal class SlopeCollisionHandler
  {
    private readonly PlanePart                   _subject;
    private readonly IEnumerable<PlanePart> _collisions;

    public IEnumerable<PlanePart> OrderedCollisions => _collisions.OrderBy(SlopeCollisionOrder);

    public SlopeCollisionHandler(PlanePart subject, IEnumerable<PlanePart> collisions)
    {
      _subject    = subject;
      _collisions = collisions;
    }

    public void Process()
    {
      foreach (var col in OrderedCollisions)
      {
        var sscollision = new SlopeSlopeCollision(_subject, col);

        sscollision.Process();
      }
    }

    /// <summary>
    /// Lower values are processed first: flat/flat, then counter/counter, then mixed flat/counter,
    /// then everything else. Equal keys keep enumeration order.
    /// </summary>
    private int SlopeCollisionOrder(PlanePart collision)
    {
      if (_subject.SlopeDir == SlopeDirection.Flat && collision.SlopeDir == SlopeDirection.Flat)
        return 1;
      if (_subject.SlopeDir == SlopeDirection.Counter && collision.SlopeDir == SlopeDirection.Counter)
        return 2;
      if ((_subject.SlopeDir == SlopeDirection.Flat && collision.SlopeDir == SlopeDirection.Counter) ||
          (collision.SlopeDir == SlopeDirection.Flat && _subject.SlopeDir == SlopeDirection.Counter))
        return 3;

      return 4;
    }
  }

  internal class SlopeConstraintCollision
  {
    public PlanePart                                 Slope                { get; }
    public Dictionary<Polygon3D, PolygonD>           WallsWithConnectingPoly { get; }
    public ValueTuple<PointD, PointD>                TopmostPt            { get; }
    public IEnumerable<Polygon3D>                    Polies               { get; }

    public SlopeConstraintCollision(
      PlanePart slope,    IEnumerable<Polygon3D> polies)
    {
      Slope                = slope;
      Polies               = polies;
    }

    public SlopeConstraintCollision(
      PlanePart                               slope, Dictionary<Polygon3D, PolygonD> wallsWithConnectingPoly,
      ValueTuple<PointD, PointD> topmostPt)
    {
      Slope                = slope;
      WallsWithConnectingPoly = wallsWithConnectingPoly;
      TopmostPt            = topmostPt;
      Polies               = wallsWithConnectingPoly.Keys;
    }

    public void Process()
    {
      var polies = GetClipAreas();

      RemoveFromSlope(polies);
    }

    public void RemoveFromSlope(List<PolygonD> polies)
    {
      // Several clip areas are unioned first, so overlapping pieces are removed once. Each union
      // exterior is split at self-intersections before removal.
      if (polies.Count > 1)
      {
        foreach (var exterior in CGAPIInteropWrapper.PolygonUnion(polies).Select(ph => ph.Exterior))
        {
          foreach (var poly in PolygonSanitizer.SplitOnSelfIntersections(exterior, true))
            Slope.RemovePoly(poly, false);
        }
      }
      else if (polies.Count == 1) // If 0, do nothing
        Slope.RemovePoly(polies.Single(), false);
    }

    public List<PolygonD> GetClipAreas()
    {
      PolygonD workingSet = null;
      var              collection = new List<PolygonD>();

      foreach (var triangle in Polies)
      {
        // A wall face degenerates to two distinct points in plan view. Anything else is treated as
        // a triangle cut by the slope plane.
        var distinctPts = ((PolygonD) triangle).PointList.Distinct().ToList();

        // This means it's the overhang point intersecting the support wall - that will always be true, but we 
        // don't want to perform the collision detection for that
        if (distinctPts.Count == 2)
          workingSet = HandleWall(triangle, distinctPts);
        else
          workingSet = HandleTriangle(triangle);

        if (workingSet == null)
          continue;

        var ccw = workingSet.ReturnCounterClockWise();

        // Drops slivers of 1 square unit or less, which the existing comment reads as 1 mm².
        if (ccw.Area > 1.0) // 1mm2 safety margin
          collection.Add(ccw);
      }

      return collection;
    }

    private PolygonD HandleTriangle(Polygon3D triangle)
    {
      // Cut slopes keep the second half of the split, and fill slopes keep the first.
      var res = triangle.Split(Slope.Plane);

      if (Slope.IsCutSlope)
        return (PolygonD)res.Item2;

      return (PolygonD)res.Item1;
    }

    private PolygonD HandleWall(Polygon3D triangle, List<PointD> distinctPts)
    {
      if (!Slope.IntersectsWithWall(distinctPts[0], distinctPts[1]))
        return null;
      if (distinctPts[0].Distance(distinctPts[1]) < 10) // 1cm is fine
        return null;

      // The wall normal is compared against both slope edge directions. The wall is skipped only
      // if neither points along it.
      var normal = (PointD) triangle.Normal().Normalize();
      var dot1   = PointD.Dot(normal, (PointD)Slope.StartDirection);
      var dot2   = PointD.Dot(normal, (PointD)Slope.EndDirection);

      if (dot1 <= 0 && dot2 <= 0) // We are going away from the center
        return null;

      // The wall segment is extruded 1,000,000 units along its normal, which makes a strip far
      // wider than any slope area.
      var newPoly = new PolygonD(distinctPts[0], distinctPts[1],
        distinctPts[1] + normal * 1000000, distinctPts[0] + normal * 1000000);

      // If we have a wall connection, but the connection is entirely outside the face we just created, we swap --
      // this only applies to the permanent holes, which is why the poly is only set (and computed) if this is
      // a valid item in the lookup
      if (WallsWithConnectingPoly != null && WallsWithConnectingPoly[triangle] != null)
      {
        var wallConnection = WallsWithConnectingPoly[triangle];

        // 1 from FullContain appears to mean strictly inside and -1 outside, with 0 on the
        // boundary. This is inferred only from the branches that follow.
        if (wallConnection.FullContain(TopmostPt.Item1) == 1 || wallConnection.FullContain(TopmostPt.Item2) == 1)
        {
          if (!ProjectedIntoBoundary(distinctPts, wallConnection, normal))
            return newPoly;
          return null;
        }
        if (wallConnection.FullContain(TopmostPt.Item1) == -1 || wallConnection.FullContain(TopmostPt.Item2) == -1)
          return wallConnection;

        // If it's outside, or exactly on the line (just intersecting at one point), we take the one with the
        // normals that go most away from the face
        if (wallConnection.FullContain(TopmostPt.Item1) == 0 && wallConnection.FullContain(TopmostPt.Item2) == 0)
        {
          // If the wallConnection projects the face we created into something that's outside our original poly,
          // we want to keep the original poly -> this means that the symmetric difference is either a shard
          // or opens up the region we're concerned about
          if (!ProjectedIntoBoundary(distinctPts, wallConnection, normal))
            return newPoly;

          return null;
        }
      }

      return newPoly;
    }

    private bool ProjectedIntoBoundary(List<PointD> distinctPts, PolygonD poly, PointD wallNormal)
    {
      // Check if the hypotetical wallConnection would project us into the region, in which case we want to
      // project it back out of it again
      if (poly.EdgeInwardNormal(new LineD(distinctPts.First(), distinctPts.Last())) == wallNormal)
        return true;

      return false;
    }
  }

  internal class SlopeMeshShape : TriangleMeshShapeWithIndex
  {
    public readonly PlanePart Definition;

    public SlopeMeshShape(
      TriangleMesh mesh, int   originalIndex, List<int> connectingIndices,
      PlanePart    definition) : base(mesh, TriangleMeshType.SlopeMesh, originalIndex, connectingIndices)
    {
      Definition = definition;
    }
    
    public override void HandleCollision(
      CollisionCollection collisions,
      PlanePart    slope,
      Triangle    triangle)
    {
      collisions.Slopes.Add(Definition);
    }
  }

  internal class SlopeSlopeCollision
  {
    private bool? _arePlanesParallel;

    public PlanePart Part1 { get; }
    public PlanePart Part2 { get; }

    public bool ArePlanesParallel
    {
      get
      {
        Point3D dummy, dummy2;

        // The plane intersection test runs once per instance and is cached. Part planes must not
        // change after the first read.
        if (!_arePlanesParallel.HasValue)
          _arePlanesParallel = !Part1.Plane.Intersect(Part2.Plane, out dummy, out dummy2);

        return _arePlanesParallel.Value;
      }
    }

    public SlopeSlopeCollision(PlanePart part1, PlanePart part2)
    {
      Part1 = part1;
      Part2 = part2;
    }

    public void Process()
    {
      // Backside collision handling
      foreach (var pair in GetOverlappingPolies())
      {
        var clippies = GetClippingPolies(pair);

        Part2.RemovePoly(clippies.Item2, ArePlanesParallel);
      }

      // Frontside collision handling
      foreach (var pair in GetOverlappingPolies())
      {
        var clippies = GetClippingPolies(pair);

        Part1.RemovePoly(clippies.Item1, false);
      }
    }

    public List<Tuple<Polygon3D, Polygon3D>> GetOverlappingPolies()
    {
      var overlappingPolies = new List<Tuple<Polygon3D, Polygon3D>>();

      foreach (var poly1 in Part1.GetResultPolies())
      {
        foreach (var poly2 in Part2.GetResultPolies())
        {
          // An overlap counts only if the boolean result is larger than 0.00001. Polygons that
          // just touch are ignored.
          if (CGAPIInteropWrapper.PolygonBoolean(new PolyHoles((PolygonD)poly1), new PolyHoles((PolygonD)poly2), PolyOp.Intersection)
                                 .Sum(p => p.Area) > 0.00001)
          {
            overlappingPolies.Add(new Tuple<Polygon3D, Polygon3D>(poly1, poly2));
          }
        }
      }

      return overlappingPolies;
    }

    public static bool ClipOneSideOnly(PlanePart targetPart, PlanePart clipPart)
    {
      return (targetPart.SlopeDir == SlopeDirection.Flat && clipPart.SlopeDir == SlopeDirection.Counter) ||
             (targetPart.SlopeDir == SlopeDirection.Counter && clipPart.SlopeDir == SlopeDirection.Flat);
    }

    /// <summary>
    /// XOR means a cut slope clips its backside unless it is a counter slope, and a fill slope
    /// clips its backside only when it is a counter slope.
    /// </summary>
    public static bool ClipBackside(PlanePart part) =>
      part.IsCutSlope ^ part.SlopeDir == SlopeDirection.Counter;

    public Tuple<PolygonD, PolygonD> GetClippingPolies(Tuple<Polygon3D, Polygon3D> pair)
    {
      PolygonD firstClip  = null;
      PolygonD secondClip = null;

      if (ArePlanesParallel) // If both planes are parallel, we don't get an intersection line, and can just delete them both
      {
        secondClip = (PolygonD)pair.Item2;
        firstClip  = (PolygonD)pair.Item1;
        // The tuple is returned swapped, so Item1 is the Part2 clip and Item2 is the Part1 clip.
        // Process relies on this and removes Item2 from Part2 and Item1 from Part1, which reads
        // inverted against the clip names.
        return new Tuple<PolygonD, PolygonD>(secondClip, firstClip);
      }

      if (ClipOneSideOnly(Part1, Part2))
      {
        // For a mixed flat/counter pair, only the cut side is clipped, and the other slot stays
        // null.
        secondClip = Part1.IsCutSlope ? (PolygonD)pair.Item2 : null; // In that case, the cut slope gets clipped
        firstClip  = Part1.IsCutSlope ? null        : (PolygonD)pair.Item1;
      }
      else if (ClipOneSideOnly(Part2, Part1))
      {
        secondClip = Part2.IsCutSlope ? null        : (PolygonD)pair.Item2;
        firstClip  = Part2.IsCutSlope ? (PolygonD)pair.Item1 : null;
      }
      else // We want to cut the cutslope's backside and the predecessors frontside
      {
        var segmentsA = pair.Item1.Split(Part2.Plane);
        // Each part is split by the other part's plane. The half kept for removal depends on the
        // clipping part's backside rule.
        firstClip = ClipBackside(Part2) ? (PolygonD)segmentsA.Item2 : (PolygonD)segmentsA.Item1;

        var segmentsB = pair.Item2.Split(Part1.Plane);
        secondClip = ClipBackside(Part1) ? (PolygonD)segmentsB.Item2 : (PolygonD)segmentsB.Item1;
      }

      return new Tuple<PolygonD, PolygonD>(secondClip, firstClip); // keep the order we originally put in
    }
  }

  internal class SlopeWallShape : TriangleMeshShapeWithIndex
  {
    public readonly PlanePart Definition;

    public SlopeWallShape(
      TriangleMesh mesh, int   originalIndex, List<int> connectingIndices,
      PlanePart    definition) : base(mesh, TriangleMeshType.SlopeWall, originalIndex, connectingIndices)
    {
      Definition = definition;
    }

    public override void HandleCollision(
      CollisionCollection collisions,
      PlanePart    slope,
      Triangle    triangle)
    {
      // A wall hit removes every result polygon of the owning slope from the colliding slope.
      foreach (var poly in Definition.GetResultPolies())
        slope.RemovePoly((PolygonD)poly, false);
    }
  }
}
