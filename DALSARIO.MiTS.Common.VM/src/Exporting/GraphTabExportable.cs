/*
 * A batch export entry for a graph view model, whose name always mirrors the graph header and
 * whose file extension is the chart format given at initialization.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Charts;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
    public class GraphTabExportable : SimpleBatchExportable<IGraphVM>
    {
        private string _extension;

        public GraphTabExportable(IGraphVM vm) : base(vm)
        {
        }

        public override string Name
        {
            get => ViewModel.Header;
            // Assignments are ignored, so the header stays the only source of the name.
            set { }
        }

        protected override string Extension => _extension;

        public override void Initialize(ExportFormats formats)
        {
            base.Initialize(formats);
            // The extension stays null until Initialize runs, so FileName lacks a real extension
            // before then.
            _extension = formats.ChartFormat.ToString();
        }
    }
}
