/*
 * Codes how dimension text is rotated and placed vertically, and lists the default dimension
 * kinds.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum DimTextHorizontalRotation	{	
						Align			= 0,
						Horizontal		= 1
					};
	public enum DimTextVerticalJustification {
						Centre			= 0,
						Above			= 1
					};
	public enum DimensionType 
							{	RotatedDefault	= 0,
								AlignedDefault	= 1,
								/// <summary>
								/// No member has the value 2, so casting 2 gives an unnamed
								/// DimensionType.
								/// </summary>
								DiameterDefault	= 3,
								RadialDefault	= 4,
								AngularDefault	= 5
							};
}
