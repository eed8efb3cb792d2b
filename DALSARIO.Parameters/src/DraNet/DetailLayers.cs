/*
 * Holds the drawing settings for cut-section details and reads and writes them as a versioned
 * binary record. The constructor runs LoadDefaults, which assigns fresh text, line and solid layer
 * dictionaries, a three-row label table, unit scales, auto datum on, and datum and sump sizes.
 * Serialize writes VersionCurr as an Int32 and then calls the SerializeN for that number; each
 * SerializeN calls the one below it before appending its own fields. Deserialize reads that Int32
 * back and runs the matching DeserializeN chain in the same order. The property grid shows the
 * browsable members and calls Update to lock Datum Level while AutoDatum is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DALSARIO.Parameters.Converter;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Reflection;

namespace DALSARIO.Parameters.DraNet
{


    /// <summary>
    /// Settings for drawn cut-section details: default text, line and solid layers, scales, datum
    /// and sump sizes, and the label table. The binary format is versioned. Each version writes
    /// everything the previous version wrote and then appends its own fields.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class DetailLayers : BaseDetailParameters<TextLayerEnum, LineLayerEnum>
    {
        /// <summary>
        /// Backing field for HorizontalScale. LoadDefaults and Deserialize2 write it directly, so
        /// they skip the NormalizeText call that the property setter makes.
        /// </summary>
        private double m_HorizontalScale;
        private double m_VerticalScale;
        /// <summary>
        /// Backing field for AutoDatum. Version 3 and later files store it as a single Boolean
        /// byte.
        /// </summary>
        private bool m_AutoDatum;
        /// <summary>
        /// Table returns this same instance. Rows that callers edit through Table are therefore
        /// what Serialize6 writes, and Deserialize6 refills the list in place.
        /// </summary>
        private TableEntryList m_DetailTable;

        /// <summary>
        /// Defaults are loaded here so that the detail table exists before Deserialize6 reads into
        /// it.
        /// </summary>
        public DetailLayers()
        {
            // Because this runs before any Deserialize call, a file of version N leaves every
            // field added after N at the values set here.
            LoadDefaults();
        }

        /// <summary>
        /// Scales and datum flag are set through their fields. Setting the scale properties would
        /// pass the text layers just created through NormalizeText.
        /// </summary>
        public override void LoadDefaults()
        {
            // Goes through the property, so the value is stored by the base class, as in
            // Deserialize4.
            ValueDisplay = 2;
            // Each call assigns newly built dictionaries, so calling LoadDefaults again discards
            // any edits made to the previous layers.
            TextLayers = TextLayersDefault();
            LineLayers = LineLayersDefaults();
            SolidLayers = SolidLayersDefaults();

            // Deserialize6 refills this same list in place, so it must not be left null.
            m_DetailTable = DetailTableDefaults();

            // A version 1 file stores none of these three fields, so loading one leaves the scales
            // at 1 and auto datum on.
            m_HorizontalScale = 1d;
            m_VerticalScale = 1d;
            m_AutoDatum = true;

            // Datum is in metres. Sump clearance and thickness are in mm, as their descriptions
            // state.
            DatumLevelM = 30;
            // These sizes are stored only from version 5, so files of versions 1 to 4 load with
            // 100 and 150.
            SumpIntervalSpacing = 100;
            SumpThickness = 150;
        }

        /// <summary>
        /// Three default rows: ground level, invert level and depth. They are written and read in
        /// this order.
        /// </summary>
        private TableEntryList DetailTableDefaults() //Set default labels for the table
        {
            // A new list is built on each call, so any rows edited earlier are not kept. The
            // fourth constructor argument is true for all three rows.
            return new TableEntryList()
            {
                new DetailTableEntry("GL", "GL", "Ground Level (Platform Level)", true),
                new DetailTableEntry("IL", "IL", "Invert Level", true),
                new DetailTableEntry("D", "D", "Depth", true),
            };
        }

        /// <summary>
        /// Serialize always writes this number and picks the matching SerializeN chain. Raising it
        /// needs a new case in both Serialize and Deserialize, while files written under lower
        /// numbers still load through their own case.
        /// </summary>
        [Browsable(false)]
        public int VersionCurr => 7;

        #region Cut Section

        /// <summary>
        /// The override only adds grid attributes; get and set both forward to the base class, so
        /// the value is kept in one place.
        /// </summary>
        [Browsable(true), Category("Cut Section"), DisplayName("Number of Decimal Places"), PropertyOrder(0)]
        [Description("")]
        public override int ValueDisplay
        {
            get => base.ValueDisplay;
            set => base.ValueDisplay = value;
        }

        #endregion

        #region General

        /// <summary>
        /// Entered as a ratio, so 1 : 500 is typed as 0.002.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Horizontal Scale (x : 1)"), PropertyOrder(1)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1"), PropertyAttributesProvider("Update")]
        public override double HorizontalScale
        {
            get => m_HorizontalScale;
            set
            {
                m_HorizontalScale = value;
                // Text layers are re-normalised against both current scales each time either scale
                // changes. Setting both scales in turn therefore normalises twice, the first time
                // with the old vertical scale.
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        /// <summary>
        /// Typed as a ratio in the same way as HorizontalScale. Its setter also re-normalises the
        /// text layers against both current scales.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Vertical Scale (x : 1)"), PropertyOrder(2)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1"), PropertyAttributesProvider("Update")]
        public override double VerticalScale
        {
            get => m_VerticalScale;
            set
            {
                m_VerticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        /// <summary>
        /// When true, Update makes Datum Level read-only in the property grid.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Auto Datum"), PropertyOrder(3)]
        [Description("Auto datum"), PropertyAttributesProvider("Update")]
        [TypeConverter(typeof(YesNoConverter))]
        public override bool AutoDatum
        {
            // The setter does not change the grid's read-only state; only Update sets that, from
            // the current value.
            get => m_AutoDatum;
            set => m_AutoDatum = value;
        }

        /// <summary>
        /// Hidden from the grid and not set in LoadDefaults, so it is 0 until code assigns it or a
        /// version 7 file is read.
        /// </summary>
        [Browsable(false)]
        public double YDetailInterval { get; set; }

        /// <summary>
        /// Like YDetailInterval, this is 0 until set or loaded. It is written and read after the Y
        /// value, and both sides must keep that order.
        /// </summary>
        [Browsable(false)]
        public double XDetailInterval { get; set; }

        /// <summary>
        /// Base-class view of DatumLevelM. Both read and write the same value, and this one is
        /// hidden so the grid shows a single datum field.
        /// </summary>
        [Browsable(false)]
        public override double DatumLevel
        {
            get => DatumLevelM;
            set => DatumLevelM = value;
        }

        /// <summary>
        /// Defaults to 30. From version 2 it is stored as a double directly after the two scales.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Datum Level"), PropertyOrder(4)]
        [Description("Datum level in meter"), PropertyAttributesProvider("Update")]
        public double DatumLevelM { get; set; }

        /// <summary>
        /// It has no Browsable attribute but is still shown in the grid, because properties are
        /// browsable by default. It is stored from version 5, before SumpThickness.
        /// </summary>
        [Category("General"), DisplayName("Sump Clearance"), PropertyOrder(5)]
        [Description(
            "Offset horizontally from largest drain connected to sump " +
            "(eg. width of drain = 600mm, sump clearance = 100mm, " +
            "so width of sump = 800mm)"
            ), PropertyAttributesProvider("Update")]
        public double SumpIntervalSpacing { get; set; }

        /// <summary>
        /// Stored as a double directly after SumpIntervalSpacing in version 5 and later files.
        /// </summary>
        [Category("General"), DisplayName("Sump Thickness"), PropertyOrder(6)]
        [Description("Sump Thickness, mm"), PropertyAttributesProvider("Update")]
        public double SumpThickness { get; set; }

        #endregion

        /// <summary>
        /// Called by the grid for properties marked PropertyAttributesProvider("Update"). It
        /// matches on display text, so renaming "Datum Level" would stop the read-only switch from
        /// applying.
        /// </summary>
        public void Update(Utilities.PropertyAttributes prop)
        {
            // Any other property passes through with its attributes unchanged.
            if (prop.DisplayName == "Datum Level")
            {
                // The lock follows the current flag: true makes the field read-only and false
                // makes it editable again.
                prop.IsReadOnly = AutoDatum;
            }
        }

        #region Tables

        /// <summary>
        /// Returns the live list, not a copy, typed as a plain List so callers do not see the
        /// serialization methods.
        /// </summary>
        [Browsable(false)]
        public List<DetailTableEntry> Table => m_DetailTable;

        #endregion


        /// <summary>
        /// Stored as an Int32 count followed by each entry. Deserialize clears first, so loading
        /// replaces the default rows rather than adding to them. A count of zero gives an empty
        /// table.
        /// </summary>
        private class TableEntryList : List<DetailTableEntry>, IMESSerialize
        {
            public void Serialize(BinaryWriter writer)
            {
                // The count is written as an Int32 so that it matches the ReadInt32 in
                // Deserialize.
                writer.Write(Count);
                foreach (DetailTableEntry entry in this)
                {
                    // Rows are written in list order and read back in the same order, so the row
                    // order is kept.
                    entry.Serialize(writer);
                }
            }

            public void Deserialize(BinaryReader reader)
            {
                Clear();
                // A negative count also runs the loop zero times and gives an empty table.
                int tableCount = reader.ReadInt32();
                for (int i = 0; i < tableCount; i++)
                {
                    // Each row gets a new entry, so rows share no state. DetailTableEntry's own
                    // read and write must match byte for byte, or the rows after it are misread.
                    DetailTableEntry entry = new DetailTableEntry();
                    entry.Deserialize(reader);
                    Add(entry);
                }
            }

        }

        #region DefaultLayers

        /// <summary>
        /// Seven line layers, one per key, each with a name, visibility, pen style and colour. Only
        /// GroundLevel uses a dashed pen; the others are solid.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults()
        {
            return new Dictionary<LineLayerEnum, DetailLineLayer>
            {
                { LineLayerEnum.Sump, new DetailLineLayer
                    {
                        Name = "Sump",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Green,
                    }
                },
                { LineLayerEnum.Drain, new DetailLineLayer
                    {
                        Name = "Drain",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Green,
                    }
                },
                { LineLayerEnum.InvertLevel, new DetailLineLayer
                    {
                        Name = "InvertLevel",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Blue,
                    }
                },
                { LineLayerEnum.GroundLevel, new DetailLineLayer
                    {
                        Name = "GroundLevel",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.DASHEDX2,
                        PenSystemColor = Color.Gray,
                    }
                },
                { LineLayerEnum.Table, new DetailLineLayer
                    {
                        Name = "Table",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Green,
                    }
                },
                { LineLayerEnum.LeadLine, new DetailLineLayer
                    {
                        Name = "LeadLine",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Gray,
                    }
                },
                { LineLayerEnum.OtherElement, new DetailLineLayer
                    {
                        Name = "OtherElement",
                        IsVisible = true,
                        PenStyleType = DALSARIO.Parameters.LineEnum.PenStyleConstant.Solid,
                        PenSystemColor = Color.Gray,
                    }
                },
            };
        }

        /// <summary>
        /// Twelve text layers. Title is the tallest at 2000 and the only one centred and
        /// underlined. Table uses 1000, Sump and NodeDepth use 700, and the rest use 600.
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault()
        {
            return new Dictionary<TextLayerEnum, DetailTextLayer>
            {
                { TextLayerEnum.Label, new DetailTextLayer
                    {
                        PenSystemColor = Color.Green,
                        IsVisible = true,
                        Name = "Label",
                        TextHeight = 600,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerCen,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft
                    }
                },
                { TextLayerEnum.Title, new DetailTextLayer
                    {
                        PenSystemColor = Color.Purple,
                        IsVisible = true,
                        Name = "Title",
                        TextHeight = 2000,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerCen,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorCenter,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.UnderLine
                    }
                },
                { TextLayerEnum.Distance, new DetailTextLayer
                    {
                        PenSystemColor = Color.Blue,
                        IsVisible = true,
                        Name = "Distance",
                        TextHeight = 600,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerTop,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.GroundLevel, new DetailTextLayer
                    {
                        PenSystemColor = Color.Gray,
                        IsVisible = true,
                        Name = "GroundLevel",
                        TextHeight = 600,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerTop,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.WaterLevel, new DetailTextLayer
                    {
                        PenSystemColor = Color.Pink,
                        IsVisible = true,
                        Name = "WaterLevel",
                        TextHeight = 600,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerTop,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.InvertLevel, new DetailTextLayer
                    {
                        PenSystemColor = Color.Yellow,
                        IsVisible = true,
                        Name = "InvertLevel",
                        TextHeight = 600,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerTop,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.Sump, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "Sump",
                        TextHeight = 700,
                        PenSystemColor = Color.Green,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBottom,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.Table, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "Table",
                        TextHeight = 1000,
                        PenSystemColor = Color.Green,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.NodeDepth, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "SumpDepth",
                        TextHeight = 700,
                        PenSystemColor = Color.Aqua,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerTop,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.OtherElement, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "OtherElement",
                        TextHeight = 600,
                        PenSystemColor = Color.Green,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.Drain, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "Drain",
                        TextHeight = 600,
                        PenSystemColor = Color.Green,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                },
                { TextLayerEnum.Gradient, new DetailTextLayer
                    {
                        IsVisible = true,
                        Name = "Gradient",
                        TextHeight = 600,
                        PenSystemColor = Color.Silver,
                        VerticalJustified = DALSARIO.Parameters.TextEnum.ConstVerJust.VdTextVerBaseLine,
                        HorizontalJustified = DALSARIO.Parameters.TextEnum.ConstHorJust.VdTextHorLeft,
                        TextLineFlags = DALSARIO.Parameters.TextEnum.TextLineFlags.None
                    }
                }
            };
        }

        /// <summary>
        /// A single solid layer for water level. Only its colour, name and hatch pattern are set
        /// here; every other setting keeps the DetailSolidLayer default.
        /// </summary>
        private static Dictionary<SolidLayerEnum, DetailSolidLayer> SolidLayersDefaults()
        {
            return new Dictionary<SolidLayerEnum, DetailSolidLayer>
            {
                { SolidLayerEnum.WaterLevel, new DetailSolidLayer
                    {
                        PenSystemColor = Color.Pink,
                        Name = "WaterLevel",
                        HatchPattern = DALSARIO.Parameters.SolidEnum.HatchPattern.U10_45
                    }
                }
            };
        }

        #endregion

        #region 浜屸暟鍏冭矾寰?

        /// <summary>
        /// Only VersionCurr is ever written, so the default case is reached only if VersionCurr is
        /// changed without adding a case.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            // The version comes before any payload, because Deserialize reads it first to pick the
            // chain.
            writer.Write(VersionCurr);
            // With VersionCurr at 7, the chain writes the base data and then the fields of
            // versions 2 through 7 in turn.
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
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        /// <summary>
        /// Each SerializeN calls the one before it and then appends. The write order must match
        /// DeserializeN field for field, or every later value is read from the wrong bytes.
        /// </summary>
        private void Serialize1(BinaryWriter binaryWriter)
        {
            // Base data comes first in every version, so every later field sits after whatever the
            // base class writes.
            base.Serialize(binaryWriter);
        }

        private void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            // The raw fields are written: horizontal, vertical, then datum, each as an 8-byte
            // double.
            binaryWriter.Write(m_HorizontalScale);
            binaryWriter.Write(m_VerticalScale);
            binaryWriter.Write(DatumLevelM);
        }

        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);
            // Written as one Boolean byte, read back with ReadBoolean.
            binaryWriter.Write(m_AutoDatum);
        }

        private void Serialize4(BinaryWriter writer)
        {
            Serialize3(writer);
            // Written as an Int32 and read back with ReadInt32 in Deserialize4.
            writer.Write(ValueDisplay);
        }

        private void Serialize5(BinaryWriter writer)
        {
            Serialize4(writer);
            // Two doubles: clearance first, then thickness.
            writer.Write(SumpIntervalSpacing);
            writer.Write(SumpThickness);
        }

        private void Serialize6(BinaryWriter writer)
        {
            Serialize5(writer);
            // The table has variable length, a count plus its rows. The offset of the version 7
            // intervals therefore depends on the number of rows.
            m_DetailTable.Serialize(writer);
        }

        private void Serialize7(BinaryWriter writer)
        {
            Serialize6(writer);
            // Y is written before X; Deserialize7 reads them in the same order.
            writer.Write(YDetailInterval);
            writer.Write(XDetailInterval);
        }

        /// <summary>
        /// Older versions read only the fields they contain. Fields added later keep the values
        /// they had before the call, which are the constructor defaults on a fresh instance.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            // An unknown number throws SerializeVersionNotFound before any payload is read, and
            // the object keeps the values it had.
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
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            // The base class reads its own part first, matching Serialize1.
            base.Deserialize(reader);
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            // Scales are read into the fields, so text heights stay as stored by base.Deserialize
            // and are not normalised again.
            m_HorizontalScale = reader.ReadDouble();
            m_VerticalScale = reader.ReadDouble();
            DatumLevelM = reader.ReadDouble();
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            // Version 1 and 2 files skip this line, so AutoDatum stays at its prior value, which
            // is true on a fresh instance.
            m_AutoDatum = reader.ReadBoolean();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            // Goes through the property so the value lands in the base class, which owns it.
            ValueDisplay = reader.ReadInt32();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            // Example: a version 4 file stops before these two reads, so a fresh instance keeps
            // clearance 100 and thickness 150.
            SumpIntervalSpacing = reader.ReadDouble();
            SumpThickness = reader.ReadDouble();
        }

        private void Deserialize7(BinaryReader reader)
        {
            // These reads follow the variable-length table. If a table read consumes the wrong
            // number of bytes, both intervals come from the wrong place.
            Deserialize6(reader);
            YDetailInterval = reader.ReadDouble();
            XDetailInterval = reader.ReadDouble();
        }

        private void Deserialize6(BinaryReader reader)
        {
            // Versions 1 to 5 are read first, so the table count starts right after SumpThickness.
            Deserialize5(reader);
            // Reads into the existing m_DetailTable, which LoadDefaults created.
            m_DetailTable.Deserialize(reader);
        }

        #endregion
    }
}
