/*
 * Holds two lookup tables that map line-layer keys and text-layer keys to their detail layer
 * settings, and exposes their values and per-key lookups. The dictionaries are stored by
 * reference, so later changes made by the caller are seen here.
 */
using DALSARIO.Parameters;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class LayerProvider<L, T> : ILayerProvider<L, T>
    {
        readonly Dictionary<L, DetailLineLayer> _lineLayers;
        readonly Dictionary<T, DetailTextLayer> _textLayers;

        public LayerProvider(Dictionary<L, DetailLineLayer> lineLayers, Dictionary<T, DetailTextLayer> textLayers)
        {
            _lineLayers = lineLayers;
            _textLayers = textLayers;
        }
        public IEnumerable<DetailLineLayer> LineLayers => _lineLayers.Values;
        public IEnumerable<DetailTextLayer> TextLayers => _textLayers.Values;

        public DetailLineLayer GetLineLayer(L key)
        {
            // The dictionary indexer throws KeyNotFoundException for any key that was not present
            // in the dictionaries passed to the constructor.
            return _lineLayers[key];
        }

        public DetailTextLayer GetTextLayer(T key)
        {
            return _textLayers[key];
        }
    }
}
