/*
 * Numbers the modules of the suite; None is zero and the others run one to six.
 */
namespace DALSARIO.MiTS.Data
{
	public enum Module
	{
		None		= 0,
		Road		= 1,
		EW			= 2,
		DraNet		= 3,
		LoopWin		= 4,
		SewNet		= 5,
		PondCAD		= 6,
	}
}
