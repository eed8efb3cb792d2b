/*
 * Declares enumerations for drawing layers: hatch patterns for solid fills, line weights and pen
 * styles. Line weights carry an OverrideName attribute with a text such as "0.13 mm" for each
 * value, and pen styles mix basic styles, named styles and two special markers for By Layer and By
 * Block.
 */
using System.Drawing.Design;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters
{
    #region SolidEnum
    public class SolidEnum
    {
        /// <summary>
        /// No member has an explicit value, so each takes its position in the list: SOLID is 0,
        /// VERTICAL 1 and ZIGZAG 63. Inserting or reordering members changes the number of every
        /// member after the change, so an integer stored earlier would then name a different
        /// pattern.
        /// </summary>
        public enum HatchPattern
        {
            SOLID,
            VERTICAL,
            U1,
            U2,
            U10,
            U20,
            U10_45,
            U10_135,
            U10_90,
            U10_45_135,
            INVISIBLE,
            ANGLE,
            ANSI31,
            ANSI32,
            ANSI33,
            ANSI34,
            ANSI35,
            ANSI36,
            ANSI37,
            ANSI38,
            AR__dash__B816,
            AR__dash__B816C,
            AR__dash__B88,
            AR__dash__BRELM,
            AR__dash__BRSTD,
            AR__dash__CONC,
            AR__dash__HBONE,
            AR__dash__PARQ1,
            AR__dash__RROOF,
            AR__dash__RSHKE,
            AR__dash__SAND,
            BOX,
            BRASS,
            BRICK,
            BRSTONE,
            CLAY,
            CORK,
            CROSS,
            DASH,
            DOLMIT,
            DOTS,
            EARTH,
            ESCHER,
            FLEX,
            GRASS,
            GRATE,
            HEX,
            HONEY,
            HOUND,
            INSUL,
            LINE,
            MUDST,
            NET,
            NET3,
            PLAST,
            PLASTI,
            SACNCR,
            SQUARE,
            STARS,
            STEEL,
            SWAMP,
            TRANS,
            TRIANG,
            ZIGZAG,
        };
    }
    #endregion SolidEnum

    #region LineEnum
    public class LineEnum
    {
        #region LineWeightConstant
        /// <summary>
        /// Each positive value is the weight in hundredths of a millimetre, as its display text
        /// shows: LW_13 = 13 reads "0.13 mm" and LW_211 = 211 reads "2.11 mm". Members are sorted
        /// by their names as text rather than by value, which does not matter because every value
        /// is explicit. The three negative values are not widths but the By Block, By Layer and
        /// document default choices, and LW_0 is zero width.
        /// </summary>
        public enum ConstLineWeight
        {
            [Utilities.Utils.OverrideName("0.00 mm")]
            LW_0 = 0,
            [Utilities.Utils.OverrideName("1.00 mm")]
            LW_100 = 100,
            [Utilities.Utils.OverrideName("1.06 mm")]
            LW_106 = 106,
            [Utilities.Utils.OverrideName("1.20 mm")]
            LW_120 = 120,
            [Utilities.Utils.OverrideName("0.13 mm")]
            LW_13 = 13,
            [Utilities.Utils.OverrideName("1.40 mm")]
            LW_140 = 140,
            [Utilities.Utils.OverrideName("0.15 mm")]
            LW_15 = 15,
            [Utilities.Utils.OverrideName("1.58 mm")]
            LW_158 = 158,
            [Utilities.Utils.OverrideName("0.18 mm")]
            LW_18 = 18,
            [Utilities.Utils.OverrideName("0.20 mm")]
            LW_20 = 20,
            [Utilities.Utils.OverrideName("2.00 mm")]
            LW_200 = 200,
            [Utilities.Utils.OverrideName("2.11 mm")]
            LW_211 = 211,
            [Utilities.Utils.OverrideName("0.25 mm")]
            LW_25 = 25,
            [Utilities.Utils.OverrideName("0.30 mm")]
            LW_30 = 30,
            [Utilities.Utils.OverrideName("0.35 mm")]
            LW_35 = 35,
            [Utilities.Utils.OverrideName("0.40 mm")]
            LW_40 = 40,
            [Utilities.Utils.OverrideName("0.05 mm")]
            LW_5 = 5,
            [Utilities.Utils.OverrideName("0.50 mm")]
            LW_50 = 50,
            [Utilities.Utils.OverrideName("0.53 mm")]
            LW_53 = 53,
            [Utilities.Utils.OverrideName("0.60 mm")]
            LW_60 = 60,
            [Utilities.Utils.OverrideName("0.70 mm")]
            LW_70 = 70,
            [Utilities.Utils.OverrideName("0.80 mm")]
            LW_80 = 80,
            [Utilities.Utils.OverrideName("0.09 mm")]
            LW_9 = 9,
            [Utilities.Utils.OverrideName("0.90 mm")]
            LW_90 = 90,
            [Utilities.Utils.OverrideName("By Block")]
            LW_BYBLOCK = -2,
            [Utilities.Utils.OverrideName("By Layer")]
            LW_BYLAYER = -1,
            [Utilities.Utils.OverrideName("Default")]
            LW_DOCUMENTDEFAULT = -3,
        }
        #endregion LineWeightConstant

        #region ConstLineStyleName
        /// <summary>
        /// Values fall in three ranges: 0 to 5 for the basic styles, 100 to 123 for the named
        /// styles, and 0x3E6 (998) and 0x3E7 (999) for the two markers, placed above both other
        /// ranges so they match no real style.
        /// </summary>
        public enum PenStyleConstant
        {
            //Workaround value to indicate special style
            ByLayer = 0x3E7,
            ByBlock = 0x3E6,

            //Standard pen style
            Solid = 0,
            Dash = 1,
            Dot = 2,
            DashDot = 3,
            DashDotDot = 4,

            //No visible border
            Invisible = 5,

            /// <summary>
            /// Named styles count up by one from 100, one value per member, ending with PHANTOMX2
            /// at 123.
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
            PHANTOMX2 = 123,
        }
        #endregion ConstLineStyleName
    }
    #endregion LineEnum
}
