/*
 * Registers, for each common view model type, a factory that builds the matching renderer, so
 * VDocLookupConverter can turn a view model into its renderer by type.
 */
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class CommonRendererConverter : VDocLookupConverter
    {
        public CommonRendererConverter()
        {
            Register<TracingRendererVM>(vm => new TracingRenderer(vm));
            Register<MovableTableManagerVM>(vm => new MovableTableManager(vm));
            // HighlighterInputVM gets a Highlighter closed over InputVM, unlike the one-to-one
            // renderer pairs around it.
            Register<HighlighterInputVM>(vm => new Highlighter<InputVM>(vm));
            Register<AddRemoveVertexRendererVM>(vm => new AddRemoveVertexRenderer(vm));
            Register<MoveCornerRendererVM>(vm => new MoveCornerRenderer(vm));
            Register<OffsetTextBoxVM>(vm => new OffsetTextBox(vm));
            Register<XYOffsetTextBoxVM>(vm => new XYOffsetTextBox(vm));
            Register<TextBoxVM>(vm => new TextBox(vm));
            Register<ToolTipVM>(vm => new ToolTip(vm));
            Register<MeasureVM>(vm => new MeasureAction(vm));
            Register<MeasureAreaVM>(vm => new MeasureAreaAction(vm));
            Register<BackgroundSettingsRendererVM>(vm => new BackgroundSettingsRenderer(vm));
        }
    }
}
