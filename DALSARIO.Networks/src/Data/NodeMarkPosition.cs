/*
 * Places a node's mark at one of nine anchors in a three-by-three grid, with top, middle and
 * bottom rows and left, centre and right columns. The members are listed row by row from TopLeft
 * to BottomRight, and Description gives the display text.
 */
using DALSARIO.Utilities.Converter;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum NodeMarkPosition
    {
        [Description("Top Left")]
        TopLeft,
        [Description("Top Center")]
        TopCenter,
        [Description("Top Right")]
        TopRight,
        [Description("Middle Left")]
        MiddleLeft,
        [Description("Center")]
        Center,
        [Description("Middle Right")]
        MiddleRight,
        [Description("Bottom Left")]
        BottomLeft,
        [Description("Bottom Center")]
        BottomCenter,
        [Description("Bottom Right")]
        BottomRight
    }
}
