/*
 * Codes point marker styles as combinable flags.
 */
using System;

namespace DALSARIO.VectorDrawUtilities.Constants
{
	[Flags]
	public enum PointStyleConstant
	{
					/// <summary>
					/// The low part, 0 to 4, picks the base mark, and 32 and 64 add the Round and
					/// Square variants; for example, ptRoundSquareCross 99 is 32 + 64 + 3.
					/// </summary>
					ptDot				= 0,
					ptBlank				= 1,
					ptPlus				= 2,
					ptCross				= 3,
					ptVertical			= 4,
					ptRoundDot			= 32,
					ptRoundBlank		= 33,
					ptRoundPlus			= 34,
					ptRoundCross		= 35,
					ptRoundVertical		= 36,
					ptSquareDot			= 64,
					ptSquareBlank		= 65,
					ptSquarePlus		= 66,
					ptSquareCross		= 67,
					ptSquareVertical	= 68,
					ptRoundSquareDot		= 96,
					ptRoundSquareBlank		= 97,
					ptRoundSquarePlus		= 98,
					ptRoundSquareCross		= 99,
					ptRoundSquareVertical	= 100
				};
}
