/*
 * Holds the default drawing layers for a cut-section drawing: nineteen Layer objects and one
 * LayoutSettings, each built in the constructor with a name, a colour and line, text or hatch
 * properties. Serialize writes the nineteen layers in a fixed order, then LayoutSettings, as
 * format version 9. Deserialize chooses a read path from the stored version. Version 1 reads
 * legacy records, versions 2 to 7 read the old order with extra records that are thrown away, and
 * later versions read exactly what Serialize writes. Every path ends in LayersValueIntegrityCheck,
 * which corrects values against a freshly built default instance.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using LegacyLayer = DALSARIO.MiTS.Common.Data.Legacy.Layer;
using LegacyTextLayer = DALSARIO.MiTS.Common.Data.Legacy.TextLayer;
using WinColors = System.Windows.Media.Colors;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    public class CutSectionLayers : ObservableObject, IMESSerializable, ILayers
    {
        /// <summary>
        /// Lazy sequence of the nineteen layers in the same order Serialize writes them. Each
        /// enumeration reads the current property values. LayoutSettings is not part of it.
        /// LayersValueIntegrityCheck passes this sequence and a default instance's sequence to
        /// EnsureProperties, so both come from this one getter and keep the same order.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Platform;
                yield return Terrain;
                yield return Dot;
                yield return Table;
                yield return Boundary;
                yield return TickMark;
                yield return EarthWorks;
                yield return OGL;
                yield return TableText;
                yield return Title;
                yield return WarningMessage;
                yield return TableLabel;
                yield return Scale;
                yield return Axis;
                yield return Gradient;
                yield return Cut;
                yield return Fill;
                yield return Subgrade;
                yield return TopSoil;
            }
        }

        /// <summary>
        /// Get-only and assigned once in the constructor, so Deserialize hands this same instance
        /// to the reader and never replaces it.
        /// </summary>
        public LayoutSettings LayoutSettings { get; }
        /// <summary>
        /// Each layer is stored through the base class's Get/Set. The setters are private, so only
        /// the constructor assigns the instances, and the deserialize paths pass these existing
        /// instances to the reader.
        /// </summary>
        public Layer Platform
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Terrain
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Dot
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Table
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Boundary
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TickMark
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer EarthWorks
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer OGL
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TableText
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Title
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer WarningMessage
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TableLabel
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Scale
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Axis
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Gradient
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }
        public Layer Cut
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Fill
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer Subgrade
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        public Layer TopSoil
        {
            get { return Get<Layer>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Builds the defaults. Every layer gets true as the third Layer argument. Names come from
        /// LineLayerEnum for line layers, TextLayerEnum for text layers and SolidLayerEnum for
        /// Subgrade. LayersValueIntegrityCheck creates another instance through this constructor
        /// and uses its values as the reference, so changing a default here also changes what old
        /// files are corrected to.
        /// </summary>
        public CutSectionLayers()
        {
            // Platform is named from the line enum but gets TextProperties (height 300) as well as
            // LineProperties.
            Platform = new Layer(LineLayerEnum.Platform.ToString(), WinColors.Red, true)
            {
                TextProperties = new TextProperties { Height = 300 },
                LineProperties = new LineProperties()
            };

            Terrain = new Layer(LineLayerEnum.Terrain.ToString(), WinColors.LightGray, true)
            {
                LineProperties = new LineProperties { PenStyle = LineEnum.PenStyleConstant.DASHEDX2 }
            };

            Dot = new Layer(LineLayerEnum.Dot.ToString(), WinColors.BlueViolet, true)
            {
                LineProperties = new LineProperties { PenStyle = LineEnum.PenStyleConstant.DASHEDX2 }
            };

            Table = new Layer(LineLayerEnum.Table.ToString(), WinColors.Green, true)
            {
                LineProperties = new LineProperties()
            };

            Boundary = new Layer(LineLayerEnum.Boundary.ToString(), WinColors.Yellow, true)
            {
                LineProperties = new LineProperties()
            };

            TickMark = new Layer(LineLayerEnum.TickMark.ToString(), WinColors.Green, true)
            {
                LineProperties = new LineProperties()
            };

            EarthWorks = new Layer(LineLayerEnum.Earthworks.ToString(), WinColors.Yellow, true)
            {
                LineProperties = new LineProperties()
            };

            OGL = new Layer(LineLayerEnum.Ogl.ToString(), WinColors.Cyan, true)
            {
                LineProperties = new LineProperties()
            };

            TableText = new Layer(TextLayerEnum.TableText.ToString(), WinColors.Green, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 650,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                }
            };

            Title = new Layer(TextLayerEnum.Title.ToString(), WinColors.Chocolate, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 1500,
                    HorizontalJustification = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBaseLine,
                    LineFlags = TextEnum.TextLineFlags.CenterLine
                }
            };

            WarningMessage = new Layer(TextLayerEnum.WarningMsg.ToString(), WinColors.Red, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 5000,
                }
            };

            TableLabel = new Layer(TextLayerEnum.TableLabel.ToString(), WinColors.Green, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 700,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft
                }
            };

            // These Scale text values (height 10000, aligned horizontal, centred vertical) are
            // what files of version 5 or older are reset to.
            Scale = new Layer(TextLayerEnum.ScaleTxt.ToString(), WinColors.Green, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 10000,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorAligned,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen
                }
            };

            Axis = new Layer(TextLayerEnum.Axis.ToString(), WinColors.Green, true)
            {
                TextProperties = new TextProperties()
                {
                    Height = 700,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorRight,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerTop,
                }
            };

            Gradient = new Layer(TextLayerEnum.Gradient.ToString(), WinColors.Green, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 300,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorAligned,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen
                }
            };

            // Cut, Fill and TopSoil carry both text properties and hatch properties.
            Cut = new Layer(TextLayerEnum.Cut.ToString(), WinColors.Blue, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 1500,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                },
                HatchProperties = new HatchProperties()
            };

            Fill = new Layer(TextLayerEnum.Fill.ToString(), WinColors.Pink, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 1500,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                },
                HatchProperties = new HatchProperties()
            };

            TopSoil = new Layer(TextLayerEnum.TopSoil.ToString(), WinColors.Cyan, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 1500,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                },
                HatchProperties = new HatchProperties()
            };

            // Subgrade comes from SolidLayerEnum and gets only hatch properties, with no text or
            // line properties.
            Subgrade = new Layer(SolidLayerEnum.Subgrade.ToString(), WinColors.Yellow, true)
            {
                HatchProperties = new HatchProperties()
            };

            LayoutSettings = new LayoutSettings
            {
                Color = WinColors.Black,
            };
        }

        /// <summary>
        /// Written as the stored version. The branches in Deserialize and LayersValueIntegrityCheck
        /// compare against this number, so a change to the write order needs a new version and a
        /// matching read branch.
        /// </summary>
        uint IMESSerializable.Version
        {
            get { return 9; }
        }

        /// <summary>
        /// This write order is the file layout. The version 8 and later path in Deserialize reads
        /// in exactly this order, and LayoutSettings must come last.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Platform);
            writer.Write(Terrain);
            writer.Write(Dot);
            writer.Write(Table);
            writer.Write(Boundary);
            writer.Write(TickMark);
            writer.Write(EarthWorks);
            writer.Write(OGL);
            writer.Write(TableText);
            writer.Write(Title);
            writer.Write(WarningMessage);
            writer.Write(TableLabel);
            writer.Write(Scale);
            writer.Write(Axis);
            writer.Write(Gradient);
            writer.Write(Cut);
            writer.Write(Fill);
            writer.Write(Subgrade);
            writer.Write(TopSoil);
            writer.Write(LayoutSettings);
        }

        /// <summary>
        /// Runs after every deserialize path. The version checks stack: version 5 gets both the
        /// TableLabel and Scale corrections, version 8 gets only the TableLabel one, and version 9
        /// gets only the EnsureProperties pass.
        /// </summary>
        void LayersValueIntegrityCheck(uint version)
        {
            // Fresh instance built through the constructor, used only as the source of reference
            // values.
            CutSectionLayers defaultValue = new CutSectionLayers();

            if (version <= 8)
            {
                // Files of version 8 or older get TableLabel's horizontal justification forced to
                // left, the same as the constructor default.
                TableLabel.TextProperties.HorizontalJustification = TextEnum.ConstHorJust.VdTextHorLeft;
            }
            if (version <= 5)
            {
                // For version 5 or older, Scale's height and both justifications are copied from
                // the default instance, so stored Scale text values from those files are dropped.
                Scale.TextProperties.Height = defaultValue.Scale.TextProperties.Height;
                Scale.TextProperties.HorizontalJustification = defaultValue.Scale.TextProperties.HorizontalJustification;
                Scale.TextProperties.VerticalJustification = defaultValue.Scale.TextProperties.VerticalJustification;
            }
            // Runs for every version, comparing each current layer with the default layer at the
            // same position in Layers.
            SerializationHelper.EnsureProperties(Layers, defaultValue.Layers);
        }

        /// <summary>
        /// Handles versions 2 to 7, because Deserialize sends version 1 elsewhere first.
        /// </summary>
        private void DeserializeVerLessThan7(IMESDeserializer reader, uint version)
        {
            reader.ReadObject<Layer>(Platform);
            reader.ReadObject<Layer>(Terrain);
            reader.ReadObject<Layer>(Dot);
            reader.ReadObject<Layer>(Table);
            reader.ReadObject<Layer>(Boundary);
            reader.ReadObject<Layer>(TickMark);
            reader.ReadObject<Layer>(EarthWorks);
            reader.ReadObject<Layer>(OGL);
            reader.ReadObject<Layer>(TableText);
            reader.ReadObject<Layer>(Title);
            reader.ReadObject<Layer>(WarningMessage);
            reader.ReadObject<Layer>(TableLabel);
            // Two stored records between TableLabel and Scale are read into throwaway Layer
            // objects, so the later records stay lined up with the right properties.
            reader.ReadObject<Layer>(new Layer());
            reader.ReadObject<Layer>(new Layer());
            reader.ReadObject<Layer>(Scale);
            reader.ReadObject<Layer>(Axis);
            reader.ReadObject<Layer>(Gradient);
            reader.ReadObject<Layer>(Cut);
            reader.ReadObject<Layer>(Fill);
            reader.ReadObject<Layer>(Subgrade);
            reader.ReadObject<Layer>(TopSoil);
            // Trailing records depend on the version. Version 2 stops after the 21 layer records,
            // versions 3 and 4 add LayoutSettings, versions 5 and 6 add one discarded layer, and
            // version 7 adds a second. For example, version 6 reads 21 + 1 + 1 = 23 objects.
            if (version <= 2) return;

            reader.ReadObject<LayoutSettings>(LayoutSettings);
            if (version <= 4) return;
            reader.ReadObject<Layer>(new Layer());
            if (version <= 6) return;
            reader.ReadObject<Layer>(new Layer());
        }

        /// <summary>
        /// Dispatches on the stored version. The finally block runs the integrity check even when a
        /// read throws, so partly read layers are still corrected before the exception moves on to
        /// the caller.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Version 1 must be checked before the version 7 bound, since it would also
                // satisfy version <= 7.
                if (version == 1)
                {
                    DeserializeVer1(reader);
                    return;
                }
                if (version <= 7)
                {
                    DeserializeVerLessThan7(reader, version);
                    return;
                }

                // Version 8 and later has no placeholder records and reads the same order
                // Serialize writes.
                reader.ReadObject<Layer>(Platform);
                reader.ReadObject<Layer>(Terrain);
                reader.ReadObject<Layer>(Dot);
                reader.ReadObject<Layer>(Table);
                reader.ReadObject<Layer>(Boundary);
                reader.ReadObject<Layer>(TickMark);
                reader.ReadObject<Layer>(EarthWorks);
                reader.ReadObject<Layer>(OGL);
                reader.ReadObject<Layer>(TableText);
                reader.ReadObject<Layer>(Title);
                reader.ReadObject<Layer>(WarningMessage);
                reader.ReadObject<Layer>(TableLabel);
                reader.ReadObject<Layer>(Scale);
                reader.ReadObject<Layer>(Axis);
                reader.ReadObject<Layer>(Gradient);
                reader.ReadObject<Layer>(Cut);
                reader.ReadObject<Layer>(Fill);
                reader.ReadObject<Layer>(Subgrade);
                reader.ReadObject<Layer>(TopSoil);
                reader.ReadObject<LayoutSettings>(LayoutSettings);
            }
            finally
            {
                LayersValueIntegrityCheck(version);
            }
        }

        /// <summary>
        /// Version 1 stored legacy types. Each record is read as LegacyTextLayer or LegacyLayer,
        /// and its Update is called with the matching current layer. Only 17 records are read,
        /// ending at Gradient. Cut, Fill, Subgrade, TopSoil and LayoutSettings are not read in this
        /// path and keep their constructor values.
        /// </summary>
        private void DeserializeVer1(IMESDeserializer reader)
        {
            // Platform's record is read as a text layer here, while the line layers below use
            // LegacyLayer.
            reader.ReadObject<LegacyTextLayer>().Update(Platform);
            reader.ReadObject<LegacyLayer>().Update(Terrain);
            reader.ReadObject<LegacyLayer>().Update(Dot);
            reader.ReadObject<LegacyLayer>().Update(Table);
            reader.ReadObject<LegacyLayer>().Update(Boundary);
            reader.ReadObject<LegacyLayer>().Update(TickMark);
            reader.ReadObject<LegacyLayer>().Update(EarthWorks);
            reader.ReadObject<LegacyLayer>().Update(OGL);
            reader.ReadObject<LegacyTextLayer>().Update(TableText);
            reader.ReadObject<LegacyTextLayer>().Update(Title);
            reader.ReadObject<LegacyTextLayer>().Update(WarningMessage);
            reader.ReadObject<LegacyTextLayer>().Update(TableLabel);
            // Same two discarded records as in the version 2 to 7 layout, applied to throwaway
            // Layer objects.
            reader.ReadObject<LegacyTextLayer>().Update(new Layer());
            reader.ReadObject<LegacyTextLayer>().Update(new Layer());
            reader.ReadObject<LegacyTextLayer>().Update(Scale);
            reader.ReadObject<LegacyTextLayer>().Update(Axis);
            reader.ReadObject<LegacyTextLayer>().Update(Gradient);
        }
    }
}
