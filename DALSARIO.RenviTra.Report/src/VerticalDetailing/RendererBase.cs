/*
 * Base for renderers that produce VectorDraw figures for a vertical detailing sheet. Init stores
 * the document, layer provider, settings and road that every helper reads, so it must run before
 * any of them. GetLayer and GetTextStyle turn an enum into a provider layer name and look that
 * name up in the document.
 */
using DALSARIO.Parameters.Road;
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public abstract class RendererBase
    {
        protected vdDocument Doc { get; private set; }

        protected ILayerProvider<LineLayerEnum, TextLayerEnum> Layers { get; private set; }

        protected IVertDetailingSettings Settings { get; private set; }

        protected IRoadString Road { get; private set; }
        /// <summary>
        /// Each read builds a new ElevationHelper and recomputes the value from the current
        /// Settings and Road.
        /// </summary>
        protected double Datum => new ElevationHelper().BottomElevation(Settings, Road);


        public void Init(vdDocument doc, ILayerProvider<LineLayerEnum, TextLayerEnum> layers, IVertDetailingSettings settings, IRoadString road)
        {
            Doc = doc;
            Layers = layers;
            Settings = settings;
            Road = road;
        }

        protected vdLayer GetLayer(LineLayerEnum line)
        {
            var dl = Layers.GetLineLayer(line);
            return Doc.Layers.FindName(dl.Name);
        }

        protected vdLayer GetLayer(TextLayerEnum text)
        {
            var dl = Layers.GetTextLayer(text);
            return Doc.Layers.FindName(dl.Name);
        }
        protected vdTextstyle GetTextStyle(TextLayerEnum text)
        {
            // The style is looked up under the text layer's name, so the document needs a style
            // with the same name as each text layer used.
            return Doc.TextStyles.FindName(GetLayer(text).Name);
        }

        public virtual IEnumerable<vdFigure> Draw()
        {
            yield break;
        }
    }
}
