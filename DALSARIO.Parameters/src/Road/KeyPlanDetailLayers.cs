/*
 * Holds the drawing settings for a road key plan: named text and line layers keyed by enum, a
 * scale, a chainage offset, a decimal-place count and a superelevation-annotation switch. The
 * constructor fills all of them through LoadDefaults. Serialize writes the current version number
 * and then a chain of blocks, where each version's writer first calls the previous version's
 * writer and then appends its own fields. Deserialize reads the version number and follows the
 * same chain, so an older stream leaves later fields at the values already on the instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DALSARIO.Parameters.Converter;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters.Road
{
    /// <summary>
    /// The base class supplies the TextLayers and LineLayers dictionaries and the base part of the
    /// binary format read and written below.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class KeyPlanDetailLayers : BaseDetailParameters<TextLayerEnum,LineLayerEnum>
    {
        public KeyPlanDetailLayers()
        {
            // Runs LoadDefaults so a new instance already has every default layer, which
            // Deserialize relies on when it indexes LineLayers after loading.
            LoadDefaults();
        }

        /// <summary>
        /// Existing dictionaries are cleared and kept, and new ones are created only when null; the
        /// default builders construct new layer objects on each call, so a reset never reuses layer
        /// instances from earlier defaults.
        /// </summary>
        public override void LoadDefaults()
        {
            if (this.TextLayers is not null)
            {
                this.TextLayers.Clear();
            }
            else
            {
                this.TextLayers = new Dictionary<TextLayerEnum, DetailTextLayer>();
            }

            // Add would throw on a duplicate key, which cannot happen here because the dictionary
            // was just cleared or created.
            foreach (KeyValuePair<TextLayerEnum, DetailTextLayer> pair in KeyPlanDetailLayers.TextLayersDefault())
                this.TextLayers.Add(pair.Key, pair.Value);

            if (this.LineLayers is not null)
            {
                this.LineLayers.Clear();
            }
            else
            {
                this.LineLayers = new Dictionary<LineLayerEnum, DetailLineLayer>();
            }

            foreach (KeyValuePair<LineLayerEnum, DetailLineLayer> pair2 in KeyPlanDetailLayers.LineLayersDefaults())
                this.LineLayers.Add(pair2.Key, pair2.Value);

            // Sets the field rather than the Scale property, so NormalizeText does not run on the
            // default text heights; 0.001 is the 1 : 1000 case.
            m_Scale = 0.001;
            ChainageDistance = 10;
            DecimalPoint = 3;
            ShowSEAnnotations = true;
        }

        /// <summary>
        /// Format version written by Serialize; raising it needs a matching SerializeN and
        /// DeserializeN pair and new cases in both switches.
        /// </summary>
        [Browsable(false)]
        public int VersionCurr => 6;


        /// <summary>
        /// Declared with new, so it hides the base Scale and code holding the object as the base
        /// type reaches the base member instead. Setting it rescales every text layer through
        /// NormalizeText, using the same value for both axes; Deserialize and LoadDefaults write
        /// m_Scale directly and skip that step.
        /// </summary>
        [Category("General")]
        [DisplayName("Horizontal Scale (x : 1)")]
        [PropertyOrder(0)]
        [Browsable(false)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        public new double Scale
        {
            get => m_Scale;
            set
            {
                m_Scale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, m_Scale, m_Scale);
            }
        }

        [Category("General")]
        [DisplayName("Distance of chainage from road")]
        [PropertyOrder(1)]
        [Description("Distance of the chainage marking from the outer edge of road in horizontal detailing.")]
        public int ChainageDistance { get; set; }

        [Category("General")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(2)]
        [Description("Number of decimal points to display.")]
        public int DecimalPoint { get; set; }

        [Category("General")]
        [DisplayName("Superelevation annotation on Plan")]
        [PropertyOrder(3)]
        [Description("Show superelevation annotations on horizontal plan.")]
        public bool ShowSEAnnotations { get; set; }

        /// <summary>
        /// Builds a new dictionary on each call; the LineInput layer is named FinalCL, the same
        /// name Deserialize reapplies after loading.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults() => new()
        {
            { LineLayerEnum.Table, new () { Name = "Table", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Gray } },
            { LineLayerEnum.LineInput, new () { Name = "FinalCL", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Yellow} },
            { LineLayerEnum.RoadCurve, new () { Name = "OriginalCL", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Aqua } },
            { LineLayerEnum.LineConnect, new () { Name = "LineConnect", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Gray } },
            { LineLayerEnum.SuperElevation, new () { Name = "SE Annotation", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.FromArgb(255, 255, 191, 127) } }
        };

        /// <summary>
        /// Five text layers; Label is centred vertically while the other four sit on the baseline,
        /// and Width and Junction are centred horizontally at a smaller height.
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault() => new ()
        {
            { TextLayerEnum.Label, new () { PenSystemColor = Color.Green, IsVisible = true, Name = "Label", TextHeight = 3000.0, VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft} },
            { TextLayerEnum.Chainage, new () { PenSystemColor = Color.Cyan, IsVisible = true, Name = "ChainageTxt", TextHeight = 3000.0, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None} },
            { TextLayerEnum.TableText, new () { IsVisible = true, Name = "TableTxt", TextHeight = 3000.0, PenSystemColor = Color.LightGray, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, TextLineFlags = TextEnum.TextLineFlags.None} },
            { TextLayerEnum.Width, new () { IsVisible = true, Name = "Width", TextHeight = 1000.0, PenSystemColor = Color.Cyan, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter, TextLineFlags = TextEnum.TextLineFlags.None} },
            { TextLayerEnum.Junction, new () { IsVisible = true, Name = "Junction", TextHeight = 1000.0, PenSystemColor = Color.White, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter, TextLineFlags = TextEnum.TextLineFlags.None} },
        };

        /// <summary>
        /// VersionCurr is 6, so the switch goes to Serialize6, which calls Serialize5, 4, 3 and 2
        /// in turn: the stream holds the version int, the base data, the scale, a string, the
        /// chainage distance, the decimal places and the annotation flag, in that order.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(VersionCurr);
            switch (VersionCurr)
            {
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
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        /// <summary>
        /// The base block comes first so the readers can call base.Deserialize before reading the
        /// scale.
        /// </summary>
        private void Serialize2(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(m_Scale);
        }

        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);

            ColorConverter colorConverter = new();

            // Writes one string in the version 3 slot; Deserialize3 reads one string there and
            // discards it, keeping writer and reader aligned.
            binaryWriter.Write("");
        }

        private void Serialize4(BinaryWriter binaryWriter)
        {
            Serialize3(binaryWriter);

            binaryWriter.Write(ChainageDistance);
        }

        private void Serialize5(BinaryWriter binaryWriter)
        {
            Serialize4(binaryWriter);
            binaryWriter.Write(DecimalPoint);
        }

        private void Serialize6(BinaryWriter binaryWriter)
        {
            Serialize5(binaryWriter);
            binaryWriter.Write(ShowSEAnnotations);
        }

        /// <summary>
        /// Each DeserializeN reads exactly what the matching SerializeN wrote. Version 1 has no
        /// writer here and is read with its own layout.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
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
                default:
                    throw new SerializeVersionNotFound(version);
            }

            // Forces the LineInput line layer back to the name FinalCL, whatever the stream held;
            // the indexer throws KeyNotFoundException if LineLayers has no LineInput entry after
            // loading.
            LineLayers[LineLayerEnum.LineInput].Name = "FinalCL";
        }

        /// <summary>
        /// After the scale, version 1 carries two doubles and a boolean, which are read only to
        /// move the reader past them.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            // Written to the field, so loading does not run NormalizeText.
            m_Scale = reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadBoolean();
        }

        private void Deserialize2(BinaryReader reader)
        {
            base.Deserialize(reader);
            m_Scale = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);

            ColorConverter colorConverter = new();

            reader.ReadString();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            ChainageDistance = reader.ReadInt32();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            DecimalPoint = reader.ReadInt32();
        }

        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            ShowSEAnnotations = reader.ReadBoolean();
        }

        /// <summary>
        /// Backing value for Scale.
        /// </summary>
        private double m_Scale;
    }
}
