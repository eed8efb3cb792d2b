/*
 * Maps report text styles between the old ReportTextStyle and the newer TextStyle in each
 * direction, converting colours between the System.Drawing and WPF media types through
 * ColorConversion.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Compatibility
{
    public class TextStyleConverter
    {
        /// <summary>
        /// Convert and ReverseConvert handle the same eight fields, so a field added to one needs
        /// adding to the other for styles to survive a round trip.
        /// </summary>
        public void Convert(ReportTextStyle oldStyle, TextStyle newStyle)
        {
            newStyle.AllCaps = oldStyle.IsCapital;
            newStyle.Bold = oldStyle.IsBold;
            newStyle.Color = Utilities.ColorConversion.ToMediaColor(oldStyle.TextColor);
            newStyle.FontName = oldStyle.Font;
            newStyle.FontSize = oldStyle.Size;
            newStyle.HorizontalAlignment = oldStyle.Justify;
            newStyle.Italic = oldStyle.IsItalic;
            newStyle.Underline = oldStyle.IsUnderline;
        }

        /// <summary>
        /// The old style keeps whole sizes, so a fractional FontSize is cut to a whole number.
        /// </summary>
        public void ReverseConvert(ReportTextStyle oldStyle, TextStyle newStyle)
        {
            oldStyle.IsCapital = newStyle.AllCaps;
            oldStyle.IsBold = newStyle.Bold;
            oldStyle.TextColor = Utilities.ColorConversion.ToSystemColor(newStyle.Color);
            oldStyle.Font = newStyle.FontName;
            oldStyle.Size = (int)newStyle.FontSize;
            oldStyle.Justify = newStyle.HorizontalAlignment;
            oldStyle.IsItalic = newStyle.Italic;
            oldStyle.IsUnderline = newStyle.Underline;
        }
    }
}
