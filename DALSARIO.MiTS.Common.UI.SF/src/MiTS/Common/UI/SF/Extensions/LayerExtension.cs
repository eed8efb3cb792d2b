#nullable enable
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.UI.SF.Extensions
{
    public static class LayerExtension
    {
        /// <summary>
        /// Maps a <see cref="Layer"/> to a legacy layer. The <see cref="Dictionary{TKey, TValue}"/> defines the
        /// mapping between a layer from the new schema and an equivalent element for the legacy DET layer.
        /// </summary>
        /// <remarks>
        /// An element is considered eqivalent when it has the same name. This method only uses the name to find
        /// eqivalent layer names, which means that it doesn't replace the old default data with the new scheme.
        /// <br/><br/>
        /// This method only copies some of the properties from the new scheme into in the old DET layer. It is
        /// strongly recommended to use this for transitional purposes only, i.e. only for when it is necessary
        /// to be able to update those DET layers.
        /// </remarks>
        public static void UpdateLayer<T, U>(
            this ILayer layer,
            Dictionary<T, U> lineLayers)
            where T : struct, Enum
            where U : DetailLayer
        {
            // Enum.TryParse without ignoreCase is case-sensitive, and a name that does not parse
            // leaves the legacy layer untouched. A name that parses but is not a key in the
            // dictionary throws KeyNotFoundException. Numeric names such as "3" also parse, even
            // when the enum defines no such value.
            if (Enum.TryParse<T>(layer.Name, out T layerID))
                layer.Update(lineLayers[layerID]);
        }

        public static void Update(this ILayer layer, DetailLayer legacyLayer)
        {
            // Any DetailLayer subtype other than line, text or solid falls through and is silently
            // ignored.
            switch (legacyLayer)
            {
                case DetailLineLayer line:
                    // The typed pattern variables select the private overloads; passing
                    // legacyLayer here instead would recurse without end.
                    layer.Update(line);
                    break;

                case DetailTextLayer txt:
                    layer.Update(txt);
                    break;

                case DetailSolidLayer solid:
                    layer.Update(solid);
                    break;
            }
        }

        /// <summary>
        /// Visibility and colour are always copied. The pen style, weight and scale are copied only
        /// when LineProperties is set; otherwise the legacy values stay as they were.
        /// </summary>
        private static void Update(this ILayer layer, DetailLineLayer legacyLayer)
        {
            legacyLayer.IsVisible = layer.IsVisible;
            legacyLayer.PenSystemColor = layer.Color.ToSystemColor();
            if (layer.LineProperties is null) return;
            legacyLayer.PenStyleType = layer.LineProperties.PenStyle;
            legacyLayer.LineWeight = layer.LineProperties.Weight;
            legacyLayer.LineTypeScale = layer.LineProperties.Scale;
        }

        /// <summary>
        /// Same rule as the line overload: text settings are copied only when TextProperties is
        /// non-null.
        /// </summary>
        private static void Update(this ILayer layer, DetailTextLayer line)
        {
            line.IsVisible = layer.IsVisible;
            line.PenSystemColor = layer.Color.ToSystemColor();
            if (layer.TextProperties is null) return;
            line.TextHeight = layer.TextProperties.Height;
            line.Bold = layer.TextProperties.Bold;
            line.Italic = layer.TextProperties.Italic;
            line.TextLineFlags = layer.TextProperties.LineFlags;
            line.TextStyle = layer.TextProperties.Style;
            line.HorizontalJustified = layer.TextProperties.HorizontalJustification;
            line.VerticalJustified = layer.TextProperties.VerticalJustification;
            line.WidthFactor = layer.TextProperties.WidthFactor;
            line.FontName = layer.TextProperties.Font;
        }

        /// <summary>
        /// Hatch pattern and scale are copied only when HatchProperties is non-null.
        /// </summary>
        private static void Update(this ILayer layer, DetailSolidLayer line)
        {
            line.IsVisible = layer.IsVisible;
            line.PenSystemColor = layer.Color.ToSystemColor();
            if (layer.HatchProperties is null) return;
            line.HatchPattern = layer.HatchProperties.Pattern;
            line.HatchScale = layer.HatchProperties.Scale;
        }
    }
}
