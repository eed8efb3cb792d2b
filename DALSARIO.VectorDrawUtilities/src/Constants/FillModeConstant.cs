/*
 * Codes how a shape is filled, with no-outline variants of the hatch and image modes.
 */
using System;

namespace DALSARIO.VectorDrawUtilities.Constants
{
	[Serializable]
	public enum FillModeConstant
				{	None					= 0,
					Solid					= 1,
					HatchBDiagonal			= 2,
					HatchCross	            = 3,
					HatchDiagCross          = 4,
					HatchFDiagonal	        = 5,
					HatchHorizontal	        = 6,
					HatchVertical           = 7,
					Image					= 8,
					SingleHatch				= 9,
					DoubleHatch				= 10,
					/// <summary>
					/// Unknown shares the value 10 with DoubleHatch, so the two compare equal.
					/// </summary>
					Unknown					= 10,
					HatchBlock				= 11,
					/// <summary>
					/// Each no-outline value is its outlined value plus 64; for example,
					/// HatchBDiagonal 2 gives 66.
					/// </summary>
					HatchBDiagonalNoOutline			= 66,
					HatchCrossNoOutline				= 67,
					HatchDiagCrossNoOutline			= 68,
					HatchFDiagonalNoOutline			= 69,
					HatchHorizontalNoOutline		= 70,
					HatchVerticalNoOutline			= 71,
					ImageNoOutline					= 72,
					SingleHatchNoOutline			= 73,
					DoubleHatchNoOutline			= 74,
					HatchBlockNoOutline				= 75
				} ;
}
