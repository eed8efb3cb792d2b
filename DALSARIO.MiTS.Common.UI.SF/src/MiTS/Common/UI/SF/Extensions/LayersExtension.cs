/*
 * Copies settings from every layer in an ILayers collection into legacy line, text and solid
 * layers, trying all three dictionaries for each layer.
 */
#nullable enable
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.UI.SF.Extensions
{
    public static class LayersExtension
    {
        public static void UpdateLayers<LE, TE, SE>(this ILayers layers,
            Dictionary<LE, DetailLineLayer> lineLayers,
            Dictionary<TE, DetailTextLayer> txtLayers,
            Dictionary<SE, DetailSolidLayer> solidLayers)
            where LE : struct, Enum
            where TE : struct, Enum
            where SE : struct, Enum
        {
            foreach (Layer layer in layers.Layers)
            {
                // Each call updates only when the layer name parses as that dictionary's enum; a
                // parsed key that is missing from the dictionary throws.
                layer.UpdateLayer(lineLayers);
                layer.UpdateLayer(txtLayers);
                layer.UpdateLayer(solidLayers);
            }
        }
    }
}
