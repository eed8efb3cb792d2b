/*
 * Holds page and text layout settings for a report: which items appear, page margins, header and
 * footer distances, the table header colour, and named text styles keyed by ReportTextStyleEnum.
 * The constructor creates the style dictionary, then LoadDefaults fills in defaults, including the
 * nine built-in styles from CreateDefaultsTextStyles. Serialize writes a version-1 binary layout
 * that ends with the style count and each style. Deserialize reads it back, rebuilding the default
 * styles first and then replacing those whose stored key and name both match. CopyTo and CopyFrom
 * delegate to Copy.CopyObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using DALSARIO.Parameters.Converter;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaReport_MSMA2 : IMESSerialize, IMESCopy<ParaReport_MSMA2>
    {

        #region constructor
        public ParaReport_MSMA2()
        {
            // The dictionary must exist before LoadDefaults runs, because CreateDefaultsTextStyles
            // calls Clear on it. With the two lines reversed, that call would throw a
            // NullReferenceException.
            TextStyles = new SortedDictionary<ReportTextStyleEnum, ReportTextStyle>();

            LoadDefaults();
        }

        /// <summary>
        /// Assigns the margin and distance fields directly, so these defaults skip the WithinRange
        /// checks in the setters.
        /// </summary>
        public void LoadDefaults()
        {
            ShowTitleBlockInAllPages = false;
            // ShowPrjInfo is also the value that ShowDate reads and writes.
            this.ShowPrjInfo = true;
            this.ShowFilePath = true;

            m_MarginLeft = 0.75;
            m_MarginRight = 0.50;
            m_MarginTop = 0.50;
            m_MarginBottom = 0.30;
            m_HeaderDis = 0.5;
            // The header string must stay non-null. Serialize passes it to
            // BinaryWriter.Write(string), which throws ArgumentNullException on null.
            m_HeaderString = String.Empty;
            m_FooterDis = 0.20;
            TableHeaderColor = Color.Gainsboro;

            // Resetting defaults also throws away any customised text styles.
            this.CreateDefaultsTextStyles();
        }

        /// <summary>
        /// Clears first because SortedDictionary.Add throws ArgumentException on a key that is
        /// already present, so the method can be called more than once. The Name values set here
        /// are what DeserializeVer1 compares stored styles against.
        /// </summary>
        public void CreateDefaultsTextStyles()
        {
            TextStyles.Clear();

            TextStyles.Add(ReportTextStyleEnum.Header,
                          new ReportTextStyle
                          {
                              Name = "Header",
                              Font = "Times New Roman",
                              Size = 8,
                              TextColor = Color.Gray,
                              IsBold = false,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            // The heading sizes step down from 14 to 12. Heading 2 and Heading 3 differ only in
            // colour.
            TextStyles.Add(ReportTextStyleEnum.Heading1,
                          new ReportTextStyle
                          {
                              Name = "Heading 1",
                              Font = "Times New Roman",
                              Size = 14,
                              TextColor = Color.DarkRed,
                              IsBold = true,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            TextStyles.Add(ReportTextStyleEnum.Heading2,
                          new ReportTextStyle
                          {
                              Name = "Heading 2",
                              Font = "Times New Roman",
                              Size = 12,
                              TextColor = Color.DarkBlue,
                              IsBold = true,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            TextStyles.Add(ReportTextStyleEnum.Heading3,
                          new ReportTextStyle
                          {
                              Name = "Heading 3",
                              Font = "Times New Roman",
                              Size = 12,
                              TextColor = Color.Black,
                              IsBold = true,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            TextStyles.Add(ReportTextStyleEnum.Info,
                          new ReportTextStyle
                          {
                              Name = "Info",
                              Font = "Times New Roman",
                              Size = 12,
                              TextColor = Color.Black,
                              IsBold = false,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            TextStyles.Add(ReportTextStyleEnum.ParaText,
                          new ReportTextStyle
                          {
                              Name = "Para Text",
                              Font = "Times New Roman",
                              Size = 12,
                              TextColor = Color.Black,
                              IsBold = false,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            TextStyles.Add(ReportTextStyleEnum.TableText,
                          new ReportTextStyle
                          {
                              Name = "Table Text",
                              Font = "Times New Roman",
                              Size = 12,
                              TextColor = Color.Black,
                              IsBold = false,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            // The table header is the only style at size 10, and it is bold.
            TextStyles.Add(ReportTextStyleEnum.TableHeader,
                          new ReportTextStyle
                          {
                              Name = "Table Header",
                              Font = "Times New Roman",
                              Size = 10,
                              TextColor = Color.Black,
                              IsBold = true,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );

            // The footer matches the header style in font, size and colour.
            TextStyles.Add(ReportTextStyleEnum.Footer,
                          new ReportTextStyle
                          {
                              Name = "Footer",
                              Font = "Times New Roman",
                              Size = 8,
                              TextColor = Color.Gray,
                              IsBold = false,
                              IsItalic = false,
                              IsUnderline = false,
                              IsCapital = false,
                              Justify = TextJustifyEnum.Left
                          }
                );
        }
        #endregion

        #region Property

        /// <summary>
        /// The setter is private, so outside code changes this flag through ShowDate. Serialize
        /// stores this value, not ShowDate.
        /// </summary>
        [Browsable(false)]
        public bool ShowPrjInfo { private set; get; }

        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Title blocks in all pages")]
        [PropertyOrder(1)]
        [Description("TRUE to include title block in all pages of the text report, False to include title block in first page only.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowTitleBlockInAllPages { set; get; }

        /// <summary>
        /// Has no field of its own. Reading or writing it goes straight to ShowPrjInfo.
        /// </summary>
        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Date")]
        [PropertyOrder(2)]
        [Description("TRUE to include date in the text report, FALSE not to include date in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowDate
        {
            set { ShowPrjInfo = value; }
            get { return ShowPrjInfo; }
        }

        [Category("\t\t\t\tShow in Report")]
        [DisplayName("File Path")]
        [PropertyOrder(3)]
        [Description("TRUE to include file path in the text report, FALSE not to include file path in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowFilePath { set; get; }

        private double m_MarginLeft;
        private double m_MarginTop;
        /// <summary>
        /// When categories are sorted by name, the leading tabs set their order: four tabs put Show
        /// in Report first, then Margin with three, Header with two and Footer with one, and Table
        /// with none comes last.
        /// </summary>
        [Category("\t\t\tMargin")]
        [DisplayName("Top")]
        [PropertyOrder(1)]
        [Description("The top margin of the text in inches.")]
        public double MarginTop
        {
            set
            {
                double min = 0, max = 5;
                // The value is stored only when WithinRange returns true for the 0 to 5 range.
                // Otherwise the previous margin stays.
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the top margin must be between 0 and 5 inches."))
                    m_MarginTop = value;
            }
            get { return m_MarginTop; }
        }

        private double m_MarginBottom;
        [Category("\t\t\tMargin")]
        [DisplayName("Bottom")]
        [PropertyOrder(2)]
        [Description("The bottom margin of the text in inches.")]
        public double MarginBottom
        {
            set
            {
                double min = 0, max = 5;
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the bottom margin must be between 0 and 5 inches."))
                    m_MarginBottom = value;
            }
            get { return m_MarginBottom; }
        }

        [Category("\t\t\tMargin")]
        [DisplayName("Left")]
        [PropertyOrder(3)]
        [Description("The left margin of the text in inches.")]
        public double MarginLeft
        {
            set
            {
                double min = 0, max = 5;
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the left margin must be between 0 and 5 inches."))
                    m_MarginLeft = value;
            }
            get { return m_MarginLeft; }
        }

        private double m_MarginRight;
        [Category("\t\t\tMargin")]
        [DisplayName("Right")]
        [PropertyOrder(4)]
        [Description("The right margin of the text in inches.")]
        public double MarginRight
        {
            set
            {
                double min = 0, max = 5;
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the right margin must be between 0 and 5 inches."))
                    m_MarginRight = value;
            }
            get { return m_MarginRight; }
        }

        private double m_HeaderDis;
        [Category("\t\tHeader")]
        [DisplayName("Distance")]
        [PropertyOrder(1)]
        [Description("Distance of the header from the top of the paper in inches.")]
        public double HeaderDis
        {
            set
            {
                double min = 0, max = 5;
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the header must be between 0 and 5 inches."))
                    m_HeaderDis = value;
            }
            get { return m_HeaderDis; }
        }

        /// <summary>
        /// No public property exposes this field. Only LoadDefaults and DeserializeVer1 assign it.
        /// </summary>
        private string m_HeaderString;

        private double m_FooterDis;
        [Category("\tFooter")]
        [DisplayName("Distance")]
        [PropertyOrder(1)]
        [Description("Distance of the footer from the bottom of the paper in inches.")]
        public double FooterDis
        {
            set
            {
                double min = 0, max = 5;
                if (DALSARIO.Utilities.Verifier.WithinRange(value, min, max, "The distance of the footer must be between 0 and 5 inches."))
                    m_FooterDis = value;
            }
            get { return m_FooterDis; }
        }

        #region Table
        [Category("Table")]
        [DisplayName("Header Colour")]
        [PropertyOrder(1)]
        [Description("Colour of table header.")]
        [Browsable(false)]
        public Color TableHeaderColor { set; get; }


        /// <summary>
        /// Get-only: the dictionary reference is fixed at construction, but its entries are
        /// replaced by CreateDefaultsTextStyles and DeserializeVer1.
        /// </summary>
        [Browsable(false)]
        public SortedDictionary<ReportTextStyleEnum, ReportTextStyle> TextStyles { get; }
        #endregion

        #endregion

        #region Methods
        public string ConvertedHeader()
        {
            string str = String.Empty;
            str = str.Replace("[DATE]", DateTime.Now.ToShortDateString()).Replace("[TIME]", DateTime.Now.ToShortTimeString());
            return str;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The write order must match DeserializeVer1. The margins go left, right, top, bottom,
        /// which is not the order the properties are listed in.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(ShowTitleBlockInAllPages);
            writer.Write(this.ShowPrjInfo);
            writer.Write(this.ShowFilePath);
            writer.Write(m_MarginLeft);
            writer.Write(m_MarginRight);
            writer.Write(m_MarginTop);
            writer.Write(m_MarginBottom);
            writer.Write(m_HeaderDis);
            writer.Write(m_HeaderString);
            writer.Write(m_FooterDis);
            // Colors are stored as text through the TypeDescriptor converter, so a named colour
            // such as Gainsboro is written as its name and parsed back on load.
            string htb = TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertToString(this.TableHeaderColor);
            writer.Write(htb);

            // A count is followed by key and style pairs. SortedDictionary enumerates keys in
            // ascending order, so the pairs come out sorted by enum value.
            writer.Write(TextStyles.Count);
            foreach (ReportTextStyleEnum key in TextStyles.Keys)
            {
                writer.Write((int)key);
                // Each style writes its own fields. That layout must match what
                // ReportTextStyle.Deserialize reads.
                TextStyles[key].Serialize(writer);
            }

        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is accepted. Any other number throws after only the version number
            // has been read.
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.ParaReport.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            ShowTitleBlockInAllPages = reader.ReadBoolean();
            this.ShowPrjInfo = reader.ReadBoolean();
            this.ShowFilePath = reader.ReadBoolean();
            m_MarginLeft = reader.ReadDouble();
            m_MarginRight = reader.ReadDouble();
            m_MarginTop = reader.ReadDouble();
            m_MarginBottom = reader.ReadDouble();
            m_HeaderDis = reader.ReadDouble();
            m_HeaderString = reader.ReadString();
            m_FooterDis = reader.ReadDouble();
            string htbString = reader.ReadString();
            TableHeaderColor = (System.Drawing.Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(htbString);

            // The defaults are rebuilt before the stored styles are read. Any key the stream lacks
            // keeps its default, and styles left from earlier state are dropped.
            CreateDefaultsTextStyles();

            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ReportTextStyleEnum key = (ReportTextStyleEnum)reader.ReadInt32();
                // Each stored style is read in full even when it is then discarded, so the stream
                // stays aligned for the next entry.
                ReportTextStyle item = new ReportTextStyle();
                item.Deserialize(reader);

                // A stored style replaces the default only when both key and name match. A stored
                // Heading1 named "Heading 1" replaces the default, while the same key with another
                // name is dropped. A key outside the nine defaults makes the indexer throw
                // KeyNotFoundException.
                if (this.TextStyles[key] != null)
                    if (this.TextStyles[key].Name == item.Name)
                        this.TextStyles[key] = item;
            }
        }
        #endregion

        #region IMESCopy Members
        /// <summary>
        /// Copies through Copy.CopyObject with this object as the source.
        /// </summary>
        public void CopyTo(ParaReport_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Copies through Copy.CopyObject with this object as the target.
        /// </summary>
        public void CopyFrom(ParaReport_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
