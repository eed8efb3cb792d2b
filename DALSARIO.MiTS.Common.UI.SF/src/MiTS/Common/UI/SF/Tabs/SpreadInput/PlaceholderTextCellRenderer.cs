/*
 * Renders text cells that show a dimmed hint while they hold no text, and use normal text box
 * rendering otherwise.
 */
using Syncfusion.Windows.Controls.Cells;
using Syncfusion.Windows.Controls.Grid;
using System.Windows;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class PlaceholderTextCellModel : GridCellModel<PlaceholderTextCellRenderer>
    {
        public PlaceholderTextCellModel() : base()
        {

        }
    }

    public class PlaceholderTextCellRenderer : GridCellTextBoxRenderer
    {
        protected override void OnRender(DrawingContext dc, RenderCellArgs rca, GridRenderStyleInfo style)
        {
            // Values that are not strings also count as empty here, so they get the hint instead
            // of their own text.
            if(string.IsNullOrEmpty(style.CellValue as string))
            {
                var margin = style.TextMargins.ToThickness();
                // The text area is narrowed as for normal cells: by the image margin when an image
                // index is set, otherwise by the error info margin.
                margin =
                    style.HasImageIndex
                        ? style.AdjustImageWidthAndHeightToMargin(margin, rca.CellRect.Size)
                        : style.ErrorInfo.AdjustErrorInfoMargin(margin, rca.CellRect.Size);

                var rect = rca.SubtractBorderMargins(rca.CellRect, margin);

                // The hint text is read from CellValue2.
                string text = (string)style.CellValue2;

                // The style and its brush are copied before dimming, so the original foreground
                // stays unchanged. For example, opacity 1.0 becomes 0.6.
                var newStyle = style.Copy();
                newStyle.Foreground = style.Foreground.Clone();
                newStyle.Foreground.Opacity *= 0.6;
                GridTextBoxPaint.DrawText(dc, rect, text, newStyle);
            }
            else
            {
                base.OnRender(dc, rca, style);
            }
        }
    }
}
