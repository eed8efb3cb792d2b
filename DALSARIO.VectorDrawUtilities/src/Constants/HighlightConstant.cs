/*
 * Codes three highlight styles: normal display 0, dotted 1 and invisible 2.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum	HighlightConstant 
				{	ShowNormal	= 0, 
					Dot			= 1,
					Invisible	= 2
				} ;
}
