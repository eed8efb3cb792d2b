/*
 * Lets code reach a drawing's document, active pen style, background color and bounding box
 * through one interface.
 */
using System;
using System.Drawing;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.Geometry;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Interface
{
	public interface IVDraw
	{	
		vdDocument Doc { get; set; }
		PenStyleConstant ActivePenStyle { get; set; }
		Color BackColorEx { get; set; }
		Box GetBoundBox(Boolean onlyVisible, Boolean recalculate);
 
	}
}
