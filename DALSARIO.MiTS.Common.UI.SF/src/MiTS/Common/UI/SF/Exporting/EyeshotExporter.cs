/*
 * Exports the Design returned by a supplied getter through EyeshortExporterHelper. The save dialog
 * filter is built once, in the constructor, from every EyeshotImageFormats member. The getter is
 * called on each export, so whichever design it returns at that moment is the one written.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Exporting;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class EyeshotExporter: ExporterBase
    {
        private readonly Func<Model> _layoutGetter;
        public override FileDialogOptions SaveDialogOptions { get; }

        public EyeshotExporter(Func<Model> layoutGetter)
        {
            _layoutGetter = layoutGetter;
            SaveDialogOptions = new FileDialogOptions
            {
                Filter = GetAllExtension()
            };
        }

        protected override void ExportingFunc(string file)
        {
            var viewport = _layoutGetter();
            // LoggerProps is dereferenced here without a null check, so it must be set before
            // Export is called.
            EyeshortExporterHelper.Export(viewport, LoggerProps.Logger, file);
        }

        
        private static string[] ExtensionTypes()
        {
            return DALSARIO.Utilities.Utils.EnumUtils.GetValues<EyeshotImageFormats>()
                .Select(format => format.ToString()).ToArray();
        }
        
        
        /// <summary>
        /// Builds a file dialog filter with one entry per format. For members X and Y the result is
        /// "X|*.X|Y|*.Y", with separators placed only between entries.
        /// </summary>
        private static string GetAllExtension()
        {
            string extension = "";

            var types = ExtensionTypes();

            for (int i = 0; i < types.Length; i++)
            {
                var fmt = types[i] + "|*." + types[i];
                if (i != types.Length - 1)
                    fmt += "|";

                extension += fmt;

            }

            return extension;

        }

        public override void Initialize(ExportFormats formats)
        {
            SaveDialogOptions.InitFilterIndex(formats.EyeshotFormats);
        }
    }
}
