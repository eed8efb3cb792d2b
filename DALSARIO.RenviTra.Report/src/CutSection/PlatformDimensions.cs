/*
 * Defines a dimension range, a span from From to To with optional intermediate points and a Type
 * label. It also defines a drawer that dimensions platform sections laid end to end from
 * context.Left. Each named section gets a dimension and a height leader at its start. An overall
 * dimension one row higher then runs from the first named start to the last named end, with a
 * leader at that end. Leader heights come from stabbing the Platform segments at an x.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.EW3D.EWReport;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class DimensionRange
	{
		public PointD From { get; set; }
		public PointD To { get; set; }
		public IEnumerable<PointD> Intermediate { get; set; } = Enumerable.Empty<PointD>();
		public string Type { get; set; }
		/// <summary>
		/// Rebuilt on every read: From, then the intermediates, then To, with duplicate points
		/// removed.
		/// </summary>
		public List<PointD> AllPoints
		{
			get
			{
				var points = new List<PointD>();
				points.Add(From);
				points.AddRange(Intermediate);
				points.Add(To);
				return points.Distinct().ToList();
			}
		}
	}
	public class PlatformDimensionsDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
	{
		public IEnumerable<VGeometry> Draw(DrawingContext context)
		{
			List<VGeometry> returnList = new List<VGeometry>();
			double distFromTerrain = context.TextLayers[TextLayerEnum.Dimension].TextHeight * 1.5 + 500;
			double y1 = context.Top + distFromTerrain;

			var plaSections = context.PlatformTerrainSections;
			var canvas = context.Canvas;

			var left = context.Left;

			double? platKoteFirst = null;
			double? platKoteLast = null;
			for (int x = 0; x < plaSections.Count; x++)
			{
				// The start comes from the inherited length helper called with the previous index,
				// which is -1 for the first section. The end adds the summed lengths of this
				// section's platform lines.
				var dimStart = GetCurrPlatformLength(plaSections, x - 1) + left;
				var dimEnd = dimStart + plaSections[x].PlatformLines.Sum(pl => ((LineD)pl).Length);
				// Sections without a name still advance the position but get no dimension or
				// leader.
				if (!string.IsNullOrEmpty(plaSections[x].PlatformName))
				{
					if (platKoteFirst == null) platKoteFirst = dimStart;
					platKoteLast = dimEnd;
					returnList.Add(DimensionDrawerHelper.CreateDim(dimStart, dimEnd, y1, canvas));

					double? platHeight = GetPlatformHeight(dimStart, context.SegmentList);
					if(platHeight != null)
						returnList.Add(DimensionDrawerHelper.CreateLine(dimStart, y1 + distFromTerrain * 0.75, platHeight.Value, canvas));
				}
			}

			if(platKoteFirst != null && platKoteLast != null)
			{
				// The overall dimension sits one full offset above the per-section row.
				returnList.Add(DimensionDrawerHelper.CreateDim(platKoteFirst.Value, platKoteLast.Value, y1 + distFromTerrain, canvas));

				double? platHeight = GetPlatformHeight(platKoteLast.Value, context.SegmentList);
				if(platHeight != null)
					returnList.Add(DimensionDrawerHelper.CreateLine(platKoteLast.Value, y1 + distFromTerrain * 0.75, platHeight.Value, canvas));
			}

			return returnList;
		}

		/// <summary>
		/// Returns the first Platform value stabbed at x, or null when none covers x, in which case
		/// the caller draws no leader.
		/// </summary>
		private double? GetPlatformHeight(double x, SegmentList segments)
		{
			var iList = segments.Stab(x, SegmentList.SegmentType.Platform);
			if(iList.Any())
				return iList.First();
			return null;
		}
	}
}
