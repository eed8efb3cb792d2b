/*
 * Holds the drawing layers for horizontal road geometry and round-trips them through the IMES
 * serializer. The constructor creates the layers with their names, colours and some text heights.
 * Serialize writes them in a fixed order that Deserialize must read back in the same order, and
 * version checks decide which trailing entries exist. After reading, the layers are checked
 * against those of a freshly built default instance, so layers absent from older streams keep
 * constructor values.
 */
namespace DALSARIO.Road.Data.Parameters.Layers
{
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;
    #region using

    using DALSARIO.MiTS.Common.Data.Layers;
    using DALSARIO.MiTS.Common.Data.Parameters;
    using DALSARIO.Parameters;

    using System.Collections.Generic;
    using System.Windows.Media;

    using LegacyLayer = DALSARIO.MiTS.Common.Data.Legacy.Layer;
    using LegacyTextLayer = DALSARIO.MiTS.Common.Data.Legacy.TextLayer;

    #endregion

    public class HorizontalLayers
        : ObservableObject
        , IMESSerializable
        , ILayers
    {
        #region Constructors

        public HorizontalLayers()
        {
            // Text heights differ per layer: Chainage 1000, Point and VertPoint 5000, Junction
            // 500; layers without an initializer keep what the Layer constructor gives them.
            Chainage = new Layer("Chainage", Colors.Cyan, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1000
                },
            };

            Curve = new Layer(horzCurve, Colors.Green, true);
            Line = new Layer("Horz Line", Colors.Green, true);
            Point = new Layer("Horz Point", Colors.Red, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 5000
                }
            };
            Slope = new Layer("Horz Slope", Colors.Blue, true);
            Junction = new Layer("Junction", Colors.White, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties()
                {
                    Height = 500
                }
            };
            CrossSection = new Layer("Cross Section", Colors.Red, true);
            ViewportBox = new Layer("Viewport Box", Colors.White, true);
            Input = new Layer("RW Input", Colors.Red, true);
            // RoadWidth and VertPoint are get-only auto-properties that do not pass through Set,
            // so the constructor raises their change notifications itself.
            RoadWidth = new RoadWidthLayers();
            RaisePropertyChanged(nameof(RoadWidth));
            VertPoint = new Layer("Vert. Point", Colors.Violet, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 5000
                }
            };
            RaisePropertyChanged(nameof(VertPoint));
        }

        /// <summary>
        /// Name handed to the Curve layer; it is read when each instance is constructed, so
        /// changing it affects only instances created afterward.
        /// </summary>
        public static string horzCurve = "Horz Curve";

        #endregion

        #region Properties

        public Layer VertPoint { get; }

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

        public Layer Slope
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer CrossSection
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer ViewportBox
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Junction
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public RoadWidthLayers RoadWidth { get; }

        public Layer Input
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        #endregion

        #region IMESSerializable

        /// <summary>
        /// Iterator, so each enumeration reads the current property values, including layers
        /// replaced by Deserialize. Its order differs from the stream order in Serialize and plays
        /// no part in the file format; RoadWidth's own layers come last.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Chainage;
                yield return Curve;
                yield return Line;
                yield return Point;
                yield return Slope;
                yield return Junction;
                yield return Input;
                yield return VertPoint;
                yield return CrossSection;
                yield return ViewportBox;
                foreach (var item in RoadWidth.Layers)
                    yield return item;
            }
        }

        /// <summary>
        /// Version 4 streams end with VertPoint then ViewportBox; Deserialize uses this number to
        /// decide how many trailing entries to read.
        /// </summary>
        uint IMESSerializable.Version => 4;

        /// <summary>
        /// This order is the stream format: Deserialize reads entries by position, so inserting or
        /// reordering a Write shifts every later read.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Chainage);
            writer.Write(Curve);
            writer.Write(Line);
            writer.Write(Point);
            writer.Write(Slope);
            writer.Write(Junction);
            writer.Write(CrossSection);
            writer.Write(RoadWidth);
            writer.Write(Input);
            writer.Write(VertPoint);
            writer.Write(ViewportBox);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version-1 streams hold legacy layer objects whose values are applied to the
            // constructor's layers through Update; VertPoint and ViewportBox are not present there
            // and keep their defaults.
            if (version == 1)
            {
                reader.ReadObject<LegacyTextLayer>().Update(Chainage);
                reader.ReadObject<LegacyLayer>().Update(Curve);
                reader.ReadObject<LegacyLayer>().Update(Line);
                reader.ReadObject<LegacyLayer>().Update(Point);
                reader.ReadObject<LegacyLayer>().Update(Slope);
                reader.ReadObject<LegacyLayer>().Update(Junction);
                // A legacy text layer sits in this slot with no current counterpart; it is read
                // and discarded only so the following reads stay aligned.
                reader.ReadObject<LegacyTextLayer>();
                reader.ReadObject<LegacyLayer>().Update(CrossSection);
                reader.ReadObject<RoadWidthLayers>(RoadWidth);
                reader.ReadObject<LegacyLayer>().Update(Input);
            }
            else
            {
                // Layers with a private setter are replaced by newly read instances, while
                // RoadWidth and VertPoint have no setter and are passed to the reader as the
                // existing instances.
                Chainage = reader.ReadObject<Layer>();
                Curve = reader.ReadObject<Layer>();
                Line = reader.ReadObject<Layer>();
                Point = reader.ReadObject<Layer>();
                Slope = reader.ReadObject<Layer>();
                Junction = reader.ReadObject<Layer>();
                CrossSection = reader.ReadObject<Layer>();
                reader.ReadObject<RoadWidthLayers>(RoadWidth);
                Input = reader.ReadObject<Layer>();
                // Version 2 has neither of the last two entries and version 3 has only VertPoint;
                // a version-3 stream reads VertPoint, skips ViewportBox, and ViewportBox keeps its
                // constructor default.
                if (version > 2)
                    reader.ReadObject<Layer>(VertPoint);
                if (version > 3)
                    reader.ReadObject<Layer>(ViewportBox);
            }

            // The fresh default instance supplies reference layers from the same Layers getter, so
            // both sequences list the same layers in the same order.
            SerializationHelper.EnsureProperties(this.Layers, new HorizontalLayers().Layers);
        }

        #endregion
    }
}
