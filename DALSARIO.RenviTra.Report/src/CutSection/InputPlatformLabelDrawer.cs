/*
 * Labels the road profile by yielding one aligned dimension per range, drawn 500 above context.Top
 * and carrying the range's Type text on the dimension layer. Nothing is yielded once the chainage
 * reaches the road length.
 */
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection
{
	public class InputPlatformLabelDrawer : ICutSectionDrawer<RoadDrawingContext>
	{
		public readonly RoadProfile _rp;

		public InputPlatformLabelDrawer(RoadProfile rProfile)
		{
			_rp = rProfile;
		}
		public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
		{
			int interval = 500;
			double y1 = context.Top + interval;
			var canvas = context.Canvas;
			var rs = context.RoadString;
			var ch = context.Chainage;
			
			if(ch >= rs.Length) yield break;

			
			foreach (var dim in _rp.GetProfile())
			{
				// Only the X of From and To is used; intermediate points and Y values do not
				// affect the label.
				var l1 = new LineD(dim.From.X, y1, dim.To.X, y1);
				yield return canvas.CreateDimAligned(l1, dim.Type, TextLayerEnum.Dimension);
			}
		}
	}
}
