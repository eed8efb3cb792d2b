/*
 * Collects object snap modes, some as OsnapMode library values and the rest as short bit values.
 */
using VectorDraw.Geometry;

namespace DALSARIO.VectorDrawUtilities.Constants
{
    public sealed class OSnapModes
    {
		/// <summary>
		/// These fields are static but not readonly, so the OsnapMode fields can be reassigned at
		/// run time.
		/// </summary>
		public static OsnapMode None 				= OsnapMode.NONE;
		public static OsnapMode EndPoint			= OsnapMode.END;
		/// <summary>
		/// Each short value is a distinct power of two.
		/// </summary>
		public const  short	MidPoint 				= 2;
		public const  short	Center 					= 4;
		public const  short	Insertion				= 8;
		public const  short	Perpendicular			= 16;
		public const  short	Nearest					= 32;
		public static OsnapMode Intersection 		= OsnapMode.INTERS;
		public const  short	ApparentIntersection 	= 64;
		public const  short	Node 					= 128;
		public const  short	Quadrant				= 256;
		public const  short	Tangent					= 512;
	}
}
