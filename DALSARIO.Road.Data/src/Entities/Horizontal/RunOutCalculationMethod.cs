/*
 * Whether run-out is entered by the user or calculated automatically, each with a display label.
 */
using System.ComponentModel;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
	public enum RunOutCalculationMethod
	{
		[Description("User Defined")]
		UserDefined,
		[Description("Auto Calculate")]
		AutoCalculate
	}


}
