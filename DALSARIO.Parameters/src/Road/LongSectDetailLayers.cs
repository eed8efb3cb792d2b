/*
 * Holds the settings for drawing a road longitudinal section: text and line layers keyed by enum,
 * separate horizontal and vertical scales, chainage and break intervals, datum options, decimal
 * places, and a table of row layers with a display order. LoadDefaults, run by the constructor,
 * fills all of them. TableEntries maps each row kind to its layer while TableEntryOrder lists the
 * kinds in drawing order, and OrderedList and the indexers read the two together. Serialize writes
 * version 8 as a chain in which each writer first calls the previous version's writer. Deserialize
 * reads any version from 1 to 8 through the mirrored chain and multiplies text heights by 1000 for
 * versions below 7.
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
    /// Also implements ITableLayersContainer over TableEntry, exposed through OrderedList, Count
    /// and the indexers.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class LongSectDetailLayers : BaseDetailParameters<TextLayerEnum, LineLayerEnum>, ITableLayersContainer<LongSectDetailLayers.TableEntry>
    {
        /// <summary>
        /// One layer per row kind; LoadDefaults adds all seven enum members, and Deserialize8 only
        /// replaces layers whose key is already present, so after those calls the key set is the
        /// default seven unless a caller assigns a new dictionary.
        /// </summary>
        [Browsable(false)]
        public Dictionary<TableEntry, TableLayer> TableEntries { get; set; }

        /// <summary>
        /// Drawing order of table rows; it can list a kind twice or a kind missing from
        /// TableEntries, since Deserialize8 copies it from the stream without checks.
        /// </summary>
        [Browsable(false)]
        public List<TableEntry> TableEntryOrder { get; set; }

        public LongSectDetailLayers()
        {
            // Filling defaults first gives Deserialize existing TableEntries and TableEntryOrder
            // to update, and leaves fields that an older stream lacks at their default values.
            LoadDefaults();
        }

        /// <summary>
        /// Text and line dictionaries are cleared and refilled in place, while TableEntries and
        /// TableEntryOrder are replaced with new instances on each call.
        /// </summary>
        public override void LoadDefaults()
        {
            if (TextLayers is not null)
            {
                TextLayers.Clear();
            }
            else
            {
                TextLayers = new Dictionary<TextLayerEnum, DetailTextLayer>();
            }

            foreach (KeyValuePair<TextLayerEnum, DetailTextLayer> current in TextLayersDefault())
            {
                TextLayers.Add(current.Key, current.Value);
            }

            if (LineLayers is not null)
            {
                LineLayers.Clear();
            }
            else
            {
                LineLayers = new Dictionary<LineLayerEnum, DetailLineLayer>();
            }

            foreach (KeyValuePair<LineLayerEnum, DetailLineLayer> current2 in LineLayersDefaults())
            {
                LineLayers.Add(current2.Key, current2.Value);
            }

            // These write the backing fields, not the scale properties, so NormalizeText does not
            // run on the default text heights.
            m_HorizontalScale = 0.0025;
            m_VerticalScale = 0.005;
            ChainageInterval = 20.0;
            // Zero means no breaks, and the BreakInterval setter leaves 0 unchanged.
            m_BreakInterval = 0.0;
            // No property exposes this value in this class; it is written and read in the version
            // 5 block.
            m_datumGridXInterval = 20;
            DatumGridYInterval = 5;
            DecimalPoint = 3;

            TableEntries = new Dictionary<TableEntry, TableLayer>
            {
                { TableEntry.FinishedLevel, new TableLayer { Symbol = "Finished Level",   Description = "Finished Level",IsVisible = true} },
                { TableEntry.EarthworksLevel, new TableLayer { Symbol = "EarthWorks Level", Description = "EarthWorks Level", IsVisible = true} },
                { TableEntry.GroundLevel, new TableLayer {Symbol = "Ground Level", Description = "Ground Level", IsVisible = true}},
                { TableEntry.Chainage, new TableLayer {Symbol = "Chainage/Station", Description = "Chainage/Station", IsVisible = true}},
                { TableEntry.HorizontalAlignment, new TableLayer {Symbol = "Horizontal Alignment", Description = "Horizontal Alignment", IsVisible = true}},
                { TableEntry.SuperElevation, new TableLayer {Symbol = "Superelevation", Description = "Superelevation", IsVisible = true}},
                { TableEntry.VerticalAlignment, new TableLayer {Symbol = "Vertical Alignment", Description = "Vertical Alignment", IsVisible = true}}
            };

            // Row order differs from the enum's declaration order: EarthworksLevel comes second
            // here but is the last enum member.
            TableEntryOrder = new List<TableEntry>
            {
                TableEntry.FinishedLevel,
                TableEntry.EarthworksLevel,
                TableEntry.GroundLevel,
                TableEntry.Chainage,
                TableEntry.HorizontalAlignment,
                TableEntry.SuperElevation,
                TableEntry.VerticalAlignment
            };
        }

        /// <summary>
        /// Format version written by Serialize; a new version needs a SerializeN and DeserializeN
        /// pair and cases in both switches.
        /// </summary>
        [Browsable(false)]
        public int VersionCurr => 8;

        /// <summary>
        /// Serialize8 stores these as their int values, so existing members must keep their
        /// positions; adding new members at the end leaves stored data readable.
        /// </summary>
        public enum TableEntry
        {
            [Description("Finished Level")]
            FinishedLevel,
            [Description("Ground Level")]
            GroundLevel,
            [Description("Chainage/Station")]
            Chainage,
            [Description("Horizontal Alignment")]
            HorizontalAlignment,
            [Description("Superelevation")]
            SuperElevation,
            [Description("Vertical Alignment")]
            VerticalAlignment,
            [Description("EarthWorks Level")]
            EarthworksLevel
        }

        /// <summary>
        /// Runs lazily, so a kind in TableEntryOrder that is missing from TableEntries throws
        /// KeyNotFoundException during enumeration rather than at the call; a kind listed twice
        /// yields the same layer twice.
        /// </summary>
        public IEnumerable<TableLayer> OrderedList()
        {
            foreach (TableEntry entry in TableEntryOrder)
            {
                yield return TableEntries[entry];
            }
        }

        /// <summary>
        /// Counts TableEntries, not TableEntryOrder, so it can differ from the number of layers
        /// OrderedList yields once Deserialize8 loads an order of another length.
        /// </summary>
        [Browsable(false)]
        public int Count => TableEntries.Count;

        /// <summary>
        /// Reads and writes positions in TableEntryOrder; setting a position to a kind that is
        /// already listed leaves that kind in the list twice, and an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public TableEntry this[int index]
        {
            get => TableEntryOrder[index];
            set => TableEntryOrder[index] = value;
        }

        /// <summary>
        /// Looks up the layer for a row kind, throwing KeyNotFoundException when that kind has
        /// none.
        /// </summary>
        public TableLayer this[TableEntry key] => TableEntries[key];

        /// <summary>
        /// Setting it rescales text through NormalizeText with the new horizontal value and the
        /// current vertical one; Deserialize writes the field directly and skips that step.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Horizontal Scale (x : 1)")]
        [PropertyOrder(11)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double HorizontalScale
        {
            get => m_HorizontalScale;
            set
            {
                m_HorizontalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        /// <summary>
        /// Like HorizontalScale, a change here passes both current scales to NormalizeText.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Vertical Scale (x : 1)")]
        [PropertyOrder(12)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double VerticalScale
        {
            get => m_VerticalScale;
            set
            {
                m_VerticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        [Category("General")]
        [DisplayName("Chainage Interval (m)")]
        [PropertyOrder(13)]
        [Description("The interval between each chainage, in meter.")]
        public double ChainageInterval { get; set; }

        /// <summary>
        /// Values strictly between 0 and 100 become 100: 50 gives 100, 0 stays 0, 150 stays 150,
        /// and a negative value stays as given because it fails the greater-than-zero test.
        /// Deserialize2 sets the field directly, so a stored value is not clamped.
        /// </summary>
        [Category("General")]
        [DisplayName("Break Interval (m)")]
        [PropertyOrder(14)]
        [Description("The length of each detailed section of a road, in meter.\nMinimum break interval is 100m. Set the parameter to 0 to disable it.")]
        public double BreakInterval
        {
            get => m_BreakInterval;
            set => m_BreakInterval = value < 100 && value > 0 ? 100 : value;
        }

        /// <summary>
        /// While true, Update marks DatumLevel read-only.
        /// </summary>
        [Browsable(true)]
        [Category("Datum")]
        [DisplayName("Auto Datum")]
        [PropertyOrder(10)]
        [Description("Auto datum")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyAttributesProvider("Update")]
        public override bool AutoDatum { get; set; }

        [Browsable(true)]
        [Category("Datum")]
        [DisplayName("Datum Level")]
        [PropertyOrder(11)]
        [Description("Datum level in meter")]
        [PropertyAttributesProvider("Update")]
        public override double DatumLevel { get; set; }

        /// <summary>
        /// Stored as an int in the version 5 block, right after the X interval.
        /// </summary>
        [Category("Datum")]
        [DisplayName("Datum Grid Vert. Distance")]
        [PropertyOrder(13)]
        [Description("The distance between each horizontal grid lines.")]
        public int DatumGridYInterval { get; set; }

        [Category("General")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(1)]
        [Description("Number of decimal points to display.")]
        public int DecimalPoint { get; set; }
        /// <summary>
        /// Named by the PropertyAttributesProvider("Update") attributes on the scale and datum
        /// properties; only DatumLevel is affected, and its read-only state follows AutoDatum at
        /// the time of the call.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.Name == "DatumLevel")
            {
                prop.IsReadOnly = AutoDatum;
            }
        }
        /// <summary>
        /// Builds new layer objects on each call; the two carriageway side layers and the shoulder
        /// superelevation layer start hidden.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults()
        {
            return new Dictionary<LineLayerEnum, DetailLineLayer>
            {
                {
                    LineLayerEnum.Table, new DetailLineLayer
                    {
                        Name = "Table",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Gray
                    }
                },
                {
                    LineLayerEnum.LineInput, new DetailLineLayer
                    {
                        Name = "LineInput",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Yellow
                    }
                },
                {
                    LineLayerEnum.Grid, new DetailLineLayer
                    {
                        Name = "Grid",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.FromArgb(51, 51, 51)
                    }
                },
                {
                    LineLayerEnum.OGL, new DetailLineLayer
                    {
                        Name = "OGL",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.DASHEDX2,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.Green
                    }
                },
                {
                    LineLayerEnum.SuperElevation, new DetailLineLayer
                    {
                        Name = "SE",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.White
                    }
                },
                {
                    LineLayerEnum.Centreline, new DetailLineLayer
                    {
                        Name = "Centreline",
                        IsVisible = true,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.Yellow
                    }
                },
                {
                    LineLayerEnum.CwayLHS, new DetailLineLayer
                    {
                        Name = "Cway LHS",
                        IsVisible = false,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.FromArgb(255, 0, 128)
                    }
                },
                {
                    LineLayerEnum.CwayRHS, new DetailLineLayer
                    {
                        Name = "Cway RHS",
                        IsVisible = false,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.Aqua
                    }
                },
                {
                    LineLayerEnum.ShoulderSE, new DetailLineLayer
                    {
                        Name = "Shoulder SE",
                        IsVisible = false,
                        PenStyleType = LineEnum.PenStyleConstant.Solid,
                        LineWeight = LineEnum.ConstLineWeight.LW_0,
                        LineTypeScale = 2500.0,
                        PenSystemColor = Color.Aqua
                    }
                }
            };
        }

        /// <summary>
        /// Only VIPLabel sets a width factor, text style and font name; the other layers leave
        /// those unset here.
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault()
        {
            return new Dictionary<TextLayerEnum, DetailTextLayer>
            {
                {
                    TextLayerEnum.Label, new DetailTextLayer
                    {
                        PenSystemColor = Color.Green,
                        IsVisible = true,
                        Name = "Label",
                        TextHeight = 1200.0,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft
                    }
                },
                {
                    TextLayerEnum.Chainage, new DetailTextLayer
                    {
                        PenSystemColor = Color.Cyan,
                        IsVisible = true,
                        Name = "Chainage",
                        TextHeight = 1200.0,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                    TextLayerEnum.TableText, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "TableTxt",
                        TextHeight = 1200.0,
                        PenSystemColor = Color.LightGray,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                    TextLayerEnum.TableLabel, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "TableLabel",
                        TextHeight = 2000.0,
                        PenSystemColor = Color.LightGray,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                    TextLayerEnum.ScaleTxt, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "ScaleTxt",
                        TextHeight = 2000.0,
                        PenSystemColor = Color.Red,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                    TextLayerEnum.GridTxt, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "GridTxt",
                        TextHeight = 1500.0,
                        PenSystemColor = Color.Red,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorRight
                    }
                },
                {
                    TextLayerEnum.VIPLabel, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "VIPLabel",
                        TextHeight = 1500.0,
                        WidthFactor = 1.0,
                        PenSystemColor = Color.LightGray,
                        TextLineFlags = TextEnum.TextLineFlags.None,
                        VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                        TextStyle = TextEnum.ConstTextstyleFlag.LEFTTORIGHT,
                        FontName = "Arial"
                    }
                }
            };
        }

        /// <summary>
        /// VersionCurr is 8, so Serialize8 runs and calls 7 down to 1: the stream holds the version
        /// int, base data, both scales, chainage and break intervals, a string, auto datum and
        /// datum level, both grid intervals, decimal places, then the table block.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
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

        /// <summary>
        /// Base block first, then the two scale fields; Deserialize1 reads them in the same order.
        /// </summary>
        private void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
            binaryWriter.Write(m_HorizontalScale);
            binaryWriter.Write(m_VerticalScale);
        }

        private void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            binaryWriter.Write(ChainageInterval);
            binaryWriter.Write(m_BreakInterval);
        }

        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);

            ColorConverter colorConverter = new();

            // One string in the version 3 slot, read and discarded by Deserialize3 so writer and
            // reader stay aligned.
            binaryWriter.Write("");
        }

        private void Serialize4(BinaryWriter binaryWriter)
        {
            Serialize3(binaryWriter);
            binaryWriter.Write(AutoDatum);
            binaryWriter.Write(DatumLevel);
        }

        private void Serialize5(BinaryWriter binaryWriter)
        {
            Serialize4(binaryWriter);
            binaryWriter.Write(m_datumGridXInterval);
            binaryWriter.Write(DatumGridYInterval);
        }

        private void Serialize6(BinaryWriter binaryWriter)
        {
            Serialize5(binaryWriter);
            binaryWriter.Write(DecimalPoint);
        }

        /// <summary>
        /// Adds no fields, so a version 7 stream differs from version 6 only in its version number,
        /// which tells Deserialize to skip changeTextScale.
        /// </summary>
        private void Serialize7(BinaryWriter binaryWriter)
        {
            Serialize6(binaryWriter);
        }

        private void Serialize8(BinaryWriter binaryWriter)
        {
            Serialize7(binaryWriter);

            // Writes the count, then each key as an int followed by its layer's own serialized
            // data, in dictionary enumeration order; the order list follows as a count and ints so
            // Deserialize8 can rebuild both.
            binaryWriter.Write(TableEntries.Count);
            foreach (TableEntry tableEntry in TableEntries.Keys)
            {
                binaryWriter.Write((int)tableEntry);
                TableEntries[tableEntry].Serialize(binaryWriter);
            }

            binaryWriter.Write(TableEntryOrder.Count);
            foreach (TableEntry tableEntry in TableEntryOrder)
            {
                binaryWriter.Write((int)tableEntry);
            }
       }

        /// <summary>
        /// Versions 1 to 6 run changeTextScale after reading; 7 and 8 do not. Fields added in later
        /// versions keep their LoadDefaults values when an older stream is read.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    changeTextScale();
                    break;
                case 2:
                    Deserialize2(reader);
                    changeTextScale();
                    break;
                case 3:
                    Deserialize3(reader);
                    changeTextScale();
                    break;
                case 4:
                    Deserialize4(reader);
                    changeTextScale();
                    break;
                case 5:
                    Deserialize5(reader);
                    changeTextScale();
                    break;
                case 6:
                    Deserialize6(reader);
                    changeTextScale();
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
                case 8:
                    Deserialize8(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        /// <summary>
        /// Multiplies the height of every text layer present after the base read by 1000, so a
        /// stored height of 1.2 becomes 1200; it must run only once per load, since a second call
        /// would scale by another 1000.
        /// </summary>
        private void changeTextScale()
        {
           foreach (KeyValuePair<TextLayerEnum, DetailTextLayer> pair in TextLayers)
               pair.Value.TextHeight *= 1000;
        }

        /// <summary>
        /// Base block first, then both scales written to the fields, so NormalizeText is not run
        /// while loading.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
            m_HorizontalScale = reader.ReadDouble();
            m_VerticalScale = reader.ReadDouble();
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            ChainageInterval = reader.ReadDouble();
            m_BreakInterval = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);

            ColorConverter colorConverter = new();

            // Reads the string that Serialize3 writes in this slot and discards it.
            reader.ReadString();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            AutoDatum = reader.ReadBoolean();
            DatumLevel = reader.ReadDouble();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);

            m_datumGridXInterval = reader.ReadInt32();
            DatumGridYInterval = reader.ReadInt32();
        }

        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            DecimalPoint = reader.ReadInt32();
        }

        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
        }

        /// <summary>
        /// Each stored layer is read even when its key is not in TableEntries, so the reader stays
        /// in step with the stream; only keys already present take the loaded layer, and the others
        /// are dropped. With a count of 0 the default layers remain.
        /// </summary>
        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Casting from int accepts any value, including one that matches no member.
                TableEntry key = (TableEntry)reader.ReadInt32();
                TableLayer value = new TableLayer();
                value.Deserialize(reader);
                if (TableEntries.ContainsKey(key))
                {
                    TableEntries[key] = value;
                }
            }

            // The order list is replaced by the stored one with no check that each kind has a
            // layer, so OrderedList and the int indexer then depend entirely on the stream's
            // contents.
            TableEntryOrder.Clear();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TableEntry key = (TableEntry)reader.ReadInt32();
                TableEntryOrder.Add(key);
            }
        }

        /// <summary>
        /// Backing fields for the properties above; m_datumGridXInterval has no property and is
        /// only set by LoadDefaults and Deserialize5.
        /// </summary>
        private double m_HorizontalScale;
        private double m_VerticalScale;
        private double m_BreakInterval;
        private int m_datumGridXInterval;
    }
}
