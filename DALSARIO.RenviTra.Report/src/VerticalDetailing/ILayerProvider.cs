/*
 * Supplies line and text detail layers, both as full sequences and looked up by separate key types
 * L and T.
 */
using DALSARIO.Parameters;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public interface ILayerProvider<L, T>
    {
        IEnumerable<DetailLineLayer> LineLayers { get; }
        IEnumerable<DetailTextLayer> TextLayers { get; }
        DetailLineLayer GetLineLayer(L key);
        DetailTextLayer GetTextLayer(T key);
    }
}
