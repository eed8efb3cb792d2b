/*
 * Holds command strings for view directions, 3D viewpoints and shading modes.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
    public sealed class ViewCommandStrings
    {
		/// <summary>
		/// Each direction maps to a V-prefixed command; for example, IsometricSouthWest is VISW.
		/// </summary>
		public const string Top					= "VTOP";
		public const string Bottom 				= "VBOTTOM";
		public const string Left				= "VLEFT";
		public const string Right 				= "VRIGHT";
		public const string Front				= "VFRONT";
		public const string Back 				= "VBACK";
		public const string IsometricSouthWest	= "VISW";
		public const string IsometricSouthEast	= "VISE";
		public const string IsometricNorthEast	= "VINE";
		public const string IsometricNorthWest	= "VINW";
		/// <summary>
		/// The entries from Render onward switch render, rotation or shading modes instead of
		/// naming a fixed view direction.
		/// </summary>
		public const string Render 				= "RENDER";
		public const string Orbital  			= "VROT";
		public const string Shade 				= "SHADE";
		public const string ShadeAndWire 		= "SHADEON";
		public const string HideBackFace 		= "HIDE";
		public const string Wire 				= "WIRE";
		public const string WorldViewpoint    	= "VWORLD";
		public const string PointAngleViewpoint = "VPOINTANGLE";
	}
}
