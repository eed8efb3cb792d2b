/*
 * Switches pen caps off with 0 or on with 1.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum PenCapsConstant
				{	Off = 0,
					On  = 1
				};
}
