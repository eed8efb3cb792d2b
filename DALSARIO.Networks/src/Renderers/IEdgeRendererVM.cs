/*
 * Values an edge renderer reads: drawing scale, layer, drawing properties and display settings,
 * plus a settable flag that allows custom colour.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using System.Collections.Generic;

namespace DALSARIO.Networks.Renderers
{
    public interface IEdgeRendererVM
    {
        DrawingScale Scale { get; }

        ILayer Layer { get; }

        IEnumerable<IDrawingProperty> Properties { get; }

        IDisplaySettings DisplaySettings { get; }

        bool AllowCustomColor { get; set; }
    }
}
