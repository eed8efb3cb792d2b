/*
 * Codes which operands an intersection may extend; ExtendBoth 3 equals ExtendThis 1 plus ExtendArg
 * 2.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum IntersectOptionsConstant 
				{	OnBothOperands	= 0, 
					ExtendThis		= 1,
					ExtendArg		= 2,
					ExtendBoth		= 3
				} ;
}
