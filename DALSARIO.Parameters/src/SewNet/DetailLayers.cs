/*
 * Holds the drawing settings for sewer detail sections: scales, datum, manhole size and thickness,
 * sewer line style, decimal places, per-layer line and text styles, and a table of row
 * definitions. These settings are edited in a property grid and saved in a versioned binary
 * layout. The constructor fills every value through LoadDefaults, and setting either scale passes
 * the text layers to NormalizeText. Serialize writes version 10, then chains SerializeN down to
 * the base class, with each level appending its fields after the lower level's. Deserialize reads
 * the version and walks the same chain, so older data fills its prefix and later fields keep their
 * defaults, after which layer names are corrected.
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

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// The two type arguments key the inherited TextLayers and LineLayers dictionaries that the
    /// default builders below fill.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class DetailLayers :  BaseDetailParameters<TextLayerEnum, LineLayerEnum>
    {
        #region private members
        /// <summary>
        /// Both scale fields hold x in x : 1, so 1 : 500 is stored as 0.002, and LoadDefaults and
        /// Deserialize2 assign the fields directly rather than through the setters.
        /// </summary>
        private double m_HorizontalScale;
        private double m_VerticalScale;
        /// <summary>
        /// When true, Update makes the Datum Level entry read-only in the grid.
        /// </summary>
        private bool m_AutoDatum;
        /// <summary>
        /// Persisted from version 4 on and set to true by LoadDefaults.
        /// </summary>
        private bool m_ShowCumulativePE;        
        /// <summary>
        /// Created by LoadDefaults with four rows; Deserialize9 reads into this same instance, so
        /// it must exist before Deserialize runs, which the constructor guarantees.
        /// </summary>
        private TableEntryList m_DetailTable;
        #endregion
        #region constructors

        /// <summary>
        /// Runs LoadDefaults so a new object is complete before Deserialize; data from older
        /// versions relies on these values for every field it does not store.
        /// </summary>
        public DetailLayers()
        {
            LoadDefaults();
        }
       
        #endregion
        #region Load Defaults
       
        /// <summary>
        /// Each call builds new layer dictionaries and a new detail table, so a reset drops edits
        /// made to the earlier instances; YDetailInterval and XDetailInterval are not touched here
        /// and stay 0 on a new object.
        /// </summary>
        public override void LoadDefaults()
        {
            TextLayers          = TextLayersDefault();
            LineLayers          = LineLayersDefaults();            
	        m_DetailTable       = DetailTableDefaults();
         
			// Assigning the fields rather than the properties means NormalizeText does not run
			// against the freshly built text layers.
			m_HorizontalScale   = 1/ 1.0;
            m_VerticalScale     = 1/ 1.0;
            m_AutoDatum         = true;
            // Specified in meter.
            DatumLevelM         = 30.0;
            m_ShowCumulativePE  = true;
            //Specified in mm.
            ManHoleSize         = 1200.0;
            ManholeThickness    = 150.0;
			// Goes through the base property; 2 gives two decimal places per its display name.
			ValueDisplay        = 2;
			// true is shown as Double through SewerLineAsEnum.
			SewerLine           = true;
        }

		/// <summary>
		/// Builds the four default rows, each with its KeyPlan flag true; keys come from
		/// DetailTableEntry's constants, while the other two strings are display text.
		/// </summary>
		private TableEntryList DetailTableDefaults()
		{
			return new TableEntryList(){
                new DetailTableEntry(DetailTableEntry.CumPE_KEY, "Cum. PE", "Cummulative PE", true),
                new DetailTableEntry(DetailTableEntry.GL_KEY, "GL", "Ground Level (Platform Level)",true),
                new DetailTableEntry(DetailTableEntry.IL_KEY, "IL", "Invert Level", true),
                new DetailTableEntry(DetailTableEntry.D_KEY, "D", "Depth",true)
            };
		}

		#endregion
        #region FIELDS
        /// <summary>
        /// Gets current serialiser version
        /// </summary>
        [Browsable(false)]
        public int VersionCurr
        {
            // Selects both the version number Serialize writes and the chain it runs; a new layout
            // needs this raised together with a new SerializeN/DeserializeN pair and a case in
            // each switch.
            get { return 10; }
        }
		#endregion
		#region PROPERTIES
        /// <summary>
        /// Overridden to attach grid attributes; get and set pass straight to the base property.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(0)]
        [Description("")]		
        public override int ValueDisplay
        {
            get
            {
                return base.ValueDisplay;
            }
            set
            {
                base.ValueDisplay = value;
            }
        }
        
        /// <summary>
        /// Both detail intervals are hidden from the grid, stored only from version 10 on, and left
        /// at 0 by LoadDefaults.
        /// </summary>
        [Browsable(false)]
        public double  YDetailInterval         {  get; set;   }
        
        [Browsable(false)]
        public double  XDetailInterval         {  get; set;   }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Horizontal Scale (x : 1)")]
        [PropertyOrder(1)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double HorizontalScale
        {
            get
            {        	    
                return m_HorizontalScale;
            }
            // Stores the value first, then calls NormalizeText with TextLayers and both current
            // scales, so the vertical scale's stored value is used as well.
            set
            {
                m_HorizontalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

       

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Vertical Scale (x : 1)")]
        [PropertyOrder(2)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        [PropertyAttributesProvider("Update")]
        public override double VerticalScale
        {
            get
            {                
                return m_VerticalScale;
            }
            // Same order as the horizontal setter: store, then call NormalizeText with both
            // current scales.
            set
            {
                m_VerticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizontalScale, VerticalScale);
            }
        }

        /// <summary>
        /// Update reads this flag to lock or unlock the Datum Level entry.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Auto Datum")]
        [PropertyOrder(3)]
        [Description("Auto datum")]
		[TypeConverter(typeof(YesNoConverter))]
        [PropertyAttributesProvider("Update")]
        public override bool   AutoDatum
        {
            get
            {
                return m_AutoDatum;
            }
            set
            {
                m_AutoDatum = value;
            }
        }

        /// <summary>
        /// Hidden from the grid and forwarded to DatumLevelM, so both names read and write one
        /// value, shown once as Datum Level.
        /// </summary>
        [Browsable(false)]
        public override double DatumLevel
        {
            get
            {
            	return DatumLevelM;
            }
            set
            {
            	DatumLevelM=value;
            }
        }

        /// <summary>
        /// Update compares against this display name, so renaming it here stops the read-only lock
        /// from applying.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Datum Level")]
        [PropertyOrder(4)]
        [Description("Datum level in meter")]
        [PropertyAttributesProvider("Update")]
        public double   DatumLevelM
        {
            get;set;
        }

        /// <summary>
        /// Millimetres; defaults to 1200 and is stored from version 5 on.
        /// </summary>
        [Category("General")]
        [DisplayName("Manhole Size")]
        [PropertyOrder(5)]
        [Description("Manhole internal diameter(mm)")]
        [PropertyAttributesProvider("Update")]
        public double ManHoleSize          {  get; set;   }
                        
		/// <summary>
		/// Millimetres; defaults to 150 and is stored from version 8 on, so older data keeps 150 on
		/// a new object.
		/// </summary>
		[Category("General")]
        [DisplayName("Manhole Thickness")]
        [PropertyOrder(6)]
        [Description("Manhole thickness(mm)")]
        [PropertyAttributesProvider("Update")]
        public double ManholeThickness         {  get; set;   }
                
		/// <summary>
		/// Grid-facing view of SewerLine: Double maps to true and any other value to false, and
		/// reading maps back the same way, so only the bool is stored.
		/// </summary>
		[Category("General")]
		[DisplayName("Sewer Line")]
		[PropertyOrder(7)]
		[Description("Show double line or single line for sewerage line.\r\n'Double' to show double line; 'Single' to show single line.")]
		[PropertyAttributesProvider("Update")]
		public SewerLineType SewerLineAsEnum
		{
			get
			{
				return SewerLine ? SewerLineType.Double : SewerLineType.Single;
			}
			set
			{
				SewerLine= (value == SewerLineType.Double);
			}
		}

        /// <summary>
        /// The stored flag behind SewerLineAsEnum, written from version 7 on.
        /// </summary>
        [Browsable(false)]
        public bool SewerLine{get;set;}

        #endregion
		#region IMESRequired<PropertyAttributes> Members

		/// <summary>
		/// Adjusts the attributes passed in by matching the display name, so only the Datum Level
		/// entry changes; with AutoDatum false it stays editable, with true it becomes read-only.
		/// </summary>
		public void Update(PropertyAttributes prop)
		{
			if(prop.DisplayName == "Datum Level")
			{
				prop.IsReadOnly = AutoDatum;
			}
		}

		#endregion
		#region HELPER METHODS

        // No need to localise these generic entries.
        [Browsable(false)]
        public List<DetailTableEntry> Table
        {
			// Returns the live TableEntryList through its List base type, so callers edit the same
			// rows that Serialize writes.
			get { return m_DetailTable; }

        }

        /// <summary>
        /// Builds seven line layers, all visible, each with a solid pen except GroundLevel, which
        /// is dashed; every call creates new objects.
        /// </summary>
        private static Dictionary<LineLayerEnum, DetailLineLayer> LineLayersDefaults()
        {
            return new Dictionary<LineLayerEnum,DetailLineLayer>
            {
                {
					LineLayerEnum.ManHole, new DetailLineLayer
					{
						Name            = "Manhole", 
						IsVisible       = true,
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
						PenSystemColor  = Color.Green
	                }
                },
                { 
                	LineLayerEnum.Sewer, new DetailLineLayer
					{
						Name            = "Sewer (Normal)", 
						IsVisible       = true , 
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
	                    PenSystemColor  = Color.Blue
					}
				},
                {
                	LineLayerEnum.ForceMain, new DetailLineLayer
					{
						Name            = "Sewer (Force Main)", 
						IsVisible       = true,
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
	                    PenSystemColor  = Color.Red
					}
				},
                {
                	LineLayerEnum.GroundLevel, new DetailLineLayer
					{
						Name            = "GroundLevel", 
						IsVisible       = true,
						PenStyleType    = LineEnum.PenStyleConstant.DASHEDX2,
	                    PenSystemColor  = Color.Gray
					}
				},
                {
                	LineLayerEnum.Table, new DetailLineLayer
					{
						Name            = "Table",
						IsVisible       = true , 
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
	                    PenSystemColor  = Color.Green
					}
				},
                {
                   	LineLayerEnum.LeadLine, new DetailLineLayer
					{
						Name            = "LeadLine",
						IsVisible       = true, 
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
	                    PenSystemColor  = Color.Gray
					}
				},
				{
					LineLayerEnum.Drain, new DetailLineLayer
					{
						Name            = "Drain",
						IsVisible       = true, 
						PenStyleType    = LineEnum.PenStyleConstant.Solid,
	                    PenSystemColor  = Color.Yellow
					}
				},
						
			};

        }
        
        /// <summary>
        /// Builds eleven text layers, all visible, with Title the largest at 2000 and underlined
        /// and Drain the smallest at 200; the NodeDepth key carries the name "ManholeDepth".
        /// </summary>
        private static Dictionary<TextLayerEnum, DetailTextLayer> TextLayersDefault()
        {
            var textLayers = new Dictionary<TextLayerEnum, DetailTextLayer>
            {
                {
                	TextLayerEnum.Label, new DetailTextLayer
                    {
                    	PenSystemColor = Color.Green, 
                    	IsVisible = true,
                    	Name = "Label", 
                    	TextHeight = 600.0,
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft
                    }
                },
                {
                	TextLayerEnum.Title, new DetailTextLayer
                    {
                    	PenSystemColor = Color.Purple, 
                    	IsVisible = true, 
                    	Name = "Title", 
                    	TextHeight = 2000.0, 
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter,
                    	TextLineFlags = TextEnum.TextLineFlags.UnderLine
                    }
                },
                {
                	TextLayerEnum.Distance, new DetailTextLayer
                    {
                    	PenSystemColor = Color.Blue, 
                    	IsVisible = true, 
                    	Name = "Distance", 
                    	TextHeight = 600.0, 
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                	TextLayerEnum.GroundLevel, new DetailTextLayer
                    {
                    	PenSystemColor = Color.Gray, 
                    	IsVisible = true, 
                    	Name = "GroundLevel", 
                    	TextHeight = 600.0, 
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                	TextLayerEnum.InvertLevel, new DetailTextLayer
                    {
                    	PenSystemColor = Color.Yellow, 
                    	IsVisible = true, 
                    	Name = "InvertLevel", 
                    	TextHeight = 600.0, 
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                	TextLayerEnum.ManHole, new DetailTextLayer
                    {
                    	IsVisible = true, 
                    	Name = "Manhole", 
                    	TextHeight = 700.0, 
                    	PenSystemColor = Color.Green,
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
                {
                	TextLayerEnum.Table, new DetailTextLayer
                    {
                    	IsVisible = true, 
                    	Name = "Table", 
                    	TextHeight = 1000.0, 
                    	PenSystemColor = Color.Green,
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
				{
					TextLayerEnum.Drain, new DetailTextLayer
					{
						IsVisible = true, 
						Name = "Drain", 
						TextHeight = 200.0, 
						PenSystemColor = Color.Green,
						VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen, 
						HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter,
						TextLineFlags = TextEnum.TextLineFlags.None
					}
				},
				{
                	TextLayerEnum.NodeDepth, new DetailTextLayer
                    {
                    	IsVisible = true, 
                    	Name = "ManholeDepth", 
                    	TextHeight = 600.0, 
                    	PenSystemColor = Color.Green, 
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },
				{
                	TextLayerEnum.Sewer, new DetailTextLayer
                    {
                    	IsVisible = true, 
                    	Name = "Sewer", 
                    	TextHeight = 700.0, 
                    	PenSystemColor = Color.Green,
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                },

            	{
                   	TextLayerEnum.Gradient, new DetailTextLayer
                    {
                    	IsVisible = true, 
                    	Name = "Gradient", 
                    	TextHeight = 700.0, 
                    	PenSystemColor = Color.Silver,
                    	VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom, 
                    	HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft,
                    	TextLineFlags = TextEnum.TextLineFlags.None
                    }
                }
            };

            return textLayers;
        }
        #endregion
        #region ISerialise (BinaryWriter) Write

        /// <summary>
        /// Writes VersionCurr as an Int32 first; at version 10 the order after it is base data,
        /// both scales, DatumLevelM, AutoDatum, the cumulative PE flag, ManHoleSize, ValueDisplay,
        /// SewerLine, ManholeThickness, the table, then the Y and X intervals.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(VersionCurr);
            switch (VersionCurr)
            {
                case 1: Serialize1(writer); break;
                case 2: Serialize2(writer); break;
                case 3: Serialize3(writer); break;
                case 4: Serialize4(writer); break;
                case 5: Serialize5(writer); break;
                case 6: Serialize6(writer); break;
				case 7: Serialize7(writer); break;
				case 8: Serialize8(writer); break;
				case 9: Serialize9(writer); break;
                case 10: Serialize10(writer); break;

                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        /// <summary>
        /// Each SerializeN calls the level below first, so the oldest fields go out first and
        /// DeserializeN must read in exactly this order.
        /// </summary>
        private void Serialize10(BinaryWriter writer)
        {
            Serialize9(writer);
            writer.Write(YDetailInterval);
            writer.Write(XDetailInterval);
        }

        /// <summary>
        /// The table block is an Int32 count followed by each entry's own fields.
        /// </summary>
        private void Serialize9(BinaryWriter writer)
        {
            Serialize8(writer);			
            m_DetailTable.Serialize(writer);
        }

        private void Serialize8(BinaryWriter writer)
        {
            Serialize7(writer);
            writer.Write(ManholeThickness);
        }

        private void Serialize7(BinaryWriter writer)
        {
            Serialize6(writer);
            writer.Write(SewerLine);
        }

        private void Serialize6(BinaryWriter writer)
        {
            Serialize5(writer);
			writer.Write(ValueDisplay);
        }

        private void Serialize5(BinaryWriter writer)
        {
            Serialize4(writer);
            writer.Write(ManHoleSize);
        }

        /// <summary>
        /// Bottom of the chain: base-class data comes first in every version.
        /// </summary>
        private void Serialize1(BinaryWriter binaryWriter)
        {
            base.Serialize(binaryWriter);
        }
        private void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);
            binaryWriter.Write(m_HorizontalScale);
            binaryWriter.Write(m_VerticalScale);
            binaryWriter.Write(DatumLevelM);
        }
        
        private void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);
            binaryWriter.Write(m_AutoDatum);
        }

        private void Serialize4(BinaryWriter binaryWriter)
        {
            Serialize3(binaryWriter);
            binaryWriter.Write(m_ShowCumulativePE);
        }
        #endregion
        #region IMESSerialise (BinaryReader) Read & Write

        /// <summary>
        /// Fields newer than the stored version keep their current values, which on a new object
        /// are the LoadDefaults values; for example, version 7 data keeps ManholeThickness 150 and
        /// the four default table rows.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            var versionRead = reader.ReadInt32();
            switch (versionRead)
            {
                case 1: Deserialize1(reader); break;
                case 2: Deserialize2(reader); break;
                case 3: Deserialize3(reader); break;
                case 4: Deserialize4(reader); break;
                case 5: Deserialize5(reader); break;
                case 6: Deserialize6(reader); break;
				case 7: Deserialize7(reader); break;
				case 8: Deserialize8(reader); break;
                case 9: Deserialize9(reader); break;
                case 10: Deserialize10(reader); break;

                default:
                    // An unknown version throws before any field is read.
                    throw new SerializeVersionNotFound(versionRead);
            }
            
            /*
                Accounts for typo "ManHole" to "Manhole"                
             */
            foreach(var item in LineLayers)
            {
                // Replace is case-sensitive and works on any substring, so "ManHole" becomes
                // "Manhole" and "ManHoleDepth" would become "ManholeDepth"; it runs after every
                // version's read.
                item.Value.Name = item.Value.Name.Replace("ManHole", "Manhole");
            }
            
            foreach(var item in TextLayers)
            {
                item.Value.Name = item.Value.Name.Replace("ManHole", "Manhole");
            }            
        }

        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);
            SewerLine = reader.ReadBoolean();
        }

        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            ValueDisplay = reader.ReadInt32();
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            ManHoleSize = reader.ReadDouble();
        }

        /// <summary>
        /// Must mirror base.Serialize exactly, because everything after it is read by position.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            base.Deserialize(reader);
        }
        
        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            // Scales are read into the fields, so NormalizeText is not run on load.
            m_HorizontalScale = reader.ReadDouble();
            m_VerticalScale = reader.ReadDouble();
            DatumLevelM = reader.ReadDouble();
        }
        
        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            m_AutoDatum = reader.ReadBoolean();
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            m_ShowCumulativePE = reader.ReadBoolean();
        }

        private void Deserialize8(BinaryReader reader)
        {
            Deserialize7(reader);
            ManholeThickness = reader.ReadDouble();
        }

        private void Deserialize9(BinaryReader reader)
        {
            Deserialize8(reader);
			// Replaces the default rows with the stored rows, which needs m_DetailTable already
			// constructed.
			m_DetailTable.Deserialize(reader);
        }

        private void Deserialize10(BinaryReader reader)
        {
            Deserialize9(reader);
            YDetailInterval = reader.ReadDouble();
            XDetailInterval = reader.ReadDouble();
        }
        #endregion
		#region INNER CLASSES

        /// <summary>
        /// List of table rows that can write and read itself: an Int32 count, then each entry in
        /// list order.
        /// </summary>
        private class TableEntryList : List<DetailTableEntry>, IMESSerialize
        {
            #region IMESSerialize Members

            public void Serialize(BinaryWriter writer)
            {
                writer.Write(Count);
                foreach (var item in this)
                {
                    item.Serialize(writer);
                }
            }

            public void Deserialize(BinaryReader reader)
            {
                // Clearing first makes reading replace the default rows rather than append to
                // them; a stored count of 0 leaves the list empty.
                Clear();
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    // Uses the parameterless constructor, whose null members Deserialize then
                    // fills.
                    var item = new DetailTableEntry();
                    item.Deserialize(reader);
                    Add(item);
                }
            }

            #endregion
        }

		/// <summary>
		/// Grid-facing choice mapped onto the bool SewerLine, with Double as true.
		/// </summary>
		public enum SewerLineType
		{
			Single,
			Double
		}

		#endregion
	}
}
