/*
 * Produces the width dimensions for a road cross-section. It walks the consecutive points of every
 * range in the road profile and clips each pair to the horizontal span covered by the terrain
 * segments. For each pair it yields a dimension plus a vertical leader line that hangs from the
 * dimension row. Results are produced lazily through yield, and nothing is produced once the
 * chainage reaches the road string's length.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class InputDimensionsDrawer : ICutSectionDrawer<RoadDrawingContext>
	{
		private readonly RoadProfile _rp;

		public InputDimensionsDrawer(RoadProfile rp)
		{
			this._rp = rp;
		}
		public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
		{
			// The dimension row sits 1.5 dimension text heights plus 500 above context.Top;
			// leaders start three quarters of that offset above the row.
			double distFromTerrain = context.TextLayers[TextLayerEnum.Dimension].TextHeight * 1.5 + 500;
			double y1 = context.Top + distFromTerrain;

			var canvas = context.Canvas;
			var left = context.Left;
			var rs = context.RoadString;
			var ch = context.Chainage;

			if (ch >= rs.Length) yield break;

			var segmentList = context.SegmentList;
			// With no terrain segments these infinite bounds leave every pair unclipped.
			double minX = double.NegativeInfinity;
			double maxX = double.PositiveInfinity;
			var terrainLines = segmentList.GetSegments(EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Terrain);
			if (terrainLines.Any())
			{
				minX = terrainLines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).Min(p => p.X);
				maxX = terrainLines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).Max(p => p.X);
			}

			PointD? prev = null;
			foreach (var dr in _rp.GetProfile())
			{
				foreach(var pt in dr.AllPoints)
				{
					if (prev != null)
					{
						// A pair is drawn when it overlaps the terrain range.
						if (prev.Value.X < maxX && pt.X > minX)
						{
							// A pair clipped to zero width gets no dimension but still gets its
							// leader. For example, prev.X = -5, pt.X = 0 and minX = 0 give Max 0
							// and Min 0.
							if (Math.Max(prev.Value.X, minX) != Math.Min(pt.X, maxX))
							{
								yield return DimensionDrawerHelper.CreateDim(Math.Max(prev.Value.X, minX), Math.Min(pt.X, maxX), y1, canvas);
							}
							yield return DimensionDrawerHelper.CreateLine(Math.Max(prev.Value.X, minX), y1  + distFromTerrain * 0.75, prev.Value.Y, canvas);
						}
					}

					// A point past maxX clears prev, so the next pair is not drawn. Otherwise prev
					// carries across ranges, so the last point of one range pairs with the first
					// point of the next.
					var add = pt.X <= maxX ? pt : null as PointD?;

					prev = add;
				}
			}

			// Closes the row with a leader at the last point that was kept.
			if (prev != null)
				yield return DimensionDrawerHelper.CreateLine(Math.Max(prev.Value.X, minX), y1 + distFromTerrain * 0.75, prev.Value.Y, canvas);
		}

	}
}
