/*
 * Copies settings between the old color and detail layer types and the newer Layer type, in both
 * directions. The Convert overloads write into an existing Layer: first visibility and colour,
 * then line, text or hatch settings, but only when the target already has that property group. The
 * generic overloads pair target layers with source entries by parsing each layer's name as an enum
 * key. The ConvertXLayer methods build new old-style layers from a Layer.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Compatibility
{
    public class LayerConverter
    {
        public void Convert(ColorLayer source, Layer target)
        {
            target.IsVisible = source.IsVisible;
            var color = source.Colour;
            // Rebuilds the colour channel by channel, alpha included, as a WPF media colour.
            target.Color = Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public void Convert(ColorTextLayer source, Layer target)
        {
            // The cast makes this call pick the ColorLayer overload instead of calling this one
            // again.
            Convert(((ColorLayer)source), target);

            // Only text height carries over from this source. A target without text properties
            // receives visibility and colour only.
            if (target.TextProperties != null)
            {
                target.TextProperties.Height = source.TextHeight;
            }
        }

        public void Convert(DetailLayer source, Layer target)
        {
            target.IsVisible = source.IsVisible;
            var color = source.PenSystemColor;
            target.Color = Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public void Convert(DetailLineLayer source, Layer target)
        {
            Convert((DetailLayer)source, target);

            if (target.LineProperties != null)
            {
                target.LineProperties.PenStyle = source.PenStyleType;
                target.LineProperties.Scale = source.LineTypeScale;
                target.LineProperties.Weight = source.LineWeight;
            }
        }

        public void Convert(DetailTextLayer source, Layer target)
        {
            Convert((DetailLayer)source, target);

            if (target.TextProperties != null)
            {
                target.TextProperties.Font = source.FontName;
                target.TextProperties.Height = source.TextHeight;
                target.TextProperties.WidthFactor = source.WidthFactor;
                target.TextProperties.Bold = source.Bold;
                target.TextProperties.Italic = source.Italic;
                target.TextProperties.HorizontalJustification = source.HorizontalJustified;
                target.TextProperties.VerticalJustification = source.VerticalJustified;
                target.TextProperties.Style = source.TextStyle;
                target.TextProperties.LineFlags = source.TextLineFlags;
            }
        }

        /// <summary>
        /// Each target layer is offered to all three dictionaries. The method group resolves to the
        /// overload that matches each dictionary's value type. If a layer name parses in more than
        /// one enum, each matching conversion runs in turn, and the later one wins for shared
        /// fields such as colour.
        /// </summary>
        public void Convert<LE, TE, SE>(
            Dictionary<LE, DetailLineLayer> lineLayersSource,
            Dictionary<TE, DetailTextLayer> textLayersSource,
            Dictionary<SE, DetailSolidLayer> solidLayersSource,
            ILayers target)
            where LE : struct, System.Enum
            where TE : struct, System.Enum
            where SE : struct, System.Enum
        {
            foreach (var layer in target.Layers)
            {
                Convert(lineLayersSource, layer, Convert);
                Convert(textLayersSource, layer, Convert);
                Convert(solidLayersSource, layer, Convert);
            }
        }

        /// <summary>
        /// Applies one dictionary with a caller-chosen conversion to every target layer.
        /// </summary>
        public void Convert<T, U>(Dictionary<T, U> layerSource, ILayers target, System.Action<U, Layer> convertAction)
            where T : struct, System.Enum
            where U : DetailLayer
        {
            foreach (var layer in target.Layers)
            {
                Convert(layerSource, layer, convertAction);
            }
        }

        private void Convert<T, U>(Dictionary<T, U> layerSource, Layer layer, System.Action<U, Layer> convertAction)
            where T : struct, System.Enum
            where U : DetailLayer
        {
            // Layer names that do not parse are skipped silently. Enum.TryParse also accepts
            // numeric strings, so a layer named "3" maps to the enum value 3.
            if (!System.Enum.TryParse(layer.Name, out T commonLayer))
            {
                return;
            }

            // A layer whose key has no source entry is left untouched.
            if (!layerSource.ContainsKey(commonLayer))
            {
                return;
            }

            convertAction(layerSource[commonLayer], layer);
        }

        public void Convert(DetailSolidLayer source, Layer target)
        {
            // Hatch pattern and scale are copied only when the target has hatch properties.
            Convert((DetailLayer)source, target);

            if (target.HatchProperties != null)
            {
                target.HatchProperties.Pattern = source.HatchPattern;
                target.HatchProperties.Scale = source.HatchScale;
            }
        }

        /// <summary>
        /// Copies name, visibility and colour, converted to System.Drawing. Line settings are
        /// copied only when present; otherwise the new layer keeps its own defaults.
        /// </summary>
        public DetailLineLayer ConvertLineLayer(Layer layer)
        {
            var newLayer = new DetailLineLayer()
            {
                Name = layer.Name,
                IsVisible = layer.IsVisible,
                PenSystemColor = System.Drawing.Color.FromArgb(layer.Color.A, layer.Color.R, layer.Color.G, layer.Color.B)
            };

            if (layer.LineProperties != null)
            {
                newLayer.LineTypeScale = layer.LineProperties.Scale;
                newLayer.PenStyleType = layer.LineProperties.PenStyle;
                newLayer.LineWeight = layer.LineProperties.Weight;
            }

            return newLayer;
        }

        /// <summary>
        /// Follows the same pattern as ConvertLineLayer, taking hatch pattern and scale when hatch
        /// properties exist.
        /// </summary>
        public DetailSolidLayer ConvertSolidLayer(Layer layer)
        {
            var newLayer = new DetailSolidLayer()
            {
                Name = layer.Name,
                IsVisible = layer.IsVisible,
                PenSystemColor = System.Drawing.Color.FromArgb(layer.Color.A, layer.Color.R, layer.Color.G, layer.Color.B)
            };

            if (layer.HatchProperties != null)
            {
                newLayer.HatchPattern = layer.HatchProperties.Pattern;
                newLayer.HatchScale = layer.HatchProperties.Scale;
            }

            return newLayer;
        }

        /// <summary>
        /// Requires layer.TextProperties to be set, because every text field is read from it.
        /// </summary>
        public DetailTextLayer ConvertTextLayer(Layer layer)
        {
            var newLayer = new DetailTextLayer()
            {
                Name = layer.Name,
                IsVisible = layer.IsVisible,
                PenSystemColor = System.Drawing.Color.FromArgb(layer.Color.A, layer.Color.R, layer.Color.G, layer.Color.B),


                TextHeight = layer.TextProperties.Height,
                Bold = layer.TextProperties.Bold,
                FontName = layer.TextProperties.Font,
                HorizontalJustified = layer.TextProperties.HorizontalJustification,
                VerticalJustified = layer.TextProperties.VerticalJustification,
                Italic = layer.TextProperties.Italic,
                TextLineFlags = layer.TextProperties.LineFlags,
                TextStyle = layer.TextProperties.Style,
                WidthFactor = layer.TextProperties.WidthFactor,

            };

            return newLayer;
        }
    }
}
