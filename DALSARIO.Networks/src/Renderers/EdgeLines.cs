/*
 * Holds the polylines drawn for one edge: a centre line plus inner and outer lines on each side.
 * Any of the five may be left unset, and Lines yields only those that are set.
 */
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.Networks.Renderers
{
	public class EdgeLines
	{
		public vdPolyline Center { get; set; }
		public vdPolyline InnerLeft { get; set; }
		public vdPolyline InnerRight { get; set; }
		public vdPolyline OuterLeft { get; set; }
		public vdPolyline OuterRight { get; set; }

		public IEnumerable<vdPolyline> Lines
		{
			get
			{
				return new vdPolyline[] { Center, InnerLeft, InnerRight, OuterLeft, OuterRight }
					.Where(l => l != null);
			}
		}
	}
}
