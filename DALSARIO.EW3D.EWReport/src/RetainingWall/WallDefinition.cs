/*
 * Collects paired top and bottom wall edges and turns each pair into quadrilateral panels, each
 * tagged with a retaining structure chosen by wall height. AddSegment keeps the two lists aligned
 * by index, and Apply walks them in order. GenerateWall looks up a structure for each end's
 * height; when they differ, InterpolateType cuts the pair along its length where the height
 * profile crosses structure height ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using Line3D = DALSARIO.Geometry.Line3D;

namespace DALSARIO.EW3D.EWReport.RetainingWall
{
	public class WallDefinition
	{
		#region Private Fields
		/// <summary>
		/// Parallel with lowerSegments: index i in both lists holds one pair, which Apply relies
		/// on.
		/// </summary>
		private readonly List<Line3D> upperSegments;
		private readonly List<Line3D> lowerSegments;
		#endregion Private Fields

		#region Ctors
		public WallDefinition()
		{
			upperSegments = new List<Line3D>();
			lowerSegments = new List<Line3D>();
		}
		#endregion Ctors

		#region Public Properties
		public IEnumerable<Line3D> UpperSegments { get { return upperSegments; } }

		public IEnumerable<Line3D> LowerSegments { get { return lowerSegments; } }
		#endregion Public Properties

		#region Methods
		public void AddSegment(Line3D topSegment, Line3D bottomSegment)
		{
			var upp = (LineD)topSegment;
			var bot = (LineD)bottomSegment;
			// A pair whose start points or end points lie more than 1 apart is dropped silently,
			// so both lists grow together or not at all.
			if (upp.StartPoint.Distance(bot.StartPoint) > 1 || upp.EndPoint.Distance(bot.EndPoint) > 1)
				return;

			upperSegments.Add(topSegment);
			lowerSegments.Add(bottomSegment);
		}

		public List<Tuple<Polygon3D, RetainingStructure>> Apply(RetainingStructures retainingStructures)
		{
			var result = new List<Tuple<Polygon3D, RetainingStructure>>();

			for (int i = 0; i < upperSegments.Count; i++)
			{
				result.AddRange(GenerateWall(upperSegments[i], lowerSegments[i], retainingStructures));
			}

			return result;
		}

		private IEnumerable<Tuple<Polygon3D, RetainingStructure>> GenerateWall(Line3D topSegment, Line3D bottomSegment, RetainingStructures retainingStructures)
		{

			// End heights are divided by 1000 for GetStructure, so a Z gap of 2500 looks up height
			// 2.5.
			var s = Math.Abs(topSegment.StartPoint.Z - bottomSegment.StartPoint.Z);
			var e = Math.Abs(topSegment.EndPoint.Z - bottomSegment.EndPoint.Z);
			var startStructure = retainingStructures.GetStructure(s / 1000);
			var endStructure = retainingStructures.GetStructure(e / 1000);

			if (startStructure == null && endStructure == null)
			{
				yield break;
			}
			else if (startStructure == endStructure)
			{
				yield return new Tuple<Polygon3D, RetainingStructure>(
					new Polygon3D(new[] { topSegment.StartPoint, topSegment.EndPoint, bottomSegment.EndPoint, bottomSegment.StartPoint }),
					startStructure);
			}
			else
			{

				var interpolations = InterpolateType(topSegment, bottomSegment, retainingStructures);
				foreach (var item in interpolations)
				{
					yield return item;
				}
			}
		}

		private static IEnumerable<Tuple<Polygon3D, RetainingStructure>> InterpolateType(Line3D topSegment, Line3D bottomSegment, RetainingStructures retainingStructures)
		{
			var startDif = topSegment.StartPoint.Z - bottomSegment.StartPoint.Z;
			var endDif = topSegment.EndPoint.Z - bottomSegment.EndPoint.Z;
			var minDifference = Math.Min(startDif, endDif) / 1000;
			var maxDifference = Math.Max(startDif, endDif) / 1000;

			var walls = new List<RetainingStructure>();
			// Keeps structures whose Height range overlaps minDifference to maxDifference, and
			// stops at the first whose lower bound is not below maxDifference.
			foreach (var item in retainingStructures)
			{
				var lowerLimit = minDifference <= item.Height.Item2;
				var upperLimit = maxDifference > item.Height.Item1;
				if (lowerLimit && upperLimit)
				{
					walls.Add(item);
				}
				if (!upperLimit)
					break;
			}

			if (walls.Count == 0)
				yield break;

			// Height profile along the segment: X runs from 0 to the length, Y from startDif to
			// endDif. For example, length 10 with gaps 1000 and 3000 gives (0,1000) to (10,3000).
			var line = new LineD(0, startDif, ((LineD)topSegment).Length, endDif);
			var currentHeight = startDif;
			var lineDirection = line.Direction.Normalized();
			var lowerPoint = topSegment.StartPoint;
			var upperPoint = bottomSegment.StartPoint;
			double pos = 0;
			int currentWallIndex = 0;
			// A falling profile visits structures from the highest range down.
			if (Math.Sign(line.Direction.Y) == -1)
				walls.Reverse();

			do
			{
				var currentWall = walls[currentWallIndex];

				var startHeight = currentWall.Height.Item1 * 1000;
				var endHeight = currentWall.Height.Item2 * 1000;
				double s = 0;
				if (Math.Sign(lineDirection.Y) == 1 ? currentHeight < startHeight : currentHeight > endHeight)
				{
					// Only when the current height has not yet reached this range is the panel start
					// moved forward to where the profile enters the range.
					s = ((Math.Sign(lineDirection.Y) == 1 ? Math.Max(startHeight, minDifference * 1000) : Math.Min(endHeight, maxDifference * 1000)) - line.StartPoint.Y) / lineDirection.Y;
					var lmxp = line.StartPoint + lineDirection * s;
					var lPos = line.MapPointToLinePos(lmxp);
					lowerPoint = topSegment.Interpolate(lPos);
					upperPoint = bottomSegment.Interpolate(lPos);
				}

				// The panel ends where the profile reaches the range's far bound, clamped to the
				// segment's extreme height. s is a distance along the unit direction, mapped back
				// to the line parameter that Interpolate takes.
				s = ((Math.Sign(lineDirection.Y) == 1 ? Math.Min(endHeight, maxDifference * 1000) : Math.Max(startHeight, minDifference * 1000)) - line.StartPoint.Y) / lineDirection.Y;
				var mxp = line.StartPoint + lineDirection * s;
				var midPoint = line.MapPointToLinePos(mxp);

				pos += (midPoint - pos);

				var nextTopPoint = topSegment.Interpolate(pos);
				var nextBottomPoint = bottomSegment.Interpolate(pos);
				yield return new Tuple<Polygon3D, RetainingStructure>(
								new Polygon3D(new[] { lowerPoint, nextTopPoint, nextBottomPoint, upperPoint }), walls[currentWallIndex]);
				lowerPoint = nextTopPoint;
				upperPoint = nextBottomPoint;
				// Rounded to three decimals so a height landing on a range bound matches it within
				// Epsilon in InRange.
				currentHeight = Math.Round(nextTopPoint.Z - nextBottomPoint.Z, 3);

				if (!InRange(startHeight, endHeight, currentHeight, Math.Sign(lineDirection.Y) == -1))
				{
					currentWallIndex++;
				}

			} while (((1 - pos < Epsilon.Value) == false) && currentWallIndex != walls.Count);
		}

		/// <summary>
		/// Half-open test: a value within Epsilon of endRange is out, and when descending so is one
		/// near startRange. With a range of 1000 to 2000, 2000 is out, and 1000 is in only when
		/// ascending.
		/// </summary>
		private static bool InRange(double startRange, double endRange, double value, bool descending)
		{
			if (descending && Math.Abs(value - startRange) < Epsilon.Value)
				return false;

			if (Math.Abs(value - endRange) < Epsilon.Value)
				return false;

			return value >= startRange && value < endRange;
		}
		#endregion Methods
	}
}
