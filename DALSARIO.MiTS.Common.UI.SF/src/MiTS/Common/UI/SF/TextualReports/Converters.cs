/*
 * Turns WPF vertical and horizontal alignment values into their Syncfusion DocIO equivalents, so
 * report layout written with WPF alignments can be applied to DocIO documents. Both methods are
 * extension overloads named Convert and pick a result with a switch.
 */
using System.Windows;
using Syncfusion.DocIO.DLS;
using HorizontalAlignment = Syncfusion.DocIO.DLS.HorizontalAlignment;
using VerticalAlignment = Syncfusion.DocIO.DLS.VerticalAlignment;

namespace DALSARIO.MiTS.Common.UI.SF.TextualReports
{
    public static class Converters
    {
        public static VerticalAlignment Convert(this System.Windows.VerticalAlignment alignment)
        {
            switch (alignment)
            {
                case System.Windows.VerticalAlignment.Bottom:
                    return Syncfusion.DocIO.DLS.VerticalAlignment.Bottom;
                // WPF Center becomes DocIO Middle, because DocIO has no vertical Center value.
                case System.Windows.VerticalAlignment.Center:
                    return Syncfusion.DocIO.DLS.VerticalAlignment.Middle;
                case System.Windows.VerticalAlignment.Top:
                    return Syncfusion.DocIO.DLS.VerticalAlignment.Top;
                // Stretch, and any value outside the enum, falls back to Top.
                default:
                    return VerticalAlignment.Top;
            }
        }

        public static HorizontalAlignment Convert(this System.Windows.HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case System.Windows.HorizontalAlignment.Center:
                    return HorizontalAlignment.Center;
                case System.Windows.HorizontalAlignment.Left:
                    return HorizontalAlignment.Left;
                case System.Windows.HorizontalAlignment.Right:
                    return HorizontalAlignment.Right;
                // Stretch has no direct DocIO match and becomes Distribute.
                case System.Windows.HorizontalAlignment.Stretch:
                    return HorizontalAlignment.Distribute;
                default:
                    return HorizontalAlignment.Center;
            }
        }
    }
}
