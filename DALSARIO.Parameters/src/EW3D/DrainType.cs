/*
 * Selects the EW3D berm drain kind, with display names taken from NameConstants.
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D
{
	public enum DrainType
	{
		[OverrideName(NameConstants.VShapedBermDrain)] VShape,
		[OverrideName(NameConstants.NoBermDrain)] Flat,
		None,
	}
}
