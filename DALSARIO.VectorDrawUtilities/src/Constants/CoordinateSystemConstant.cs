/*
 * Codes three coordinate systems as plain int constants from 0 to 2 rather than as an enum.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
    public sealed class CoordinateSystemConstant
    {
		public const int WCS = 0;
		public const int CCS = 1;
		public const int DCS = 2;
	}
}
