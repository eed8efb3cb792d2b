using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.Road.Data.Parameters.Layers;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data;
using System.Windows.Media;
using DALSARIO.Parameters;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Output;

namespace DALSARIO.Road.Data.Parameters.Output
{
    /// <summary>
    /// The collection of settings that define the output of a road
    /// design to the Drawing.
    /// </summary>
    public class OutputParams : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Reached only by reflection or deserialization, so every property except ThreeDLayers
        /// stays null here.
        /// </summary>
        private OutputParams() 
        {
            // ThreeDLayers is built over a fresh set of layers because no EW3DParameters are
            // supplied here.
            ThreeDLayers = new ThreeDLayers(new EW3D.Data.Parameters.Layers.ThreeDLayers());
        }

        /// <summary>
        /// The cross-section and 3D layers wrap layer objects owned by ewParams.Output instead of
        /// creating their own.
        /// </summary>
        public OutputParams(EW3DParameters ewParams)
        {
            Horizontal = new HorizontalDetailingParams();
            RaisePropertyChanged(nameof(Horizontal));

            Vertical = new VerticalDetailingParams();
            RaisePropertyChanged(nameof(Vertical));

            CrossSection = new CrossSectionDetailingParams(ewParams.Output.CutSectionLayers);
            RaisePropertyChanged(nameof(CrossSection));

            CutFill = new CutFillLayers();
            RaisePropertyChanged(nameof(CutFill));

            DrainLayer = new Layer("SlopeDrain", Colors.Purple, false);
            RaisePropertyChanged(nameof(DrainLayer));

            // ThreeDLayers is neither serialized nor deserialized here, so its state comes from
            // ewParams.Output.
            ThreeDLayers = new ThreeDLayers(ewParams.Output.ThreeDLayers);

            Viewport = new DetailingViewportParams();
            RaisePropertyChanged(nameof(Viewport));

            CutSectionViewports = new CutSectionViewportParams();
            RaisePropertyChanged(nameof(CutSectionViewports));
        }

        /// <summary>
        /// The <see cref="HorizontalDetailingParams"/> the details how the
        /// horizontal aspects of a road should be drawn to the drawing.
        /// </summary>
        /*<summary>
        Specifies the parameters that govern the output of definitive
        plan components.  The primary layers are from the EarthWorks
        environment.
        </summary>*/
        public HorizontalDetailingParams Horizontal { get; }

        /// <summary>
        /// The <see cref="VerticalDetailingParams"/> the details how the
        /// vertical aspects of a road should be drawn to the drawing.
        /// </summary>
        /*<summary>
        Specifies the parameters that govern the output of definitive
        longitudinal section outlines.  The primary layers are from
        the EarthWorks environment.
        </summary>*/
        public VerticalDetailingParams Vertical { get; }

        /// <summary>
        /// The <see cref="CrossSectionDetailingParams"/> the details how the
        /// crossections of a road should be drawn to the drawing.
        /// </summary>
        /*<summary>
        Specifies the parameters that govern the output of definitive
        cross section outlines.  The primary layers are from
        the EarthWorks environment.
        </summary>*/
        public CrossSectionDetailingParams CrossSection { get; }

        /// <summary>
        /// Describes if the viewport should displayed when drawing the detailing.
        /// </summary>
        public DetailingViewportParams Viewport { get; }

        /// <summary>
        /// Describes if the viewport should displayed when drawing the crossection details.
        /// </summary>
        public EW3D.Data.Parameters.Output.CutSectionViewportParams CutSectionViewports { get; }

        /// <summary>
        /// Specifies the single colour that slope drains have their features
        /// drawn like.
        /// </summary>
        /*<summary>
        Specifies the properties of slope drainage layers that
        are draped onto the crossection and planview components.
        This allows sections to have a bottom drain output
        automatically without users having to create top layers.
        </summary>*/
        public Layer DrainLayer { get; }

        /// <summary>
        /// The layers that are used when cut into the 3D surface is desired.
        /// </summary>
        public CutFillLayers CutFill { get; }

        /// <summary>
        /// The <see cref="ThreeDLayers"/> with all the layers used in the 3D
        /// output of from the tool for cut and fill.
        /// </summary>
        public ThreeDLayers ThreeDLayers { get; }

        /// <summary>
        /// Each version from 2 to 5 appended one field, in this order: CutFill, DrainLayer,
        /// Viewport and then CutSectionViewports.
        /// </summary>
        uint IMESSerializable.Version { get { return 5; } }

        /// <summary>
        /// ThreeDLayers is left out of the written data. The order of the writes must match the
        /// version ladder in Deserialize.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Horizontal);
            writer.Write(Vertical);
            writer.Write(CrossSection);
            writer.Write(CutFill);
            writer.Write(DrainLayer);
            writer.Write(Viewport);
            writer.Write(CutSectionViewports);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Horizontal);
            reader.ReadObject(Vertical);
            reader.ReadObject(CrossSection);

            // Each early return leaves the later fields at their constructor defaults. For
            // example, a version 3 save has no viewport data.
            if (version == 1) { return; }
            reader.ReadObject(CutFill);

            if (version == 2) { return; }
            reader.ReadObject(DrainLayer);
            //Drain layer should use theparent colours
            DrainLayer.HatchProperties = null;

            if (version == 3) { return; }
            reader.ReadObject(Viewport);

            if (version == 4) { return; }
            reader.ReadObject(CutSectionViewports);
        }
    }
}
