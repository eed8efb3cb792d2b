/*
 * Draws kerb and drain details at each road side that has a drain reserve, left first, then right.
 * For each side it reads the reserve point at the chainage and the kerb and drain dimensions
 * chosen by the context, passes them to the inherited DrawKerbDrain, and yields that method's
 * geometries.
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
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class InputKerbDrainDrawer : BaseKerbDrainDrawer, ICutSectionDrawer<RoadDrawingContext>
	{
		public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
		{
			var geometries = new List<VGeometry>();
			var roadString = context.RoadString;
			var ch = context.Chainage;
			var canvas = context.Canvas;

			var segments = context.SegmentList;
			if (roadString.HasDrainReserve(true))
			{
				var pt = roadString.GetDrainReservePoint(ch, true);
				var kerb = context.GetKerb(true);
				var drain = context.GetDrain(true);
				// Both reserve coordinates are scaled by 1000 and the left X is negated, so a
				// reserve X of 3.5 becomes -3500; the true flag selects the left side.
				foreach (var geom in DrawKerbDrain(-pt.X * 1000, pt.Y * 1000, true, context.KerbDrainLayerInfo.KerbOn, kerb , drain, canvas, segments))
					yield return geom;
			}
			if (roadString.HasDrainReserve(false))
			{
				var pt = roadString.GetDrainReservePoint(ch, false);
				var kerb = context.GetKerb(false);
				var drain = context.GetDrain(false);
				foreach (var geom in DrawKerbDrain(pt.X * 1000, pt.Y * 1000, false, context.KerbDrainLayerInfo.KerbOn, kerb, drain, canvas, segments))
					yield return geom;
			}
		}
	}
}
