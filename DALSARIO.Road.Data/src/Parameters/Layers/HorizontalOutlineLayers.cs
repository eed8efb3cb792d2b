/*
 * Holds the drawing layers and layout settings for the horizontal outline output and round-trips
 * them through the IMES serializer. The constructor gives each layer a name and colour, and gives
 * text layers a height and sometimes a justification. Serialize writes eleven layers, then
 * LayoutSettings, then VertPoint, and Deserialize reads them back in that order, stopping early
 * for older versions. A try/finally makes sure the layers are checked against a freshly
 * constructed default instance whichever path the read takes.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.Road.Data.Parameters.Layers
{
    #region using

    using DALSARIO.MiTS.Common.Data.Layers;

    using System.Collections.Generic;
    using System.Windows.Media;

    using LegacyLayer = DALSARIO.MiTS.Common.Data.Legacy.Layer;
    using LegacyTextLayer = DALSARIO.MiTS.Common.Data.Legacy.TextLayer;

    #endregion

    public class HorizontalOutlineLayers
        : ObservableObject
        , IMESSerializable
        , ILayers
    {
        #region Constructors

        public HorizontalOutlineLayers()
        {
            // Chainage and TableText anchor text at bottom-left, while Label anchors at top-left;
            // all three use height 3000.
            Chainage = new Layer("Chainage", Colors.Cyan, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 3000,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom,
                },
            };
            // Curve, Line, Junction, Table and LineConnect get an explicit LineProperties object;
            // the other layers keep what the Layer constructor gives them.
            Curve = new Layer("Curve", Colors.Yellow, true)
            {
                LineProperties = new LineProperties(),
            };
            Line = new Layer("Line", Colors.Yellow, true)
            {
                LineProperties = new LineProperties(),
            };
            Point = new Layer("Point", Colors.Yellow, true);
            Junction = new Layer("Junction", Colors.White, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
                {
                    Height = 500
                }
            };
            JunctionChainage = new Layer("Junction Chainage", Colors.White, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1000
                }
            };
            Label = new Layer("Label", Colors.Green, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 3000,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerTop,
                }
            };
            TableText = new Layer("Table Text", Colors.LightGray, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 3000,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom,
                }
            };
            Table = new Layer("Table", Colors.Gray, true)
            {
                LineProperties = new LineProperties(),
            };
            TableHeader = new Layer("Table Header", Colors.Green, true);
            LineConnect = new Layer("LineConnect", Colors.Gray, true)
            {
                LineProperties = new LineProperties(),
            };
            // LayoutSettings and VertPoint are get-only auto-properties that do not pass through
            // Set, so their change notifications are raised here explicitly.
            LayoutSettings = new LayoutSettings();
            RaisePropertyChanged(nameof(LayoutSettings));
            VertPoint = new Layer("Vert. Point", Colors.Violet, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 5000
                }
            };
            RaisePropertyChanged(nameof(VertPoint));
        }

        #endregion

        #region Properties

        public Layer VertPoint { get; }

        /// <summary>
        /// Not a layer, so it is absent from Layers and untouched by the EnsureProperties pass
        /// after reading.
        /// </summary>
        public LayoutSettings LayoutSettings { get; }

        public Layer Chainage
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Curve
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Line
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Point
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Junction
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer JunctionChainage
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Label
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TableText
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Table
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TableHeader
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer LineConnect
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        #endregion

        #region IMESSerializable

        /// <summary>
        /// Iterator over the current property values; this order differs from the stream order and
        /// serves only for enumeration and the default comparison. LayoutSettings is left out.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Chainage;
                yield return Curve;
                yield return Line;
                yield return Point;
                yield return Junction;
                yield return JunctionChainage;
                yield return Label;
                yield return TableText;
                yield return Table;
                yield return TableHeader;
                yield return LineConnect;
                yield return VertPoint;
            }
        }

        /// <summary>
        /// Version 4 streams end with VertPoint after LayoutSettings, and version 3 streams end
        /// after LayoutSettings, matching the guards in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 4;

        /// <summary>
        /// Positional format: JunctionChainage is written after LineConnect, not next to Junction,
        /// and Deserialize mirrors exactly this order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Chainage);
            writer.Write(Curve);
            writer.Write(Line);
            writer.Write(Point);
            writer.Write(Junction);
            writer.Write(Label);
            writer.Write(TableText);
            writer.Write(Table);
            writer.Write(TableHeader);
            writer.Write(LineConnect);
            writer.Write(JunctionChainage);
            writer.Write(LayoutSettings);
            writer.Write(VertPoint);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The finally block runs the default comparison after the early returns below and also
            // when a read throws, before the exception propagates.
            try
            {
                // Version-1 streams carry legacy layer objects, some of them text layers, whose
                // values are applied through Update to the layers the constructor already built.
                if (version == 1)
                {
                    reader.ReadObject<LegacyTextLayer>().Update(Chainage);
                    reader.ReadObject<LegacyLayer>().Update(Curve);
                    reader.ReadObject<LegacyLayer>().Update(Line);
                    reader.ReadObject<LegacyLayer>().Update(Point);
                    reader.ReadObject<LegacyLayer>().Update(Junction);
                    reader.ReadObject<LegacyTextLayer>().Update(Label);
                    reader.ReadObject<LegacyTextLayer>().Update(TableText);
                    reader.ReadObject<LegacyLayer>().Update(Table);
                    reader.ReadObject<LegacyLayer>().Update(TableHeader);
                    reader.ReadObject<LegacyLayer>().Update(LineConnect);
                    reader.ReadObject<LegacyTextLayer>().Update(JunctionChainage);
                }
                else
                {
                    // Later versions carry current Layer objects, and each one replaces the
                    // constructor's instance through the private setter.
                    Chainage = reader.ReadObject<Layer>();
                    Curve = reader.ReadObject<Layer>();
                    Line = reader.ReadObject<Layer>();
                    Point = reader.ReadObject<Layer>();
                    Junction = reader.ReadObject<Layer>();
                    Label = reader.ReadObject<Layer>();
                    TableText = reader.ReadObject<Layer>();
                    Table = reader.ReadObject<Layer>();
                    TableHeader = reader.ReadObject<Layer>();
                    LineConnect = reader.ReadObject<Layer>();
                    JunctionChainage = reader.ReadObject<Layer>();
                }
                // Example: a version-2 stream stops here with LayoutSettings and VertPoint at
                // their defaults; version 3 passes the existing LayoutSettings to the reader and
                // stops at the next check; version 4 also reads VertPoint.
                if (version <= 2) return;
                reader.ReadObject<LayoutSettings>(LayoutSettings);
                if (version <= 3) return;
                reader.ReadObject<Layer>(VertPoint);
            }
            finally
            {
                // A new default instance yields the reference layers through the same getter, so
                // both sequences list matching layers in matching order.
                SerializationHelper.EnsureProperties(this.Layers, new HorizontalOutlineLayers().Layers);
            }
        }

        #endregion
    }
}
