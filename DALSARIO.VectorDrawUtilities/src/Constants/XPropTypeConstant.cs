/*
 * Codes extended property value types with numeric group codes.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum XPropTypeConstant
					{	STRING		= 1000,
						BINDATA		= 1004,
						OBJHANDLE	= 1005,
						POINT		= 1010,
						WORLDPOS	= 1011,
						WORLDDISP	= 1012,
						WORLDDIR	= 1013,
						REAL		= 1040,
						DIST		= 1041,
						SCALE		= 1042,
						INTEGER		= 1070,
						LONG		= 1071,
						/// <summary>
						/// NULL is 0, well below the other codes, and is the default of an unset
						/// value.
						/// </summary>
						NULL		= 0
					};

}
