/*
 * Codes which scrollbars are shown, stored in a short; Both 3 is Horizontal 1 plus Vertical 2.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum ScrollbarConstant : short 
				{	None		= 0, 
					Horizontal	= 1,
					Vertical	= 2,
					Both		= 3
				} ;
}
