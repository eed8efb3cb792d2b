/*
 * Renders a SimpleOutputDrawingVM into a fresh off-screen VectorDraw document and writes that
 * document through VDrawExporter. Each of the view model's renderers is converted to an
 * IDocumentExtension, made synchronous and attached to the new document. BeforeExporting, the
 * export and AfterExporting then run in that order, and the renderers are detached before the
 * component is disposed. Initialize must be called first so that the stored formats reach the
 * exporter.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Tabs;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Exporting
{
    public class SimpleDrawingBatchExporter : IBatchExporter
    {
        private readonly SimpleOutputDrawingVM _vm;
        private readonly IValueConverter _rendererConverter;
        private ExportFormats _formats;

        public SimpleDrawingBatchExporter(SimpleOutputDrawingVM vm, IValueConverter rendererConverter)
        {
            _vm = vm;
            _rendererConverter = rendererConverter;
        }
        
        public void Export(string file)
        {
            using vdDocumentComponent component = new vdDocumentComponent();
            var renderers = _vm.Renderers.Select(r => (IDocumentExtension)_rendererConverter.Convert(r, typeof(IDocumentExtension), null, CultureInfo.CurrentCulture)).ToArray();
            foreach (var r in renderers)
            {
                // Async rendering is turned off so that the drawing is complete when the exporter
                // reads the document.
                if (r is IAsyncRenderer ar) ar.AllowAsync = false;
                r.Document = component.Document;
            }

            _vm.BeforeExporting(file);

            VDrawExporter exporter = new VDrawExporter(() => component.Document, false, _vm.RenderMode) { LoggerProps = _vm.LoggerProps };
            exporter.Initialize(_formats);

            exporter.Export(file);

            _vm.AfterExporting(file);

            foreach (var r in renderers)
            {
                r.Detach();
            }
        }

        public void Initialize(ExportFormats formats)
        {
            _formats = formats;
        }
    }
}
