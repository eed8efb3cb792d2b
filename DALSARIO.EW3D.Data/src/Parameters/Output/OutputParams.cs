using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    /// <summary>
    /// How earthworks results are drawn and reported: the cut-section settings, the report
    /// options, the layer sets of the cut/fill plan, cut sections, 3D view and watershed, the
    /// number of decimals shown and the slope symbol.
    /// </summary>
    public class OutputParams : ObservableObject, IMESSerializable
    {
        public OutputParams()
        {
            CutSection = new CutSectionParams();
            Report = new ExcelReportOptions();
            CutFillLayers = new CutFillContourLayers();
            CutSectionLayers = new CutSectionLayers();
            ThreeDLayers = new ThreeDLayers();
            WatershedLayers = new WatershedLayers();
            DecimalPlaces = 3;
        }

        public CutSectionParams CutSection { get; }

        public ExcelReportOptions Report { get; }

        public CutFillContourLayers CutFillLayers { get; }

        public CutSectionLayers CutSectionLayers { get; }

        public ThreeDLayers ThreeDLayers { get; }

        public WatershedLayers WatershedLayers { get; }

        /// <summary>
        /// Layers of the output that belong to none of the layer sets above; there are none.
        /// </summary>
        public IEnumerable<Layer> Layers => Enumerable.Empty<Layer>();

        public uint DecimalPlaces
        {
            get => Get<uint>();
            set => Set(value);
        }

        public SlopeSymbolType SlopeSymbolType
        {
            get => Get<SlopeSymbolType>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(CutSection);
            writer.Write(Report);
            writer.Write(CutFillLayers);
            writer.Write(CutSectionLayers);
            writer.Write(ThreeDLayers);
            writer.Write(WatershedLayers);
            writer.Write(DecimalPlaces);
            writer.WriteEnum(SlopeSymbolType);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(CutSection);
            reader.ReadObject(Report);
            reader.ReadObject(CutFillLayers);
            reader.ReadObject(CutSectionLayers);
            reader.ReadObject(ThreeDLayers);
            reader.ReadObject(WatershedLayers);
            DecimalPlaces = reader.ReadUInt32();
            SlopeSymbolType = reader.ReadEnumValue<SlopeSymbolType>();
        }
    }
}
