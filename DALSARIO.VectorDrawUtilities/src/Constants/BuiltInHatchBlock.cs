/*
 * Holds the names of the built-in pattern hatches as string constants, so code can set a hatch
 * block name without typing the literal. The 53 names match the HatchPattern entries from ANGLE to
 * ZIGZAG, in the same alphabetical order. A HatchPattern name becomes one of these strings when
 * its __dash__ part is replaced by a hyphen, so AR__dash__B816 becomes AR-B816.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
    /// <summary>
    /// The class is sealed and holds only constants, but it is not static, so it can still be
    /// instantiated; an instance carries no data.
    /// </summary>
    public sealed class BuiltInHatchBlock
    {
        public const string ANGLE		= "ANGLE";
        public const string ANSI31		= "ANSI31";
        public const string ANSI32		= "ANSI32";
        public const string ANSI33		= "ANSI33";
        public const string ANSI34		= "ANSI34";
        public const string ANSI35		= "ANSI35";
        public const string ANSI36		= "ANSI36";
        public const string ANSI37		= "ANSI37";
        public const string ANSI38		= "ANSI38";
        /// <summary>
        /// These AR_ identifiers use an underscore because a hyphen is not allowed in a C# name.
        /// Their string values keep the hyphen, so for these eleven entries the constant name and
        /// its value differ.
        /// </summary>
        public const string AR_B816		= "AR-B816";
        public const string AR_B816C	= "AR-B816C";
        public const string AR_B88		= "AR-B88";
        public const string AR_BRELM	= "AR-BRELM";
        public const string AR_BRSTD	= "AR-BRSTD";
        public const string AR_CONC		= "AR-CONC";
        public const string AR_HBONE	= "AR-HBONE";
        public const string AR_PARQ1	= "AR-PARQ1";
        public const string AR_RROOF	= "AR-RROOF";
        public const string AR_RSHKE	= "AR-RSHKE";
        public const string AR_SAND		= "AR-SAND";
        public const string BOX			= "BOX";
        public const string BRASS		= "BRASS";
        public const string BRICK		= "BRICK";
        public const string BRSTONE		= "BRSTONE";
        public const string CLAY		= "CLAY";
        public const string CORK		= "CORK";
        public const string CROSS		= "CROSS";
        public const string DASH		= "DASH";
        public const string DOLMIT		= "DOLMIT";
        public const string DOTS		= "DOTS";
        public const string EARTH		= "EARTH";
        public const string ESCHER		= "ESCHER";
        public const string FLEX		= "FLEX";
        public const string GRASS		= "GRASS";
        public const string GRATE		= "GRATE";
        public const string HEX			= "HEX";
        public const string HONEY		= "HONEY";
        public const string HOUND		= "HOUND";
        public const string INSUL		= "INSUL";
        public const string LINE		= "LINE";
        public const string MUDST		= "MUDST";
        public const string NET			= "NET";
        public const string NET3		= "NET3";
        public const string PLAST		= "PLAST";
        public const string PLASTI		= "PLASTI";
        public const string SACNCR		= "SACNCR";
        public const string SQUARE		= "SQUARE";
        public const string STARS		= "STARS";
        public const string STEEL		= "STEEL";
        public const string SWAMP		= "SWAMP";
        public const string TRANS		= "TRANS";
        public const string TRIANG		= "TRIANG";
        public const string ZIGZAG		= "ZIGZAG";
    }
}
