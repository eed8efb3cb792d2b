/*
 * Builds the standard document extensions for a project view: a tracing renderer and a background
 * settings renderer, followed by the tooltip, measuring and highlighting tools. The tools come
 * from factories given at construction. One tooltip VM is shared by the tooltip entry and both
 * measure tools. Both methods are lazy iterators, so each enumeration creates new renderers and
 * calls the factories again.
 */
using System;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.MiTS.Common.VM.InputModes;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public class CommonRenderers
    {
        private readonly Func<DrawingScale, HighlighterInputVM> _highlighter;
        private readonly ToolTipVM _toolTip;
        private readonly Func<ToolTipVM, MeasureVM> _measure;
        private readonly Func<ToolTipVM, MeasureAreaVM> _measureArea;

        public CommonRenderers(Func<DrawingScale, HighlighterInputVM> highlighter
                              ,ToolTipVM toolTip
                              ,Func<ToolTipVM, MeasureVM> measure
                              ,Func<ToolTipVM,MeasureAreaVM> measureArea)
        {
            _highlighter = highlighter;
            _toolTip = toolTip;
            _measure = measure;
            _measureArea = measureArea;
        }

        public IEnumerable<IDocumentVMExtension> Renderers(IProjectInstance project
                                                          ,LayoutSettings inputBackColor
                                                          ,EntityRendererVMParams paramInput)
        {
            // Works on a copy of the given parameters with its scale forced to identity.
            var param = new EntityRendererVMParams(paramInput) { Scale = DrawingScale.Identity };
            // The zoom helper is pointed at the project's tracing data before the tracing renderer
            // that uses it is created.
            param.ZoomHelper.Tracing = project.Data.TracingData;
            yield return new TracingRendererVM(project.Data.TracingData, param.MsgSrv, param.Renderers, param.ZoomHelper, project.TaskManager, true);
            yield return new BackgroundSettingsRendererVM(inputBackColor, param.Renderers);
            // The tools receive the identity scale of the copied parameters, not the input scale.
            foreach (var tool in Tools(param.Scale))
                yield return tool;
        }

        public IEnumerable<IDocumentVMExtension> Tools(DrawingScale scale)
        {
            // Order is tooltip, length measure, area measure, then highlighter; the highlighter is
            // the only one built from the scale.
            yield return _toolTip;
            yield return _measure(_toolTip);
            yield return _measureArea(_toolTip);
            yield return _highlighter(scale);
        }
    }    
}
