/*
 * Holds the settings used to draw road cross sections: left and right offsets, scales, chainage
 * interval, datum, decimal places, drain and kerb choice, section type, and the text and line
 * layers inherited from BaseDetailParameters. The constructor runs LoadDefaults, which refills the
 * layer dictionaries and overwrites every setting it names, including values given by property
 * initializers. The scale setters renormalize the text layers each time either scale changes.
 * Saving writes version 8 and then a chain of SerializeN methods, each calling the one below it
 * before adding its own fields. Loading reads the version number and replays the matching
 * DeserializeN chain in the same order.
 */
using DALSARIO.Parameters.Converter;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using DALSARIO.Utilities;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters.Road
{
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class CrossSectDetailLayers :
        BaseDetailParameters<TextLayerEnum, LineLayerEnum>,
        IKerbDrainCrossSectionLayers
    {
        /// <summary>
        /// Stored as its int value by Serialize8 and cast back in Deserialize8. The member order
        /// (Platform 0, Input 1, CombinedCutFill 2) must therefore not change, or saved files will
        /// read back as a different type.
        /// </summary>
        public enum CrossSectionType
        {
            Platform,
            Input,
            CombinedCutFill
        }
        /// <summary>
        /// The initializer of 20 does not survive construction: the constructor calls LoadDefaults,
        /// which sets both offsets to 30.
        /// </summary>
        [DisplayName("Left side, m")]
        [PropertyOrderAttribute(1)]
        [Description("The offset for left hand side from the middle of the road.")]
        [Category(" Offsets")]
        public double XSLHSOffset { get; set; } = 20;

        [DisplayName("Right side, m")]
        [PropertyOrderAttribute(2)]
        [Description("The offset for right hand side from the middle of the road.")]
        [Category(" Offsets")]
        public double XSRHSOffset { get; set; } = 20;

        /// <summary>
        /// Written and read as a boolean from version 7 onward. Older files leave the current
        /// value, which is true after construction.
        /// </summary>
        [Category("Drainage & Kerb")]
        [DisplayName("Kerb")]
        [PropertyOrderAttribute(2)]
        [Description("Include kerb to the drain in cross section.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool KerbOn { get; set; } = true;

        public CrossSectDetailLayers()
        {
            // Runs after the field initializers, so the values set here are the ones a new
            // instance starts with.
            LoadDefaults();
        }

        public override void LoadDefaults()
        {
            // Clearing an existing dictionary rather than replacing it keeps the same instance, so
            // code already holding TextLayers sees the reset layers.
            if (TextLayers != null)
            {
                TextLayers.Clear();
            }
            else
            {
                TextLayers = new Dictionary<TextLayerEnum, DetailTextLayer>();
            }
            // Copies entries from a freshly built dictionary. Because TextLayers was just cleared,
            // Add cannot meet a duplicate key, and each call gets new layer objects rather than
            // ones shared with other instances.
            foreach (var item in TextLayersDefault())
            {
                TextLayers.Add(item.Key, item.Value);
            }


            if (LineLayers != null)
            {
                LineLayers.Clear();
            }
            else
            {
                LineLayers = new Dictionary<LineLayerEnum, DetailLineLayer>();
            }
            foreach (var item in LineLayersDefaults())
            {
                LineLayers.Add(item.Key, item.Value);
            }

            ValueDisplay = 2;
            // 0.005 : 1 is a 1 : 200 scale (1 / 200 = 0.005). These assignments go through the
            // overriding setters, so each scale change renormalizes the text layers filled above;
            // the layers must be loaded before this point.
            HorizontalScale = 0.005;
            VerticalScale = 0.005;
            XSLHSOffset = 30;
            XSRHSOffset = 30;
            ChainageInterval = 25;
            // With AutoDatum true, Update makes DatumLevel read-only, so the 30 set next cannot be
            // edited until AutoDatum is switched off.
            AutoDatum = true;
            DatumLevel = 30;
            SplitLevel = 0;
            CutSectionLabelOrder = new List<CutSectionLabel> { CutSectionLabel.Datum, CutSectionLabel.Existing, CutSectionLabel.Proposed, CutSectionLabel.Distance };
            DecimalPoint = 3;
            KerbOn = true;
            KerbType = KerbType.TypeA;
            DrainType = Drain.DrainType.HalfRound;
            TypeOfCrossSection = CrossSectionType.Input;
        }


        /// <summary>
        /// Version written by Serialize. Raising it needs a new case in both Serialize and
        /// Deserialize, plus a matching SerializeN and DeserializeN pair that each call the
        /// previous one first.
        /// </summary>
        [Browsable(false)]
        public int VersionCurr { get { return 8; } }

        [DisplayName("Cross Section Type")]
        [Category(" General")]
        [Description("")]
        [PropertyOrderAttribute(30)]
        public CrossSectionType TypeOfCrossSection { get; set; }

        [Browsable(true)]
        [DisplayName("Horizontal Scale (x : 1)")]
        [Category(" General")]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyOrderAttribute(11)]
        [PropertyAttributesProviderAttribute("Update")]
        public override double HorizontalScale
        {
            get
            {
                return base.HorizontalScale;
            }
            set
            {
                // The base value is stored first so that NormalizeText, which receives both
                // scales, sees the new one. The text layers are adjusted on every set, including
                // the one made during Deserialize1.
                base.HorizontalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        [Browsable(true)]
        [DisplayName("Vertical Scale (x : 1)")]
        [Category(" General")]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyOrderAttribute(12)]
        [PropertyAttributesProviderAttribute("Update")]
        public override double VerticalScale
        {
            get
            {
                return base.VerticalScale;
            }
            set
            {
                // Same order as HorizontalScale: store the value, then renormalize TextLayers with
                // both current scales.
                base.VerticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        [DisplayName("Cut Section Chainage Interval")]
        [Category(" General")]
        [Description("The Chainage Interval between each cut section.")]
        [PropertyOrderAttribute(1)]
        public double ChainageInterval { get; set; }

        [DisplayName("Number of Decimal Places")]
        [Category(" General")]
        [Description("Number of decimal points to display.")]
        [PropertyOrderAttribute(5)]
        public int DecimalPoint { get; set; }

        [Browsable(true)]
        [Description("Repetitive distance used to indicate elevation in cut section. To disable this feature, set the value to zero.")]
        [DisplayName("Offset Distance (m)")]
        [Category(" General")]
        [PropertyOrderAttribute(26)]
        public override double SplitLevel { get => base.SplitLevel; set => base.SplitLevel = value; }

        /// <summary>
        /// Its value decides whether Update locks DatumLevel.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Auto Datum")]
        [Category(" General")]
        [Description("Auto datum")]
        [PropertyOrderAttribute(23)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyAttributesProviderAttribute("Update")]
        public override bool AutoDatum { get; set; }

        [Browsable(true)]
        [DisplayName("Datum Level")]
        [Category(" General")]
        [Description("Datum level in meter")]
        [PropertyOrderAttribute(24)]
        [PropertyAttributesProviderAttribute("Update")]
        public override double DatumLevel { get; set; }

        [DisplayName("Drain Types")]
        [Category("Drainage & Kerb")]
        [Description("The selected drain type in cross section.")]
        [PropertyOrderAttribute(1)]
        public Drain.DrainType DrainType { get; set; }

        [DisplayName("Kerb Types")]
        [Category("Drainage & Kerb")]
        [Description("The selected kerb type in cross section.")]
        [PropertyOrderAttribute(3)]
        public KerbType KerbType { get; set; }

        /// <summary>
        /// Called with one property's attributes at a time. Only DatumLevel is affected, becoming
        /// read-only whenever AutoDatum is true; every other property is left as it is.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.Name == nameof(DatumLevel))
            {
                prop.IsReadOnly = this.AutoDatum;
            }
        }


        /// <summary>
        /// Builds new layer objects on every call, so LoadDefaults never hands out instances shared
        /// between objects.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults()
        {
            return new Dictionary<LineLayerEnum, DetailLineLayer>
            {
                { LineLayerEnum.Table, new DetailLineLayer { Name = "Table", IsVisible = true,  PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Gray} },
                { LineLayerEnum.LineInput, new DetailLineLayer { Name = "LineInput", IsVisible = true,  PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Yellow} },
                { LineLayerEnum.RoadCurve, new DetailLineLayer { Name = "RoadCurve", IsVisible = true,  PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.Chainage, new DetailLineLayer { Name = "Chainage", IsVisible = true,  PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Cyan} }
            };
        }

        /// <summary>
        /// TextHeight ranges from 3 to 200 here. These are starting heights, before the scale
        /// setters in LoadDefaults pass the layers to NormalizeText.
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault()
        {
            return new Dictionary<TextLayerEnum, DetailTextLayer>
            {
                { TextLayerEnum.Label, new DetailTextLayer { PenSystemColor = Color.Green, IsVisible = true , Name = "Label", TextHeight = 60, VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft} },
                { TextLayerEnum.Title, new DetailTextLayer { PenSystemColor = Color.Red, IsVisible = true, Name = "Title", TextHeight = 200, VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter, TextLineFlags = TextEnum.TextLineFlags.UnderLine } },
                { TextLayerEnum.Chainage, new DetailTextLayer { PenSystemColor = Color.Cyan, IsVisible = true, Name = "Chainage", TextHeight = 60, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None } },
                { TextLayerEnum.NumericalScale, new DetailTextLayer { PenSystemColor = Color.Gray, IsVisible = true, Name = "NumericalScale", TextHeight = 60, VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None } },
                { TextLayerEnum.TableText, new DetailTextLayer { IsVisible = true, Name = "TableTxt", TextHeight = 100, PenSystemColor = Color.LightGray, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None } },
                { TextLayerEnum.TableLabel, new DetailTextLayer { IsVisible = true, Name = "TableLabel", TextHeight = 3, PenSystemColor = Color.LightGray, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,  HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None } },
                { TextLayerEnum.ScaleTxt, new DetailTextLayer { IsVisible = true, Name = "ScaleTxt", TextHeight = 3, PenSystemColor = Color.Red, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,  HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None } },
            };
        }

        public override void Serialize(BinaryWriter writer)
        {
            // VersionCurr always returns 8, so only the case 8 branch runs here.
            writer.Write(VersionCurr);
            switch (VersionCurr)
            {
                case 1:
                    Serialize1(writer);
                    break;
                case 2:
                    Serialize2(writer);
                    break;
                case 3:
                    Serialize3(writer);
                    break;
                case 4:
                    Serialize4(writer);
                    break;
                case 5:
                    Serialize5(writer);
                    break;
                case 6:
                    Serialize6(writer);
                    break;
                case 7:
                    Serialize7(writer);
                    break;
                case 8:
                    Serialize8(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        private void Serialize1(BinaryWriter binaryWriter)
        {
            // Base fields come first, then the two scales. Every later SerializeN runs this chain
            // before writing its own fields, so the field order in the stream is fixed by version.
            base.Serialize(binaryWriter);
            binaryWriter.Write(HorizontalScale);
            binaryWriter.Write(VerticalScale);
        }

        private void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            var converter = new ColorConverter();
            // Writes a string that Deserialize2 reads and discards. It must stay so that the
            // offsets written by Serialize3 remain where Deserialize3 expects them.
            binaryWriter.Write("");
        }

        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);
            binaryWriter.Write(XSLHSOffset);
            binaryWriter.Write(XSRHSOffset);
        }

        private void Serialize4(BinaryWriter binaryWriter)
        {
            Serialize3(binaryWriter);
            binaryWriter.Write(DecimalPoint);
        }

        private void Serialize5(BinaryWriter binaryWriter)
        {
            Serialize4(binaryWriter);
            binaryWriter.Write(ChainageInterval);
        }

        private void Serialize6(BinaryWriter binaryWriter)
        {
            Serialize5(binaryWriter);
            // The datum settings and SplitLevel were added together in version 6 and are read back
            // in this same order by Deserialize6.
            binaryWriter.Write(AutoDatum);
            binaryWriter.Write(DatumLevel);
            binaryWriter.Write(SplitLevel);
        }

        private void Serialize7(BinaryWriter binaryWriter)
        {
            Serialize6(binaryWriter);
            // Enums are written as ints, so their numeric values must stay stable for older files
            // to load correctly.
            binaryWriter.Write((int)DrainType);
            binaryWriter.Write(KerbOn);
            binaryWriter.Write((int)KerbType);
        }

        private void Serialize8(BinaryWriter binaryWriter)
        {
            Serialize7(binaryWriter);
            binaryWriter.Write((int)TypeOfCrossSection);
        }

        public override void Deserialize(BinaryReader reader)
        {
            // Accepts versions 1 to 8. Fields introduced after the stored version are not read and
            // keep their current values, which after construction are the LoadDefaults ones.
            // Example: a version-5 file restores everything up to ChainageInterval, while
            // AutoDatum stays true and KerbType stays TypeA.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 5:
                    Deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
                case 8:
                    Deserialize8(reader);
                    break;
                default:
                    // Any other number, including a version above 8, stops loading with
                    // SerializeVersionNotFound after the version int has been consumed.
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            // Assigning through the setters renormalizes the text layers twice: first with the new
            // horizontal and old vertical scale, then with both new ones.
            HorizontalScale = reader.ReadDouble();
            VerticalScale = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);

            var converter = new ColorConverter();

            // Consumes the string written by Serialize2 without using it, keeping the reader
            // aligned for the offsets that follow.
            reader.ReadString();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            XSLHSOffset = reader.ReadDouble();
            XSRHSOffset = reader.ReadDouble();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            DecimalPoint = reader.ReadInt32();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            ChainageInterval = reader.ReadDouble();
        }

        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            AutoDatum = reader.ReadBoolean();
            DatumLevel = reader.ReadDouble();
            SplitLevel = reader.ReadDouble();
        }

        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
            // The int is cast directly, so a stored number with no matching member still loads as
            // that number.
            DrainType = (Drain.DrainType)reader.ReadInt32();
            KerbOn = reader.ReadBoolean();
            KerbType = (KerbType)reader.ReadInt32();
        }

        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            // Last step of the chain; a version-8 stream ends here.
            TypeOfCrossSection = (CrossSectionType)reader.ReadInt32();
        }
    }

}
