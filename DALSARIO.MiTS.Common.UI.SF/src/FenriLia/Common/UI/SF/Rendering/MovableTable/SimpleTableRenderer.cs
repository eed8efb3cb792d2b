/*
 * Movable-table renderer whose header is a single text, the item's Header on the header layer,
 * framed by one rectangle as wide as the table; it also regenerates when the header layer's text
 * properties change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable;

public class SimpleTableRenderer<T>: MovableTableRenderer<T> where T : SimpleTableVM
{
    private readonly SimpleMovableTableRendererVM<T> _vm;
    
    public SimpleTableRenderer(SimpleMovableTableRendererVM<T> vm)
        : base(vm)
    {
        _vm = vm;
    }

    protected override void AttachHandlers()
    {
        base.AttachHandlers();
        // The shared set keeps the header layer from getting a second handler when a row style
        // uses the same text properties.
        if (MProperties.Add(_vm.HeaderLayer.TextProperties))
            PropertyChangedEventManager.AddHandler(_vm.HeaderLayer.TextProperties, OnLayerChanged, string.Empty);
    }

    protected override IEnumerable<vdFigure> CreateHeaderBorder(double width, double height, double z)
    {
        vdRect rect = Create<vdRect>(_vm.HeaderBorderLayer);
        rect.Width = width;
        // The height is negated so the frame spans downward from y = 0, over the header band above
        // the cell mesh.
        rect.Height = -height;
        yield return rect;
    }

    protected override IEnumerable<vdFigure> CreateHeader(T item)
    {
        vdText text = Create<vdText>(_vm.HeaderLayer);
        text.TextString = item.Header;
        yield return text;
    }
}
