/*
 * Writes an SfChart to a file, picking the format only from the extension. A name ending in .pdf
 * (any case) gets a one-page PDF holding the chart rendered as PNG. Any other name gets
 * PNG-encoded bytes, whatever its extension.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.UI.Xaml.Charts;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public static class SfChartExportHelper
    {
        public static void Export(SfChart sfChart, string file)
        {
            // For example "Chart.PDF" takes the PDF path, while "chart.jpg" still receives PNG
            // data, because this check is the only thing that changes the output.
            if (file.EndsWith(".pdf", StringComparison.CurrentCultureIgnoreCase))
            {
                ExportToPDF(sfChart, file);
                return;
            }
            using Stream fs = File.Open(file, FileMode.Create);
            sfChart.Save(fs, new PngBitmapEncoder());
        }

        private static void ExportToPDF(SfChart sfChart, string file)
        {
            PdfDocument pdfDocument = new PdfDocument();
            using (Stream fileStream = new MemoryStream())
            {
                sfChart.Save(fileStream, new PngBitmapEncoder());
                PdfPage page1 = pdfDocument.Pages.Add();
                PdfBitmap img = new PdfBitmap(fileStream);
                // The image is placed at the page origin at the chart's current laid-out size, so
                // a chart with zero ActualWidth or ActualHeight is drawn at zero size.
                page1.Graphics.DrawImage(img, 0, 0, (float)sfChart.ActualWidth, (float)sfChart.ActualHeight);
            }
            pdfDocument.Save(file);
        }
    }
}
