/*
 * Codes mouse cursor shapes as 16-bit short values.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum MouseCursorEnum : short
							{
								DEFAULT			= 0,
								ARROW			= 1,
								CROSS			= 2,
								IBEAM			= 3,
								/// <summary>
								/// No member has the value 4; the numbering jumps from IBEAM 3 to
								/// SIZE 5.
								/// </summary>
								SIZE			= 5,
								SIZENESW		= 6,
								SIZENS			= 7,
								SIZENWSE		= 8,
								SIZEWE			= 9,
								UPARROW		    = 10,
								WAIT			= 11,
								NO				= 12,
								APPSTARTING 	= 13,
								HAND			= 14,
								SIZEALL			= 15
							}
}
