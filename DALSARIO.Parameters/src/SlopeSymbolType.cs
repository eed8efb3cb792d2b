/*
 * Lists slope symbol shapes; StandardLine displays as "Standard Line".
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters
{
	public enum SlopeSymbolType
	{
		Arc,
		Tadpole,
		[OverrideName("Standard Line")] StandardLine
	}
}
