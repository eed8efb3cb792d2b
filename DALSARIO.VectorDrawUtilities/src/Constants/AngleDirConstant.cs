/*
 * Gives the two angle directions as integer codes: counter-clockwise is 0 and clockwise is 1.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum AngleDirConstant 
				{	CCW		 = 0, 
					Clockwise= 1
				} ;
}
