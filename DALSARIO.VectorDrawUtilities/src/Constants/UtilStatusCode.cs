/*
 * Reports the outcome of a utility call; CANCEL is 0, so an unset value reads as cancelled.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum UtilStatusCode
	{
		SUCCESS=1,
		CANCEL=0,
		OTHER=2
	}
}
