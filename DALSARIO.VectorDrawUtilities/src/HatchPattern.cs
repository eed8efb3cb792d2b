/*
 * Numbers hatch patterns from 0 to 62. Solid, the U patterns and invisible come first, followed by
 * the built-in pattern hatches.
 */
namespace DALSARIO.VectorDrawUtilities
{
    public enum HatchPattern
    {
		SOLID				=  0,
		U1					=  1,
		U2					=  2,
		U10					=  3,
		U20					=  4,
		U10_45				=  5,
		U10_135				=  6,
		U10_90				=  7,
		U10_45_135			=  8,
		INVISIBLE 			=  9,
		/// <summary>
		/// From ANGLE 10 to ZIGZAG 62, the names follow BuiltInHatchBlock in the same order.
		/// </summary>
		ANGLE				=  10,
		ANSI31				=  11,
		ANSI32				=  12,
		ANSI33				=  13,
		ANSI34				=  14,
		ANSI35				=  15,
		ANSI36				=  16,
		ANSI37				=  17,
		ANSI38				=  18,
		/// <summary>
		/// The hyphen in the pattern name is written here as __dash__, so AR__dash__B816
		/// corresponds to the string AR-B816.
		/// </summary>
		AR__dash__B816		=  19,
		AR__dash__B816C		=  20,
		AR__dash__B88		=  21,
		AR__dash__BRELM		=  22,
		AR__dash__BRSTD		=  23,
		AR__dash__CONC		=  24,
		AR__dash__HBONE		=  25,
		AR__dash__PARQ1		=  26,
		AR__dash__RROOF		=  27,
		AR__dash__RSHKE		=  28,
		AR__dash__SAND		=  29,
		BOX					=  30,
		BRASS				=  31,
		BRICK				=  32,
		BRSTONE				=  33,
		CLAY				=  34,
		CORK				=  35,
		CROSS				=  36,
		DASH				=  37,
		DOLMIT				=  38,
		DOTS				=  39,
		EARTH				=  40,
		ESCHER				=  41,
		FLEX				=  42,
		GRASS				=  43,
		GRATE				=  44,
		HEX					=  45,
		HONEY				=  46,
		HOUND				=  47,
		INSUL				=  48,
		LINE				=  49,
		MUDST				=  50,
		NET					=  51,
		NET3				=  52,
		PLAST				=  53,
		PLASTI				=  54,
		SACNCR				=  55,
		SQUARE				=  56,
		STARS				=  57,
		STEEL				=  58,
		SWAMP				=  59,
		TRANS				=  60,
		TRIANG				=  61,
		ZIGZAG				=  62
	};
}
