/*
 * Names the layers that cut and fill contour drawings use, with a LayerProperties attribute
 * marking CutHeight, FillDepth, PlatformMark and Mesh as the layers that hold text.
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D
{
	/// <summary>
	/// Members take implicit integer values in declaration order, so inserting one shifts the
	/// values of every later member.
	/// </summary>
	public enum CutFillContourLayers
	{
		CutFillGrid,
		CutArea,
		/// <summary>
		/// Only layers marked HasText carry text.
		/// </summary>
		[LayerProperties(LayerProperties.HasText)]
		CutHeight,
		FillArea,
		[LayerProperties(LayerProperties.HasText)]
		FillDepth,

		PlatformCutFill,
		[LayerProperties(LayerProperties.HasText)]
		PlatformMark,

		Boundary,
		CutAreaBoundaryLine,
		FillAreaBoundaryLine,

		[LayerProperties(LayerProperties.HasText)]
		Mesh,
		Area,
		Common,
		ConstructionLine,
		Cut,
		CutBoundary,
		CutOutline,
		CutSquareContour,
		Fill,
		FillBoundary,
		FillOutline,
		FillSquareContour,
		Grid,
		GridLayer,
		NegativeLayer,
		Platform,
		PlatformName,
		PositiveLayer,
		RetainingStructure,
	}
}
