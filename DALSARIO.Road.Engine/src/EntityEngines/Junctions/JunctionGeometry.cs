using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth;
using System;
using System.Collections.Generic;
using System.Linq;
using Median = DALSARIO.Road.Data.Entities.RoadWidth.Median;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
	public class JunctionGeometry
	{
		private JunctionGeometries leftGeometry;
		private JunctionGeometries rightGeometry;

		#region Properties

		private Data.Entities.Junctions.JunctionT Junction { get; }

		private RoadStringEngine MajorRoad { get; }

		private RoadStringEngine MinorRoad { get; }

		#endregion

		#region Synchronization Objects

		private readonly object llock = new object();
		private readonly object rlock = new object();

		#endregion

		public JunctionGeometry(Data.Entities.Junctions.JunctionT junction, RoadStringEngine major, RoadStringEngine minor)
		{
			this.Junction = junction;
			this.MajorRoad = major;
			this.MinorRoad = minor;
		}

		/// <summary>
		/// Invalidates both left and right geometry, so that it will be recalculated on next request.
		/// </summary>
		public void Invalidate()
		{
			this.InvalidateLeftGeometry();
			this.InvalidateRightGeometry();
		}

		/// <summary>
		/// Invalidates left geometry, so that it will be recalculated on next request.
		/// </summary>
		public void InvalidateLeftGeometry()
		{
			lock (llock)
				this.leftGeometry = null;
		}

		/// <summary>
		/// Invalidates right geometry, so that it will be recalculated on next request.
		/// </summary>
		public void InvalidateRightGeometry()
		{
			lock (rlock)
				this.rightGeometry = null;
		}

		/// <summary>
		/// Gets the left side geometry for this junction.
		/// </summary>
		/// <returns></returns>
		public JunctionGeometries GetLeftGeometries()
		{
			lock (llock)
			{
				if (this.leftGeometry == null)
					this.leftGeometry = this.GetGeometries_AdjustRadius(this.Junction.LeftRadius, true);
				return this.leftGeometry;
			}
		}


		/// <summary>
		/// Gets the right side geometry for this junction.
		/// </summary>
		/// <returns></returns>
		public JunctionGeometries GetRightGeometries()
		{
			lock (rlock)
			{
				if (this.rightGeometry == null)
					this.rightGeometry = GetGeometries_AdjustRadius(this.Junction.RightRadius, false);
				return this.rightGeometry;
			}
		}

		/// <summary>
		/// Gets the geometry for a particular junction, adjusting the radius as needed to avoid error.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="leftEnd">true for Left end geometry, false for Right end</param>
		/// <returns></returns>
		private JunctionGeometries GetGeometries_AdjustRadius(JunctionElement radius, bool leftEnd)
		{
			var initialRadius = radius.MainRadius;
			try
			{
				return this.GetGeometries(radius, leftEnd);
			}
			catch (ArgumentOutOfRangeException)
			{ //Number too big, do a binary search to find smaller.
				// Tries a 0.001 radius first, so the search starts from a geometry that is known
				// to build. If even this fails, the radius is set to 0 and an empty geometry is
				// returned.
				var safeRadius = new JunctionElement() { MainRadius = 0.001 };
				try
				{
					var safeResult = this.GetGeometries(safeRadius, leftEnd);
					var result = this.BinarySearchRadiusAdjust(safeRadius, leftEnd, initialRadius, 0, safeResult);
					// Writes the radius that was actually used back into the caller's element,
					// which is the junction's own Left or RightRadius. Later rebuilds start from
					// this smaller value, not the one first asked for.
					radius.MainRadius = safeRadius.MainRadius;
					return result;
				}
				catch (ArgumentOutOfRangeException)
				{
					radius.MainRadius = 0;
					return new JunctionGeometries(new List<JunctionGeometryElement>());
				}
			}
		}

		/// <summary>
		/// Binary search to find the parent value of the point where the error is thrown.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="leftEnd"></param>
		/// <param name="badEnd"></param>
		/// <param name="best"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		private JunctionGeometries BinarySearchRadiusAdjust(JunctionElement radius, bool leftEnd, double badEnd, double best, JunctionGeometries result)
		{
			// Stops once the bracket between the last failing radius and the largest working one
			// is under 0.001. Example: searching between 0 and 8 halves the gap each step (8, 4,
			// 2, ...), so it stops after about 13 steps with best within 0.001 below the limit.
			if (badEnd - best < 0.001)
			{
				radius.MainRadius = best;
				return result;
			}
			// The midpoint of the bracket. If it works it becomes the new lower bound and its
			// geometry is kept; if it throws it becomes the new failing bound and the earlier
			// result is kept.
			var midPoint = badEnd - ((badEnd - best) / 2);
			radius.MainRadius = midPoint;
			try
			{
				var geomResult = this.GetGeometries(radius, leftEnd);
				return this.BinarySearchRadiusAdjust(radius, leftEnd, badEnd, midPoint, geomResult);
			}
			catch (ArgumentOutOfRangeException)
			{
				return this.BinarySearchRadiusAdjust(radius, leftEnd, midPoint, best, result);
			}
		}

		/// <summary>
		/// Gets the geometry for a specified junction at one end.
		/// </summary>
		/// <param name="radius">Junction radius</param>
		/// <param name="leftEnd">True for left end, false for right end.</param>
		/// <returns></returns>
		private JunctionGeometries GetGeometries(JunctionElement radius, bool leftEnd)
		{
			// get the plan offset elements (so we know what the  outer elements are).
			var major = this.Junction.AtLeftOfMajor ? this.MajorRoad.Road.RoadOffsets.Left : this.MajorRoad.Road.RoadOffsets.Right;
			// The minor road side is flipped when the junction is at the minor road's end, because
			// that road's left and right swap relative to the junction there.
			var minor = (leftEnd ^ this.Junction.AtStartOfMinor) ? this.MinorRoad.Road.RoadOffsets.Left : this.MinorRoad.Road.RoadOffsets.Right;

			// RoadOffsetElement engines (declared out here b/c we need the Before property from last iteration to get
			// the median on the correct side for T-junctions
			RoadOffsetItemGroup majorGroup = null;
			RoadOffsetItemGroup minorGroup = null;

			// Inner most points (that is, the middle of the road)
			IntersectionItem prev = new IntersectionPoint()
			{
				ChainageOnMajor = this.MajorRoad.Geometries.GetDistance(this.Junction.AtStartOfMinor ? this.MinorRoad.HorizontalAlignment.Points.First().Position : this.MinorRoad.HorizontalAlignment.Points.Last().Position),
				ChainageOnMinor = this.Junction.AtStartOfMinor ? 0 : this.MinorRoad.Length
			};

			// The first inner edge is a single point on the major road's marked string line where
			// the minor road's end projects onto it. Every later element's inner edge is the outer
			// edge of the element before it.
			prev.IntersectionPoint = prev.PointOnMajor = prev.PointOnMinor = this.MajorRoad.Geometries.GetPointOnMarkedStringLine(prev.ChainageOnMajor, 0);

			// go across the groups, pairing them and doing mitering geometry 
			var result = new List<JunctionGeometryElement>();
			foreach (var pair in GetConnectedItems(major, minor))
			{
				var majorItemData = new ItemData(majorGroup, pair.Item1, this.MajorRoad);
				var minorItemData = new ItemData(minorGroup, pair.Item2, this.MinorRoad);

				IntersectionItem geometry;

				if (minorItemData.Geometry.Any() && majorItemData.Geometry.Any())
				{
					var type = majorItemData.Type ?? minorItemData.Type;
					// A median pair always gets a sharp corner (radius 0), not the requested
					// radius.
					var junctionElement = type == typeof(Median) ? new JunctionElement() { MainRadius = 0.0 } : radius;
					geometry = this.GetGeometry(junctionElement, leftEnd, majorItemData, minorItemData);
				}
				else
				{
					// When one side has no geometry for this pair, the element gets no width: its
					// outer edge is the same as its inner edge.
					geometry = prev;
				}

				result.Add(new JunctionGeometryElement() { Inner = prev, Outer = geometry, MajorItem = pair.Item1, MinorItem = pair.Item2, IsIncreasing = (leftEnd ^ !this.Junction.AtLeftOfMajor) });
				prev = geometry;
				// The previous group is carried forward so that a pair with only one side still
				// takes the other side's outer edge from the last group that matched.
				majorGroup = majorItemData.Group;
				minorGroup = minorItemData.Group;
			}
			return new JunctionGeometries(result);
		}

		/// <summary>
		/// Group the offset, so we have only 1 element group per type.
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		private IEnumerable<RoadOffsetItemGroup> GroupOffsetsByType(IEnumerable<RoadOffsetItem> items)
		{
			if (!items.Any())
				yield break;

			var inner = items.First();
			var prev = inner;

			foreach (var item in items)
			{
				// Next to each other, items of the same runtime type are merged into one group
				// running from the first item to the last. The same type appearing again later
				// starts a new group.
				if (item.GetType() != inner.GetType())
				{
					yield return new RoadOffsetItemGroup(inner, prev);
					inner = item;
				}
				prev = item;
			}
			yield return new RoadOffsetItemGroup(inner, prev);
		}

		/// <summary>
		/// Merges the roadside offsets, returning tuples of pairs of geometries for junction constructions
		/// </summary>
		/// <param name="major"></param>
		/// <param name="minor"></param>
		/// <returns></returns>
		private IEnumerable<Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>> GetConnectedItems(RoadOffsetsSide major, RoadOffsetsSide minor)
		{
			return this.GetConnectedItems(new RoadOffsetItemGroups(this.GroupOffsetsByType(major)).First, new RoadOffsetItemGroups(this.GroupOffsetsByType(minor)).First);
		}

		/// <summary>
		/// Merges the roadside offsets, returning tuples of pairs of geometries for junction constructions
		/// </summary>
		/// <param name="major"></param>
		/// <param name="minor"></param>
		/// <returns></returns>
		private IEnumerable<Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>> GetConnectedItems(RoadOffsetItemGroups.Entry major, RoadOffsetItemGroups.Entry minor)
		{
			if (major.IsEmpty || minor.IsEmpty)
			{
				// Once one side runs out, every group left on the other side comes out unpaired,
				// minor groups before major groups.
				foreach (var remaining in minor)
					yield return new Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>(null, remaining);
				foreach (var remaining in major)
					yield return new Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>(remaining, null);
				yield break;
			}

			IEnumerable<Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>> rest;
			// Groups of the same type are paired. When they differ, one group is left unpaired: a
			// median first, then a carriageway, and otherwise the choice that leaves fewer pairs
			// to come. Both choices are worked out recursively, so this costs more as the number
			// of unmatched groups grows.
			if (major.Current.Inner.GetType() == minor.Current.Inner.GetType())
			{
				yield return new Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>(major.Current, minor.Current);
				rest = this.GetConnectedItems(major.Next, minor.Next);
			}
			else
			{
				var skipMinor = this.GetConnectedItems(major, minor.Next);
				var skipMajor = this.GetConnectedItems(major.Next, minor);
				if (MajorHasPriority(major.Current, minor.Current, skipMajor, skipMinor))
				{
					yield return new Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>(major.Current, null);
					rest = skipMajor;
				}
				else
				{
					yield return new Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>(null, minor.Current);
					rest = skipMinor;
				}
			}

			foreach (var res in rest)
				yield return res;
		}

		/// <summary>
		/// Check if the major has priority over the minor road
		/// </summary>
		/// <param name="skipMajor"></param>
		/// <param name="skipMinor"></param>
		/// <returns></returns>
		private static bool MajorHasPriority(RoadOffsetItemGroup major, RoadOffsetItemGroup minor, IEnumerable<Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>> skipMajor, IEnumerable<Tuple<RoadOffsetItemGroup, RoadOffsetItemGroup>> skipMinor)
		{
			if (IsMedian(major))
				return true;
			if (IsMedian(minor))
				return false;

			if (IsCarriageway(major))
				return true;
			if (IsCarriageway(minor))
				return false;

			// Count() walks the whole recursive enumeration for each choice. This only decides a
			// tie when neither group is a median or a carriageway.
			if (skipMajor.Count() < skipMinor.Count())
				return true;
			return false;
		}

		/// <summary>
		/// Check if group is for a median
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		private static bool IsMedian(RoadOffsetItemGroup group)
		{
			return group.Outer.GetType() == typeof(Median);
		}

		/// <summary>
		/// Check if group is for a pavement
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		private static bool IsCarriageway(RoadOffsetItemGroup group)
		{
			return group.Outer.GetType() == typeof(Carriageway);
		}

		/// <summary>
		/// Gets the intersection between two geometry lines with a set radius
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="leftEnd"></param>
		/// <param name="major"></param>
		/// <param name="minor"></param>
		/// <returns></returns>
		private IntersectionItem GetGeometry(JunctionElement radius, bool leftEnd, ItemData major, ItemData minor)
		{
			var geom = this.GetGeometry(radius, leftEnd, major.Geometry, minor.Geometry);
			// When no intersection is found, the chainages are NaN. JunctionGeometryElement checks
			// for this on ChainageOnMajor.
			if (geom == null) return new IntersectionPoint() { ChainageOnMajor = double.NaN, ChainageOnMinor = double.NaN };
			// A sharp corner gets one elevation, the average of both edges. A curve keeps each
			// tangent point's own elevation.
			var pointZ = (major.GetZ(geom.ChainageOnMajor) + minor.GetZ(geom.ChainageOnMinor)) / 2;
			IntersectionItem result;
			if (geom.ArcRadius == 0)
				result = new IntersectionPoint() { 
					PointOnMajor = new Point3D(geom.PointOnMajor, pointZ), 
					PointOnMinor = new Point3D(geom.PointOnMinor, pointZ) 
				};
			else
				result = new IntersectionCurve() { 
					PointOnMajor = new Point3D(geom.PointOnMajor, major.GetZ(geom.ChainageOnMajor)), 
					PointOnMinor = new Point3D(geom.PointOnMinor, minor.GetZ(geom.ChainageOnMinor)), 
					ArcCenter = geom.ArcCenter, 
					ArcRadius = geom.ArcRadius 
				};
			result.ChainageOnMajor = geom.ChainageOnMajor;
			result.ChainageOnMinor = geom.ChainageOnMinor;
			result.IntersectionPoint = new Point3D(geom.IntersectionPoint, pointZ);
			return result;
		}

		/// <summary>
		/// Gets the junction geometry for two roads with a given radius.
		/// </summary>
		/// <param name="radius"></param>
		/// <param name="leftEnd"></param>
		/// <param name="majorElement"></param>
		/// <param name="minorElement"></param>
		/// <returns></returns>
		private DALSARIO.RenviTra.Engine.Junctions.JunctionGeometry GetGeometry(JunctionElement radius, bool leftEnd, RoadGeometry majorElement, RoadGeometry minorElement)
		{
			var majorPoints = majorElement.Get2DPoints(1d);
			var minorPoints = minorElement.Get2DPoints(1d);

			// These are +1 or -1 direction signs. They choose which end and which way the parallel
			// generator searches for the tangent points.
			var minorEnd = this.Junction.AtStartOfMinor ? +1 : -1;
			var majorEnd = this.Junction.AtLeftOfMajor ? -1 : +1;

			var end = (leftEnd ? -1 : 1) * majorEnd;             // the end of the road we're going to do the intersecting on
			var across = (leftEnd ? 1 : -1) * minorEnd;          // the direction we're scanning to find the intersection.

			PointD intersectionPt = PointD.Empty;

			try
			{
				this.FindIntersection(radius, majorPoints, minorPoints, ref intersectionPt);
			}
			catch
			{
				// Any failure to find an intersection returns null, not
				// ArgumentOutOfRangeException, and leaves the shared radius element as it is.
				// Because of this, the radius search never retries this case.
				return null;
			}

			var np = new NTSParallelGenerator(minorPoints, majorPoints, intersectionPt, minorEnd, end, across, majorEnd, radius.MainRadius);

			PointD? center = np.Center;
			PointD? pointOnOne = np.PointOnOne;
			PointD? pointOnTwo = np.PointOnTwo;

			if (!center.HasValue)
			{
				// When no arc of this radius fits, this exception is thrown, and it is what makes
				// GetGeometries_AdjustRadius shrink the radius.
				throw new ArgumentOutOfRangeException("Unable to generate junction with given radius.");
			}

			var majorCW = this.MajorRoad.Geometries.MarkedStringLine().Get2DPoints(1d);
			var minorCW = this.MinorRoad.Geometries.MarkedStringLine().Get2DPoints(1d);

			return new DALSARIO.RenviTra.Engine.Junctions.JunctionGeometry()
			{
				ArcCenter = center.Value,
				ArcRadius = radius.MainRadius,
				PointOnMajor = pointOnTwo.Value,
				PointOnMinor = pointOnOne.Value,
				ChainageOnMajor = this.MajorRoad.Geometries.GetDistance(pointOnTwo.Value, majorElement),
				ChainageOnMinor = this.MinorRoad.Geometries.GetDistance(pointOnOne.Value, minorElement),
				IntersectionPoint = intersectionPt
			};
		}

		/// <summary>
		/// Finds the intersection of the two roads and stores it in intersectionPoint
		/// </summary>
		/// <param name="gmoCWMajor"></param>
		/// <param name="gmoCWMinor"></param>
		/// <param name="intersectionPoint"></param>
		private void FindIntersection(JunctionElement radius, IList<PointD> gmoCWMajor, IList<PointD> gmoCWMinor, ref PointD intersectionPoint)
		{
			// 1. FIND ALL INTERSECTIONS of the two roads
			var results = new List<PointD>();
			this.FindRealIntersections(gmoCWMajor, gmoCWMinor, results);

			// 2. build the shooting line
			PointD estimatedIntersection;
			LineD e;
			if (this.Junction.AtStartOfMinor)
			{
				e = new LineD(gmoCWMinor[0], gmoCWMinor[1]);
				estimatedIntersection = gmoCWMinor[0];
			}
			else
			{
				e = new LineD(gmoCWMinor[gmoCWMinor.Count - 1], gmoCWMinor[gmoCWMinor.Count - 2]);
				estimatedIntersection = gmoCWMinor[gmoCWMinor.Count - 1];
			}

			// 3. run down the line finding intersection with the major road gmoCWMajor
			var chainages = new List<double>();
			var otherChainages = new List<double>();
			var actualIntersections = results.Count;
			// The minor road's end segment is extended, with tolerance 0.01, to pick up hits
			// beyond the actual polylines. These hits are added after the real ones.
			gmoCWMajor.IntersectsAnyMany(e, results, chainages, otherChainages, 0.01); // get all possible intersections

			// 4. Return the min chainage of length. We don't want to any way back or turn back around
			// just intersect as soon as we can.  But, if the roads are parallel we don't want the 
			// first entry of the list, we want the end.

			if (results.Count == 0)
			{
				throw new Exception("Unable to find intersection of roads");
			}

			// Real crossings are weighted 1 and hits from extending the minor road's end segment
			// are weighted 2. A real crossing therefore wins unless an extended hit is under half
			// as far from the minor road's end.
			var otherLengths = results.Select((x, i) => x.Distance(estimatedIntersection) * ((i < actualIntersections) ? 1 : 2)).ToList();
			var minOther = otherLengths.Min();

			// reverse lookup :(
			var index = -1;
			for (var i = 0; i < otherLengths.Count; i++)
			{
				if (otherLengths[i] == minOther)
				{
					index = i;
					break;
				}
			}

			// When an extended hit is chosen, the minor road's end vertex in the points list is
			// moved onto it, so the minor edge reaches the major edge.
			if (index>= actualIntersections)
			{
				if (this.Junction.AtStartOfMinor)
				gmoCWMinor[0] = results[index];
				else
				gmoCWMinor[gmoCWMinor.Count - 1] = results[index];
			}

			intersectionPoint = results[index];
		}

		/// <summary>
		/// Finds all intersections between two geometries.
		/// </summary>
		/// <param name="geom1"></param>
		/// <param name="geom2"></param>
		/// <param name="ipt"></param>
		private void FindRealIntersections(IEnumerable<PointD> geom1, IEnumerable<PointD> geom2, IList<PointD> ipt)
		{
			// Splits the longer polyline in halves that share their middle vertex, so no segment
			// is lost. Halves whose bounding boxes don't overlap are dropped. Each call swaps the
			// argument order so both lines get split.
			if (BoundingBox(geom1).Overlap(BoundingBox(geom2)))
			{
				if (geom1.Count() > 2)
				{
					var a = geom1.Take(geom1.Count() / 2 + 1);
					var b = geom1.Skip(geom1.Count() / 2);
					this.FindRealIntersections(geom2, a, ipt);
					this.FindRealIntersections(geom2, b, ipt);
				}
				else if (geom2.Count() > 2)
				{
					var a = geom2.Take(geom2.Count() / 2 + 1);
					var b = geom2.Skip(geom2.Count() / 2);
					this.FindRealIntersections(geom1, a, ipt);
					this.FindRealIntersections(geom1, b, ipt);
				}
				else
				{
					var l1 = new LineD(geom1.First(), geom1.Last());
					var l2 = new LineD(geom2.First(), geom2.Last());
					var interceptPoint = default(PointD);
					var result = l1.Intersect(l2, out interceptPoint, 1e-06);
					if (result)
						ipt.Add(interceptPoint);
				}
			}
		}

		/// <summary>
		/// Get the bounding box for a geometry item.
		/// </summary>
		/// <param name="geom"></param>
		/// <returns></returns>
		private RectangleD BoundingBox(IEnumerable<PointD> geom)
		{
			var maxx = double.NegativeInfinity;
			var maxy = double.NegativeInfinity;
			var minx = double.PositiveInfinity;
			var miny = double.PositiveInfinity;
			foreach (var pt in geom)
			{
				if (pt.Y > maxx) maxx = pt.Y;
				if (pt.Y < minx) minx = pt.Y;

				if (pt.X > maxy) maxy = pt.X;
				if (pt.X < miny) miny = pt.X;
			}

			// The box is padded by 1 unit on every side, so segments that only touch or lie along
			// an axis still count as overlapping.
			return new RectangleD(miny - 1, minx - 1, maxy - miny + 2, maxx - minx + 2);
		}

		/// <summary>
		/// Helper struct wrapping some values obtained from <see cref="RoadOffsetElement"/>.
		/// </summary>
		private struct ItemData
		{
			private readonly RoadStringEngine _engine;
			public  Type Type { get; }
			public RoadOffsetItemGroup Group { get; }

			public RoadGeometry Geometry { get; }

			public ItemData(RoadOffsetItemGroup previous, RoadOffsetItemGroup current, RoadStringEngine engine)
			{
				_engine = engine;
				// When a pair has no group on this road, the geometry falls back to the previous
				// group's outer edge, or to the marked string line if there was no previous group.
				// Type stays null.
				if (current == null)
				{
					Group = previous;
					Type = null;
				}
				else
				{
					Group = current;
					Type = Group.Inner.GetType();
				}

				Geometry = Group == null
					? engine.Geometries.MarkedStringLine()
					: engine.Geometries.OutsideOf(Group.Outer, 0);
			}

			public double GetZ(double chainage)
			{
				if (Group == null)
					return _engine.Geometries.GetPointOnMarkedStringLine(chainage, 0).Z;

				return _engine.GetOuterElevation(chainage, Group.Outer);
			}
		}
	}
}
