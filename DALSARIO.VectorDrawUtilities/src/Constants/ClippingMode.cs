/*
 * Lists four clipping modes: 0 for difference, 1 for intersection, 2 for exclusive or and 3 for
 * union.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum ClippingMode 
				{	DIFFERENCE	= 0, 
					INTERSECTION= 1,
					XOR			= 2,
					UNION		= 3
				} ;
}
