/*
 * Offers chart formats to a save dialog and hands the chosen path to SfChartExportHelper. The
 * dialog filter is built once, in the constructor, from the static property names of
 * System.Drawing.Imaging.ImageFormat minus a fixed exclusion list, plus "pdf". The chart itself is
 * fetched through the getter only when an export runs, so the getter must return a live chart at
 * that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Various;
using Syncfusion.UI.Xaml.Charts;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class SfChartExporter : ExporterBase
    {
        private readonly Func<SfChart> _sfChartGetter;
        public override FileDialogOptions SaveDialogOptions { get; }
        public SfChartExporter(Func<SfChart> sfCharterGetter)
        {
            _sfChartGetter = sfCharterGetter;
            SaveDialogOptions = new FileDialogOptions
            {
                Filter = GetAllExtension()
            };
        }

        private static string[] ExtensionTypes()
        {
            IEnumerable<string> alpha = typeof(ImageFormat).GetProperties().Select(prop => prop.Name).Except(new List<string> { "Guid", "MemoryBmp", "Wmf", "Icon", "Emf", "Exif" });

            return alpha.Concat(new List<string> { "pdf" }).ToArray();
        }

        private static string GetAllExtension()
        {
            string result = "";
            string[] names = ExtensionTypes();
            for (int i = 0; i < names.Length; i++)
            {
                // Each name becomes a label|pattern pair, for example "Png|*.Png", and the pairs
                // are joined by '|' with no trailing separator, which is the file dialog filter
                // syntax.
                string val = names[i] + "|*." + names[i];
                if (i != names.Length - 1)
                    val += "|";

                result += val;
            }

            return result;
        }

        public override void Initialize(ExportFormats formats)
        {
            SaveDialogOptions.InitFilterIndex(formats.ChartFormat);
        }

        protected override void ExportingFunc(string file)
        {
            SfChart sfChart = _sfChartGetter();
            SfChartExportHelper.Export(sfChart, file);
        }
    }
}
