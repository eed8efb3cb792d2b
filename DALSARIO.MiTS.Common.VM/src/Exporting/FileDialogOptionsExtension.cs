/*
 * Extension methods that set up a file dialog's filter index from the chosen export format,
 * passing a display string and an extension to FileDialogOptions.InitFilterIndex. Excel, drawing
 * and document formats supply these through their GetString and GetExtension helpers. Image and
 * chart formats pass the enum name for both, so the enum member name itself becomes the file
 * extension.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public static class FileDialogOptionsExtension
    {
        public static void InitFilterIndex(this FileDialogOptions fileDialogOptions, ExcelFormats excelFormats)
        {
            fileDialogOptions.InitFilterIndex(excelFormats.GetString(), excelFormats.GetExtension());
        }

        public static void InitFilterIndex(this FileDialogOptions fileDialogOptions, EyeshotImageFormats eyeshotImageFormats)
        {
            // The enum name is both the label and the extension here, so renaming an image format
            // member changes the extension the dialog uses.
            fileDialogOptions.InitFilterIndex(eyeshotImageFormats.ToString(), eyeshotImageFormats.ToString());
        }

        public static void InitFilterIndex(this FileDialogOptions fileDialogOptions, ChartFormats chartFormats)
        {
            fileDialogOptions.InitFilterIndex(chartFormats.ToString(), chartFormats.ToString());
        }

        public static void InitFilterIndex(this FileDialogOptions fileDialogOptions, DrawingFormats drawingFormats)
        {
            fileDialogOptions.InitFilterIndex(drawingFormats.GetString(), drawingFormats.GetExtension());
        }

        public static void InitFilterIndex(this FileDialogOptions fileDialogOptions, DocumentFormats documentFormats)
        {
            fileDialogOptions.InitFilterIndex(documentFormats.GetString(), documentFormats.GetExtension());
        }
    }
}
