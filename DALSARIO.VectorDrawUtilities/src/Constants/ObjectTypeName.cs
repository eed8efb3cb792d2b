/*
 * Holds the type name strings of drawing objects as constants.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public static class ObjectTypeName
	{
		public const string VDPOLYLINE	= "vdPolyline";
		public const string VDLINE		= "vdLine";
		public const string VDARC		= "vdArc";
		public const string VDCIRCLE    = "vdCircle";
		public const string VDMTEXT		= "vdMText";
		public const string VDTEXT		= "vdText";
		public const string VDATTRIB	= "vdAttrib";
		public const string VDELLIPSE	= "vdEllipse";
		public const string VDRECT		= "vdRect";
		public const string VDIMAGE		= "vdImage";
		public const string VDINSERT	= "vdInsert";
		public const string VDDIMENSION = "vdDimension";
		public const string VDPOINT		= "vdPoint";
		public const string VDPOLYFACE	= "vdPolyface";
		public const string VDPOLYHATCH	= "vdPolyhatch";
		public const string VD3DFACE	= "vd3DFace";
		public const string VDVIEWPORT	= "vdViewport";
		/// <summary>
		/// VDXYZ and VDXYZLIST are spelled in upper case, unlike the vd-prefixed names above, so a
		/// case-sensitive match needs this exact spelling.
		/// </summary>
		public const string VDXYZ		= "VDXYZ";
		public const string VDXYZLIST	= "VDXYZLIST";
		/// <summary>
		/// These two hold values that start with VDDIM_ rather than object type names, and the NONE
		/// constant holds VDDIM_NONE, not an empty string.
		/// </summary>
		public const string DEFAULTARROW= "VDDIM_DEFAULT";
		public const string NONE		= "VDDIM_NONE";
	}
}
