/*
 * Numbers the cursors used by input tools, from 0 to 10.
 */
namespace DALSARIO.VectorDrawUtilities.InputTools
{
	public enum CursorEnum
	{
		SurveyorPoint	= 0,
		CutSection		= 1,
		IPPoint			= 2,
		IPLine			= 3,
		IPCurve			= 4,
		SNAPPING		= 5,
		DEFAULT			= 6,
		ARROW			= 7,
		UP				= 8,
		SizeWE			= 9,
		Boundary		= 10
	}
}
