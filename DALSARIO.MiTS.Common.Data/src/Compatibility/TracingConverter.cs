/*
 * Loads an old tracing into TracingData. The referenced file is converted to VDCL and loaded with
 * no unit. Then the monochrome setting and colour, the display flags, the origin and the
 * visibility of each layer are copied across.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities.Measurements;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.MiTS.Common.Data.Compatibility
{
    public class TracingConverter
    {
        public void Convert(TracingData target, Data old, string oldPath)
        {
            // A relative FilePath resolves against the old project's folder; an absolute one is
            // kept as it is by Path.Combine.
            var file = Path.Combine(Path.GetDirectoryName(oldPath), old.FilePath);
            var vdcl = target.ConvertToVDCL(file);
            target.Load(vdcl, Unit.None);
            target.Monochrome = old.Monochrome;
            var color = old.Color;
            target.MonochromeColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            target.ShowOnTop = old.ShowOnTop;
            target.ShowTracing = old.ShowTracing;
            // The origin is stored with its sign flipped relative to the old OriginPoint.
            target.Origin = -old.OriginPoint;
            // Visibility is matched by index: layer i is shown only if i appears in ShowLayers.
            // Listed indexes beyond the layer count are ignored, and every layer not listed is
            // hidden.
            for (int i = 0; i < target.Layers.Count; i++)
            {
                target.Layers[i].IsVisible = old.ShowLayers.Contains(i);
            }
        }

        public class Data
        {
            public string FilePath { get; set; }
            public bool Monochrome { get; set; }
            public Color Color { get; set; }
            public bool ShowOnTop { get; set; }
            public bool ShowTracing { get; set; }
            public PointD OriginPoint { get; set; }
            public IEnumerable<int> ShowLayers { get; set; }
        }
    }
}
