/*
 * Holds settings for detail drawings: the base class's text and line layer sets, horizontal and
 * vertical scale, datum, invert depth, hidden detail intervals, and a table of labelled rows with
 * a boolean per column. Changing either scale renormalizes the text layers through
 * TextDetailLayerUpdate, while LoadDefaults and loading write the scale fields directly. Saving is
 * layered by version: each SerializeN writes SerializeN-1's data and then appends its own fields,
 * and each DeserializeN mirrors that, with version 5 current. Reading version 4 or later also
 * rewrites one table description and adds any default rows missing from the stored table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.Parameters.Converter;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using static DALSARIO.Parameters.TextEnum;
using static DALSARIO.Parameters.LineEnum;

namespace DALSARIO.Parameters.LoopWin
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class DetailLayers : BaseDetailParameters<TextLayerEnum, LineLayerEnum>
    {
        /// <summary>
        /// Backing fields let LoadDefaults and Deserialize1 set the scales without triggering the
        /// NormalizeText call in the setters.
        /// </summary>
        private double m_HorizontalScale, m_VerticalScale;
        /// <summary>
        /// Held as the nested TableEntryList so it can serialize itself; Table exposes the same
        /// instance as a plain list.
        /// </summary>
        private TableEntryList m_DetailTable;
        /// <summary>
        /// LoadDefaults is an override, so construction resets the layers, scales, datum settings
        /// and the table.
        /// </summary>
        public DetailLayers()
        {
            LoadDefaults();
        }

        #region Properties
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Horizontal Scale (x : 1)")]
        [PropertyOrder(1)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double HorizontalScale
        {
            get { return m_HorizontalScale; }
            // The new value is stored before NormalizeText runs, so the text layers are normalized
            // against both current scales.
            set
            {
                m_HorizontalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }
        /// <summary>
        /// Overridden to attach grid attributes; the value itself lives in the base class.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section and Layout")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(0)]
        [Description("")]
        public override int ValueDisplay
        {
            get { return base.ValueDisplay; }
            set { base.ValueDisplay = value; }
        }
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Vertical Scale (x : 1)")]
        [PropertyOrder(2)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double VerticalScale
        {
            get { return m_VerticalScale; }
            set
            {
                m_VerticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        /// <summary>
        /// Not set by LoadDefaults, so they start at 0, and they are saved only from version 5
        /// onward.
        /// </summary>
        [Browsable(false)]
        public double XDetailInterval { get; set; }
        [Browsable(false)]
        public double YDetailInterval { get; set; }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Auto Datum")]
        [PropertyOrder(3)]
        [Description("Auto datum")]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyAttributesProvider("Update")]
        public override bool AutoDatum { get; set; }

        /// <summary>
        /// Hidden alias of DatumLevelM; both names read and write the same value.
        /// </summary>
        [Browsable(false)]
        public override double DatumLevel
        {
            get { return DatumLevelM; }
            set { DatumLevelM = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Datum Level")]
        [PropertyOrder(4)]
        [Description("Datum level in meter")]
        [PropertyAttributesProvider("Update")]
        public double DatumLevelM { get; set; }

        [Category("General")]
        [DisplayName("Depth of Invert Level from Ground Level")]
        [PropertyOrder(5)]
        [Description("Depth of Invert Level from Ground Level in meter")]
        [PropertyAttributesProvider("Update")]
        public double InvertLevelDepth { get; set; }

        /// <summary>
        /// Named by the PropertyAttributesProvider attributes above; it matches by display name, so
        /// Datum Level becomes read-only while AutoDatum is true, and renaming that DisplayName
        /// breaks the link.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.DisplayName == "Datum Level")
            {
                prop.IsReadOnly = AutoDatum;
            }
        }

        /// <summary>
        /// Serialize writes and dispatches on this number, so a new layout needs it raised together
        /// with a new SerializeN and a matching Deserialize case.
        /// </summary>
        [Browsable(false)]
        public int VersionCurr
        {
            get { return 5; }
        }

        [Browsable(false)]
        public List<DetailTableEntry> Table => m_DetailTable;
        #endregion

        #region Load Defaults
        public override void LoadDefaults()
        {
            ValueDisplay = 3;

            // Each default builder returns new objects, so defaults are not shared between
            // instances.
            TextLayers = TextLayersDefault();
            LineLayers = LineLayersDefaults();
            m_DetailTable = DetailTableDefaults();

            // Assigned through the fields, so NormalizeText is not run while defaults are set.
            m_HorizontalScale = 1;
            m_VerticalScale = 1;

            AutoDatum = true;
            // The 30 m default stays read-only in the grid while AutoDatum, set true just above,
            // remains on.
            DatumLevelM = 30;

            InvertLevelDepth = 1.5;
        }

        private TableEntryList DetailTableDefaults()
        {
            // The three flags fill Values as Peak Flow, Fire Flow and KeyPlan; for example, HSL
            // gets Peak Flow true, Fire Flow false and KeyPlan true. A new list is built on each
            // call, so Deserialize4 can add these entries without aliasing the defaults.
            return new TableEntryList()
                {
                    new DetailTableEntry("HSL", "HSL", "Highest Supply Level", true, false, true),
                    new DetailTableEntry("GL", "GL", "Ground Level (Platform Level)", false, true, false),
                    new DetailTableEntry("HGL", "HGL", "Hydraulic Grade Line", false, false, false),
                    new DetailTableEntry("WD", "WD", "Water Demand", true, true, true),
                    new DetailTableEntry("RP", "RP", "Residual Pressure", true, true, false),
                    new DetailTableEntry("IL", "IL", "Invert Level", false, false, true)
                };

        }

        /// <summary>
        /// A table list that can write and read itself; ContainsKey is a linear search on Key.
        /// </summary>
        class TableEntryList : List<DetailTableEntry>, IMESSerialize
        {
            public bool ContainsKey(string key)
            {
                return this.Any(t => t.Key == key);
            }

            public void Serialize(BinaryWriter writer)
            {
                // The count goes first so Deserialize knows how many entries to read.
                writer.Write(Count);
                foreach (DetailTableEntry tableEntry in this)
                {
                    tableEntry.Serialize(writer);
                }
            }

            public void Deserialize(BinaryReader reader)
            {
                // Cleared first, so loading replaces the current rows, defaults included, rather
                // than appending to them.
                Clear();
                int count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var entry = new DetailTableEntry();
                    entry.Deserialize(reader);
                    Add(entry);
                }
            }
        }

        /// <summary>
        /// Eight line layers, all solid and visible, each with its own colour; a new dictionary is
        /// returned on each call.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults()
        {
            return new Dictionary<LineLayerEnum, DetailLineLayer>()
                {
                    {
                        LineLayerEnum.GroundLevel, new DetailLineLayer()
                        { Name = "GroundLevel", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Green }
                    },{
                        LineLayerEnum.PipeLine, new DetailLineLayer()
                        { Name = "PipeLine", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Blue }
                    },{
                        LineLayerEnum.Table ,  new DetailLineLayer()
                        { Name = "Table", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Green }
                    },{
                        LineLayerEnum.LeadLine ,  new DetailLineLayer()
                        { Name = "LeadLine", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Gray }
                    },{
                        LineLayerEnum.Accessories ,  new DetailLineLayer()
                        { Name = "Accessories", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Red }
                    },{
                        LineLayerEnum.OtherElement ,  new DetailLineLayer()
                        { Name = "OtherElement", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Yellow }
                    },{
                        LineLayerEnum.KeyplanTable ,  new DetailLineLayer()
                        { Name = "KeyplanTable", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Gray }
                    },{
                        LineLayerEnum.LineConnect ,  new DetailLineLayer()
                        { Name = "LineConnect", IsVisible = true, PenStyleType = PenStyleConstant.Solid, PenSystemColor = System.Drawing.Color.Gray }
                    }
                };
        }

        /// <summary>
        /// Eleven text layers; TextHeight ranges from 600 for Label, Pipe and Node to 2000 for
        /// Title, TableText and Gradient.
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault() =>
        new Dictionary<TextLayerEnum, DetailTextLayer>()
        {
            {
                TextLayerEnum.Label, new DetailTextLayer()
                { PenSystemColor = System.Drawing.Color.Green, IsVisible = true, Name = "Label", TextHeight = 600,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorLeft }
            },
            {
                TextLayerEnum.Title, new DetailTextLayer()
                { PenSystemColor = System.Drawing.Color.Purple, IsVisible = true, Name = "Title", TextHeight = 2000,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorCenter, TextLineFlags = TextLineFlags.UnderLine}
            },
            {
                TextLayerEnum.Pipe, new DetailTextLayer()
                { PenSystemColor = System.Drawing.Color.Blue, IsVisible = true, Name = "Pipe", TextHeight = 600,
                VerticalJustified = ConstVerJust.VdTextVerBaseLine, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None }
            },
            {
                TextLayerEnum.Node, new DetailTextLayer()
                { PenSystemColor = System.Drawing.Color.Gray, IsVisible = true, Name = "Node", TextHeight = 600,
                VerticalJustified = ConstVerJust.VdTextVerTop, HorizontalJustified = ConstHorJust.VdTextHorLeft , TextLineFlags = TextLineFlags.None }
            },
            {
                TextLayerEnum.Table, new DetailTextLayer()
                { IsVisible = true, Name = "Table", TextHeight = 1000, PenSystemColor = System.Drawing.Color.Green,
                VerticalJustified = ConstVerJust.VdTextVerBaseLine, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None }
            },
            {
                TextLayerEnum.Distance, new DetailTextLayer()
                { IsVisible = true, Name = "Distance", TextHeight = 600, PenSystemColor = System.Drawing.Color.Green,
                VerticalJustified = ConstVerJust.VdTextVerBaseLine, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None }
            },
            {
                TextLayerEnum.GroundLevel, new DetailTextLayer()
                { IsVisible = true, Name = "GroundLevel", TextHeight = 600, PenSystemColor = System.Drawing.Color.Silver,
                VerticalJustified = ConstVerJust.VdTextVerBaseLine, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None }
            },
            {
                TextLayerEnum.Accessories, new DetailTextLayer()
                { IsVisible = true, Name = "Accessories", TextHeight = 700, PenSystemColor = System.Drawing.Color.Silver,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorCenter, TextLineFlags = TextLineFlags.None}
            },
            {
                TextLayerEnum.OtherElement, new DetailTextLayer()
                { IsVisible = true, Name = "OtherElement", TextHeight = 700, PenSystemColor = System.Drawing.Color.Silver,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorCenter, TextLineFlags = TextLineFlags.None}
            },
            {
                TextLayerEnum.TableText, new DetailTextLayer()
                { IsVisible = true, Name = "TableText", TextHeight = 2000, PenSystemColor = System.Drawing.Color.Silver,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None}
            },
            {
                TextLayerEnum.Gradient, new DetailTextLayer()
                { IsVisible = true, Name = "Gradient", TextHeight = 2000, PenSystemColor = System.Drawing.Color.Silver,
                VerticalJustified = ConstVerJust.VdTextVerCen, HorizontalJustified = ConstHorJust.VdTextHorLeft, TextLineFlags = TextLineFlags.None}
            }
        };
        #endregion

        #region Save/Load
        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // The version is written before the data so Deserialize can pick the matching reader.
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
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }
        /// <summary>
        /// The full version 5 order is: base data, horizontal and vertical scale, AutoDatum,
        /// DatumLevelM, ValueDisplay, InvertLevelDepth, the detail table, then the X and Y detail
        /// intervals.
        /// </summary>
        private void Serialize5(System.IO.BinaryWriter binaryWriter)
        {
            Serialize4(binaryWriter);

            binaryWriter.Write(XDetailInterval);
            binaryWriter.Write(YDetailInterval);
        }

        private void Serialize4(System.IO.BinaryWriter binaryWriter)
        {
            Serialize3(binaryWriter);

            // The table writes its own count and rows, which Deserialize4 reads back through
            // TableEntryList.Deserialize.
            m_DetailTable.Serialize(binaryWriter);
        }

        private void Serialize3(System.IO.BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);

            binaryWriter.Write(InvertLevelDepth);
        }

        private void Serialize2(System.IO.BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);

            binaryWriter.Write(ValueDisplay);
        }

        private void Serialize1(System.IO.BinaryWriter binaryWriter)
        {
            // Base class data comes first; Deserialize1 reads it back in the same position.
            base.Serialize(binaryWriter);

            binaryWriter.Write(HorizontalScale);
            binaryWriter.Write(VerticalScale);

            binaryWriter.Write(AutoDatum);
            binaryWriter.Write(DatumLevelM);
        }

        private void Deserialize1(System.IO.BinaryReader reader)
        {
            base.Deserialize(reader);

            // Written to the fields, so the text layers are not renormalized while loading.
            m_HorizontalScale = reader.ReadDouble();
            m_VerticalScale = reader.ReadDouble();

            AutoDatum = reader.ReadBoolean();
            DatumLevelM = reader.ReadDouble();
        }

        private void Deserialize2(System.IO.BinaryReader reader)
        {
            Deserialize1(reader);

            ValueDisplay = reader.ReadInt32();
        }

        /// <summary>
        /// For versions 1 to 3 the detail table is not read and keeps its current rows.
        /// </summary>
        private void Deserialize3(System.IO.BinaryReader reader)
        {
            Deserialize2(reader);

            InvertLevelDepth = reader.ReadDouble();
        }

        private void Deserialize4(System.IO.BinaryReader reader)
        {
            Deserialize3(reader);

            // The stored table replaces the current rows, so the two steps below work on loaded
            // data.
            m_DetailTable.Deserialize(reader);
            foreach (var entry in m_DetailTable)
            {
                // Rows stored with the description "Ground Level" are given the text used by the
                // default GL row.
                if (entry.Description == "Ground Level")
                {
                    entry.Description = "Ground Level (Platform Level)";
                }
            }

            // Adds default rows whose Key is missing, at the end and in default order; for
            // example, a stored table with only HSL, GL and HGL gains WD, RP and IL. Rows that are
            // present keep their stored flags.
            foreach (var defaultEntry in DetailTableDefaults())
            {
                if (!m_DetailTable.ContainsKey(defaultEntry.Key))
                {
                    m_DetailTable.Add(defaultEntry);
                }
            }
        }

        private void Deserialize5(System.IO.BinaryReader reader)
        {
            Deserialize4(reader);

            // For versions below 5 the intervals are not read and keep their current values.
            XDetailInterval = reader.ReadDouble();
            YDetailInterval = reader.ReadDouble();
        }

        public override void Deserialize(System.IO.BinaryReader reader)
        {
            // Versions 1 to 5 are read; fields absent from an older layout keep their current
            // values, normally the constructor defaults.
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: Deserialize1(reader); break;
                case 2:
                    Deserialize2(reader); break;
                case 3:
                    Deserialize3(reader); break;
                case 4:
                    Deserialize4(reader); break;
                case 5:
                    Deserialize5(reader); break;
                default:
                    throw new SerializeVersionNotFound(ver);
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the detail table: an identifier Key, a display Label and Description, and Values
    /// holding a boolean per named column.
    /// </summary>
    public class DetailTableEntry : IMESSerialize
    {
        /// <summary>
        /// These constants equal the keys used by DetailTableDefaults.
        /// </summary>
        public const string HSL_KEY = "HSL";
        public const string GL_KEY = "GL";
        public const string HGL_KEY = "HGL";
        public const string WD_KEY = "WD";
        public const string RP_KEY = "RP";
        public const string IL_KEY = "IL";

        public string Key { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public Dictionary<string, bool> Values { get; set; }

        /// <summary>
        /// Leaves Values null; TableEntryList.Deserialize uses it and then fills every field
        /// through Deserialize.
        /// </summary>
        public DetailTableEntry()
        {

        }

        public DetailTableEntry(string key, string label, string desc, bool peak, bool fire, bool keyplan)
        {
            this.Key = key;
            this.Label = label;
            this.Description = desc;
            this.Values = new Dictionary<string, bool>();
            this.Values.Add("Peak Flow", peak);
            this.Values.Add("Fire Flow", fire);
            this.Values.Add("KeyPlan", keyplan);
        }

        /// <summary>
        /// Builds only the Peak Flow and Fire Flow columns, without KeyPlan.
        /// </summary>
        public DetailTableEntry(string key, string label, string desc, bool peak, bool fire)
        {
            this.Key = key;
            this.Label = label;
            this.Description = desc;
            this.Values = new Dictionary<string, bool>();
            this.Values.Add("Peak Flow", peak);
            this.Values.Add("Fire Flow", fire);
        }

        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(this.Key);
            writer.Write(this.Label);
            writer.Write(this.Description);

            // Flags are written as a count followed by name and value pairs, in dictionary
            // enumeration order.
            writer.Write(Values.Count);
            foreach (var kvp in Values)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }
        }

        /// <summary>
        /// Reads fields in the order Serialize writes them: Key, Label, Description, then the flag
        /// count and pairs.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            this.Key = reader.ReadString();
            this.Label = reader.ReadString();
            this.Description = reader.ReadString();
            // A new dictionary replaces any existing one; a repeated flag name in the stream makes
            // Add throw ArgumentException.
            Values = new Dictionary<string, bool>();
            int count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                string strKey = reader.ReadString();
                bool bVal = reader.ReadBoolean();
                Values.Add(strKey, bVal);
            }
        }
    }
}
