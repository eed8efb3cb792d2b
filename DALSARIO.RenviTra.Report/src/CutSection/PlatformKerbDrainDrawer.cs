/*
 * Places kerb and drain drawings on a section built from platform segments. It walks every
 * segment's metadata in order and advances an x cursor from context.Left by each segment's terrain
 * length. Each terrain end is compared, as a distance, with the road's adjusted-line point at the
 * chainage. The walk switches sides on the first distance that exceeds the previous one. Before
 * the switch, a segment whose distance matches the left reserve offset gets the left drawing.
 * After it, a segment whose start distance matches the right offset gets the right drawing, with
 * its height taken from the previous section. Each side is drawn at most once.
 */
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class PlatformKerbDrainDrawer : BaseKerbDrainDrawer, ICutSectionDrawer<RoadDrawingContext>
	{
		public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
		{
			var geometries = new List<VGeometry>();
			var roadString = context.RoadString;
			var ch = context.Chainage;
			var plSections = context.PlatformTerrainSections;
			var left = context.Left;
			var canvas = context.Canvas;

			bool drawDrainLeft = roadString.HasDrainReserve(true);
			bool drawDrainRight = roadString.HasDrainReserve(false);
			// With no drain reserve on either side, the empty list is returned.
			if (!drawDrainLeft && !drawDrainRight) return geometries;

			// thresh holds the previous distance and starts infinite so the first segment never
			// triggers the switch. Distances 8, 5, 2, 3 set isLeft at 3, and it then stays set.
			double thresh = double.PositiveInfinity;
			bool isLeft = false;
			var plSegmentCount = plSections.Count;
			var segments = context.SegmentList;
			for (int x = 0; x < plSegmentCount; x ++)
			{
				var platSection = plSections[x];
				//Used to indicate if we are left/right side since x = 0 is not always in the middle
				for (int y = 0; y < platSection.MetaData.Values.Count; y++)
				{

					var metadata = platSection.MetaData.Values.ElementAt(y);

					// The unscaled length advances the cursor; the copies divided by 1000 are the
					// ones compared with road-string values.
					var platformLength = ((PointD)metadata.TerrainStart).Distance((PointD)metadata.TerrainEnd);

					var terrainStart = metadata.TerrainStart.ToPointD() / 1000;
					var terrainEnd = metadata.TerrainEnd.ToPointD() / 1000;
					var road = roadString.GetPointOnAdjustedLine(ch);

					double dist = terrainEnd.Distance(road);
					if (!isLeft)
					{
						if (dist > thresh)
							isLeft = true;
						thresh = dist;
					}
					// The right reserve X is negated here so both offsets can be compared with
					// positive distances.
					var rightx = -roadString.GetDrainReservePoint(ch, false).X;
					var leftx = roadString.GetDrainReservePoint(ch, true).X;
					bool found = !isLeft;
				    
					// The 0.1 tolerance means a distance of 3.46 matches a left offset of 3.5.
					if (found && drawDrainLeft && Math.Abs(dist - leftx) < 0.1)
					{
						var kerb = context.GetKerb(true);
						var drain = context.GetDrain(true);

						geometries.AddRange(DrawLeft(left + platformLength, metadata, context.KerbDrainLayerInfo.KerbOn, kerb, drain, canvas, segments));
						drawDrainLeft = false;
					}
					// The condition x > 0 is required because the right drawing reads the previous
					// section plSections[x - 1].
					if (isLeft && x > 0 && drawDrainRight && Math.Abs(road.Distance(terrainStart) - rightx) < 0.1)
					{
						var kerb = context.GetKerb(false);
						var drain = context.GetDrain(false);

						var metadata1 = plSections[x - 1];

						geometries.AddRange(DrawRight(metadata1, left, metadata, context.KerbDrainLayerInfo.KerbOn, kerb, drain, canvas, segments));
						drawDrainRight = false;
					}
					// The cursor advances after both checks, so the left drawing is placed at the
					// end of the current segment.
					left += platformLength;
				}
			}

			return geometries;
		}
		
		/// <summary>
		/// Both branches give PlatformEnd.Z. Terrain 12 with platform 10 takes Min and gives 10;
		/// terrain 8 with platform 10 takes Max and also gives 10.
		/// </summary>
		private IEnumerable<VGeometry> DrawLeft(double X, PlatformSegmentInfo segment, bool isKerbOn, IKerbDimension kerbs, IDrainDimension drains, CutSectionViewBare canvas, SegmentList segments)
		{
			double c1b = segment.TerrainEnd.Z > segment.PlatformEnd.Z
			? Math.Min(segment.TerrainEnd.Z, segment.PlatformEnd.Z)
			: Math.Max(segment.TerrainEnd.Z, segment.PlatformEnd.Z);

			return DrawKerbDrain(X, c1b, true, isKerbOn, kerbs, drains, canvas, segments);
		}

		/// <summary>
		/// Height comes from the first metadata entry of the given section. For non-terrain entries
		/// it takes the maximum of an end or start pair when the platform end is not below the
		/// terrain end, and the minimum otherwise; the pair is chosen by comparing that entry's
		/// platform end with the segment's platform start.
		/// </summary>
		private IEnumerable<VGeometry> DrawRight(PlatformTerrainSection section, double X, PlatformSegmentInfo segment, bool isKerbOn, IKerbDimension kerbs, IDrainDimension drains, CutSectionViewBare canvas, SegmentList segments)
		{
			var metadata = section.MetaData.Values.ToList()[0];
			double c1b;
			if (metadata.Type != EW3D.EWReport.CutSection.SegmentType.Terrain)
			{
				var terraindown = metadata.PlatformEnd.Z < metadata.TerrainEnd.Z;
				if (!terraindown)
				{
					c1b = metadata.PlatformEnd.Z > segment.PlatformStart.Z
					? Math.Max(metadata.TerrainEnd.Z, metadata.PlatformEnd.Z)
					: Math.Max(metadata.TerrainStart.Z, metadata.PlatformStart.Z);
				}
				else
				{
					c1b = metadata.PlatformEnd.Z < segment.PlatformStart.Z
					? Math.Min(metadata.TerrainEnd.Z, metadata.PlatformEnd.Z)
					: Math.Min(metadata.TerrainStart.Z, metadata.PlatformStart.Z);
				}
			}
			else
			{
				// Terrain entries use the Z of the last platform line longer than 1e-8; Last()
				// throws if there is no such line.
				c1b = section.PlatformLines.Where(line1 => line1.Length > 0.00000001).ToList().Last().EndPoint.Z;
			}
			return DrawKerbDrain(X, c1b, false, isKerbOn, kerbs, drains, canvas, segments);
		}
	}
}
