/*
 * Codes pen styles: basic dash patterns, named line types and inherited styles.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum PenStyleConstant
	{
					/// <summary>
					/// ByLayer 999 and ByBlock 998 are listed first but have the highest values.
					/// </summary>
					ByLayer = 999, 
					ByBlock = 998,
					Solid		= 0,
					Dash		= 1,
					Dot			= 2,
					DashDot		= 3,
					DashDotDot	= 4,
					Invisible	= 5,
					/// <summary>
					/// The named line types run from 100 to 123, well apart from the basic styles 0
					/// to 5.
					/// </summary>
					CENTER = 100,
					DASHDOT = 101,
					DASHED = 102,
					HIDDEN = 103,
					HIDDEN2 = 104,
					BORDER = 105,
					BORDER2 = 106,
					BORDERX2 = 107,
					CENTER2 = 108,
					CENTERX2 = 109,
					DASHDOT2 = 110,
					DASHDOTX2 = 111,
					DASHED2 = 112,
					DASHEDX2 = 113,
					DIVIDE = 114,
					DIVIDE2 = 115,
					DIVIDEX2 = 116,
					DOT = 117,
					DOT2 = 118,
					DOTX2 = 119,
					HIDDENX2 = 120,
					PHANTOM = 121,
					PHANTOM2 = 122,
					PHANTOMX2 = 123
	};
}
