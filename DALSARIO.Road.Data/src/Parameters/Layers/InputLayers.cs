/*
 * Gathers the road model's input drawing layers into one object. It owns the horizontal and
 * vertical layer sets, a private earthworks input layer set and a common layer set, and exposes
 * single layers by delegating to them. Layers flattens these into one sequence, and serialization
 * writes the four owned objects in turn; older versions are read field by field into the same
 * objects.
 */
namespace DALSARIO.Road.Data.Parameters.Layers
{
    #region using

    using DALSARIO.EW3D.Data.Parameters.Layers;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;
    using DALSARIO.MiTS.Common.Data.Layers;
    using DALSARIO.MiTS.Common.Data.Parameters;

    using System.Collections.Generic;

    using LegacyLayer = DALSARIO.MiTS.Common.Data.Legacy.Layer;
    using LegacyTextLayer = DALSARIO.MiTS.Common.Data.Legacy.TextLayer;
    using IInputLayers = DALSARIO.MiTS.Common.Data.Parameters.IInputLayers;

    #endregion

    public class InputLayers : ObservableObject, IMESSerializable, IInputLayers, ILayers
    {
        #region Private Fields

        /// <summary>
        /// Backing store for Boundary, the contour layers, CutSection, SurveyorPoint, GPS and
        /// StringLine; those properties read from it on each access, so reads into it show through
        /// them.
        /// </summary>
        private readonly EW3D.Data.Parameters.Layers.InputLayers _ewLayers;

        #endregion

        #region Public Constructors

        public InputLayers()
        {
            Horizontal = new HorizontalLayers();
            RaisePropertyChanged(nameof(Horizontal));
            Vertical = new VerticalLayers();
            RaisePropertyChanged(nameof(Vertical));
            _ewLayers = new EW3D.Data.Parameters.Layers.InputLayers();
            // Clears text settings on the wrapped cut-section layer, so CutSection here differs
            // from the earthworks default; the default instance built in Deserialize gets the same
            // null.
            _ewLayers.CutSection.TextProperties = null;
            CommonLayers = new CommonLayers();
        }

        #endregion

        #region Public Properties

        public HorizontalLayers Horizontal { get; private set; }

        public VerticalLayers Vertical { get; private set; }
        public CommonLayers CommonLayers { get; }

        #endregion

        #region Implemented Properties

        public Layer Boundary => _ewLayers.Boundary;
        public Layer MajorContour => _ewLayers.MajorContour;
        public Layer MinorContour => _ewLayers.MinorContour;
        public Layer ContourText => _ewLayers.ContourText;
        public Layer CutSection => _ewLayers.CutSection;
        /// <summary>
        /// Selection comes from CommonLayers, not the earthworks set; the explicit interface member
        /// returns the same layer typed as ILayer.
        /// </summary>
        public Layer Selection => CommonLayers.Selection;
        ILayer IInputLayers.Selection => Selection;
        public Layer SurveyorPoint => _ewLayers.SurveyorPoint;
        public Layer GPS => _ewLayers.GPS;
        public Layer StringLine => _ewLayers.StringLine;

        #endregion

        #region ILayers Implementation

        /// <summary>
        /// Iterator: the horizontal layers, then the vertical ones, then the delegated single
        /// layers, each read at enumeration time.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                foreach (var item in Horizontal.Layers)
                    yield return item;
                foreach (var item in Vertical.Layers)
                    yield return item;
                yield return Boundary;
                yield return MajorContour;
                yield return MinorContour;
                yield return ContourText;
                yield return CutSection;
                yield return Selection;
                yield return SurveyorPoint;
                yield return StringLine;
            }
        }

        #endregion

        #region IInputLayers Implementation

        /// <summary>
        /// Returns the lazy Layers sequence itself, viewed as ILayer through covariance; each
        /// enumeration reads the layers afresh.
        /// </summary>
        public IEnumerable<ILayer> GetAllLayers()
        {
            return Layers;
        }

        #endregion

        #region IMESSerializable Implementation

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Horizontal);
            writer.Write(Vertical);
            writer.Write(_ewLayers);
            writer.Write(CommonLayers);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Versions 1 and 2 store single layers and the nested sets interleaved in one order.
            // Version 1 applies legacy layers through Update, and version 2 reads current layers
            // into the existing instances. Both write into the delegated objects, and StringLine,
            // absent from these streams, keeps its default.
            if (version == 1)
            {
                reader.ReadObject<LegacyLayer>().Update(Boundary);
                reader.ReadObject<LegacyTextLayer>().Update(ContourText);
                reader.ReadObject<LegacyLayer>().Update(CutSection);
                reader.ReadObject<HorizontalLayers>(Horizontal);
                reader.ReadObject<LegacyLayer>().Update(MajorContour);
                reader.ReadObject<LegacyLayer>().Update(MinorContour);
                reader.ReadObject<LegacyLayer>().Update(Selection);
                reader.ReadObject<LegacyLayer>().Update(SurveyorPoint);
                reader.ReadObject<VerticalLayers>(Vertical);
            }
            else if (version == 2)
            {
                reader.ReadObject<Layer>(Boundary);
                reader.ReadObject<Layer>(ContourText);
                reader.ReadObject<Layer>(CutSection);
                reader.ReadObject<HorizontalLayers>(Horizontal);
                reader.ReadObject<Layer>(MajorContour);
                reader.ReadObject<Layer>(MinorContour);
                reader.ReadObject<Layer>(Selection);
                reader.ReadObject<Layer>(SurveyorPoint);
                reader.ReadObject<VerticalLayers>(Vertical);
            }
            else
            {
                // Version 3 reads the four owned objects in the order Serialize writes them.
                reader.ReadObject<HorizontalLayers>(Horizontal);
                reader.ReadObject<VerticalLayers>(Vertical);
                reader.ReadObject<EW3D.Data.Parameters.Layers.InputLayers>(_ewLayers);
                reader.ReadObject<CommonLayers>(CommonLayers);
            }

            // Compares against a freshly built instance whose Layers follow the same order,
            // including the cleared cut-section text settings.
            SerializationHelper.EnsureProperties(this.Layers, new InputLayers().Layers);
        }

        #endregion
    }
}
