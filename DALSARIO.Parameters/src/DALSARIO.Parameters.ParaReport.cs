/*
 * Holds the page and content settings for a generated text report, together with nine named text
 * styles keyed by ReportTextStyleEnum. The constructor creates the style dictionary and then calls
 * LoadDefaults, which resets every setting and rebuilds the styles through
 * CreateDefaultsTextStyles. ConvertedHeader and ConvertedFooter expand the [DATE] and [TIME]
 * tokens in the captions when they are read. Serialize writes a version number and then every
 * field in a fixed order. Deserialize reads them back in that same order, resets the styles to
 * defaults and lays the stored styles over them, so the writer and reader must always change
 * together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;

namespace DALSARIO.Parameters
{
    /// <summary>
    /// Report settings shown in a property grid through PropertiesDeluxeTypeConverter, with binary
    /// persistence and copy support; margins and distances are in inches.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class ParaReport : IMESSerialize, IMESCopy<ParaReport>
    {
        #region Membership

        /// <summary>
        /// Backing fields for the range-checked margin and distance properties; LoadDefaults and
        /// DeserializeVer1 write these fields directly, so the 0 to 5 inch check in the setters
        /// does not apply to those paths.
        /// </summary>
        private double m_MarginLeft;
        private double m_MarginRight;
        private double m_MarginTop;
        private double m_MarginBottom;
        private double m_HeaderDis;
        private double m_FooterDis;

        #endregion


        #region Constructors and Destructor

        /// <summary>
        /// TextStyles must exist before LoadDefaults runs, because CreateDefaultsTextStyles clears
        /// and refills it and would fail on a null dictionary.
        /// </summary>
        public ParaReport()
        {
            TextStyles = new SortedDictionary<ReportTextStyleEnum, ReportTextStyle>();
            LoadDefaults();
        }

        /// <summary>
        /// Resets every setting: all six Show flags on, all margins and both distances 1.25 inches,
        /// empty captions, a Gainsboro table header, and the nine default text styles.
        /// </summary>
        public void LoadDefaults()
        {
            this.ShowCompanyName = true;
            this.ShowJobDescription = true;
            this.ShowDesignBy = true;
            this.ShowDateTime = true;
            this.ShowFilePath = true;
            this.ShowInputData = true;

            this.m_MarginLeft = 1.25;
            this.m_MarginRight = 1.25;
            this.m_MarginTop = 1.25;
            this.m_MarginBottom = 1.25;

            this.m_HeaderDis = 1.25;
            this.HeaderString = string.Empty;
            this.m_FooterDis = 1.25;
            this.FooterString = string.Empty;

            this.TableHeaderColor = Color.Gainsboro;

            this.CreateDefaultsTextStyles();
        }

        /// <summary>
        /// Rebuilds the style table from scratch; calling it discards any edited or deserialized
        /// styles.
        /// </summary>
        public void CreateDefaultsTextStyles()
        {
            // Clear is needed because Add throws on a key that is already present, and this method
            // is called again by LoadDefaults and DeserializeVer1.
            this.TextStyles.Clear();

            // Each default style uses Times New Roman and left justification and differs only in
            // size, colour and bold; header and footer are 8 pt gray, headings are bold at 14 or
            // 12 pt, and table text is 8 pt while table headers are bold at 10 pt.
            TextStyles.Add(ReportTextStyleEnum.Header, new ReportTextStyle()
                 {
                     Name= "Header",
                     Font ="Times New Roman",
                     Size= 8,
                     TextColor = Color.Gray,
                     IsBold = false,
                     IsItalic=false,
                     IsUnderline = false,
                     IsCapital = false,
                     Justify = TextJustifyEnum.Left,
                 });

            TextStyles.Add(ReportTextStyleEnum.Heading1, new ReportTextStyle()
            {
                Name= "Heading 1",
                Font ="Times New Roman",
                Size= 14,
                TextColor = Color.DarkRed,
                IsBold = true,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.Heading2, new ReportTextStyle()
            {
                Name= "Heading 2",
                Font ="Times New Roman",
                Size= 12,
                TextColor = Color.DarkBlue,
                IsBold = true,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.Heading3, new ReportTextStyle()
            {
                Name= "Heading 3",
                Font ="Times New Roman",
                Size= 12,
                TextColor = Color.Black,
                IsBold = true,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.Info, new ReportTextStyle()
            {
                Name="Info",
                Font ="Times New Roman",
                Size= 12,
                TextColor = Color.Black,
                IsBold = false,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.ParaText, new ReportTextStyle()
            {
                Name= "Para Text",
                Font ="Times New Roman",
                Size= 12,
                TextColor = Color.Black,
                IsBold = false,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.TableText, new ReportTextStyle()
            {
                Name= "Table Text",
                Font ="Times New Roman",
                Size= 8,
                TextColor = Color.Black,
                IsBold = false,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.TableHeader, new ReportTextStyle()
            {
                Name= "Table Header",
                Font ="Times New Roman",
                Size= 10,
                TextColor = Color.Black,
                IsBold = true,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });

            TextStyles.Add(ReportTextStyleEnum.Footer, new ReportTextStyle()
            {
                Name = "Footer",
                Font ="Times New Roman",
                Size= 8,
                TextColor = Color.Gray,
                IsBold = false,
                IsItalic=false,
                IsUnderline = false,
                IsCapital = false,
                Justify = TextJustifyEnum.Left,
            });
        }
        #endregion


        #region Properties

        /// <summary>
        /// True when at least one of the four project-info flags is set; ShowFilePath and
        /// ShowInputData do not count, so with only those two on the result is false.
        /// </summary>
        [Browsable(false)]
        public bool ShowPrjInfo
        {
            get
            {
                return (this.ShowCompanyName || this.ShowJobDescription || this.ShowDesignBy || this.ShowDateTime);
            }
        }

        /// <summary>
        /// The leading tabs are part of the category name; the categories here carry four, three,
        /// two, one and zero tabs, which gives them a fixed relative order when they are sorted by
        /// name.
        /// </summary>
        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Company Name")]
        [PropertyOrder(1)]
        [Description("TRUE to include company name in the text report, FALSE not to include company name in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowCompanyName { get; set; }


        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Job Description")]
        [PropertyOrder(2)]
        [Description("TRUE to include job description in the report, FALSE not to include Job description in the report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowJobDescription { get; set; }

        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Designed by")]
        [PropertyOrder(3)]
        [Description("TRUE to include designer's name in the text report, FALSE not to include designer's name in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowDesignBy { get; set; }


        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Date and Time")]
        [PropertyOrder(4)]
        [Description("TRUE to include date and time in the text report, FALSE not to include date and time in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowDateTime { get; set; }

        [Category("\t\t\t\tShow in Report")]
        [DisplayName("File Path")]
        [PropertyOrder(5)]
        [Description("TRUE to include file path in the text report, FALSE not to include file path in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowFilePath { get; set; }

        [Category("\t\t\t\tShow in Report")]
        [DisplayName("Input Data")]
        [PropertyOrder(5)]
        [Description("TRUE to include input data in the text report, FALSE not to include input data in the text report.")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool ShowInputData { get; set; }

        /// <summary>
        /// Each margin setter accepts a value only when Verifier.WithinRange returns true for the
        /// range 0 to 5; otherwise the old value is kept, so setting 7.0 leaves the margin
        /// unchanged.
        /// </summary>
        [Category("\t\t\tMargin")]
        [DisplayName("Top")]
        [PropertyOrder(1)]
        [Description("The top margin of the text in inches.")]
        public double MarginTop
        {
            get
            {
                return this.m_MarginTop;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the top margin must be between 0 and 5 inches."))
                {
                    this.m_MarginTop = value;
                }
            }
        }

        [Category("\t\t\tMargin")]
        [DisplayName("Bottom")]
        [PropertyOrder(2)]
        [Description("The bottom margin of the text in inches.")]
        public double MarginBottom
        {
            get
            {
                return this.m_MarginBottom;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the bottom margin must be between 0 and 5 inches."))
                {
                    this.m_MarginBottom = value;
                }
            }
        }

        [Category("\t\t\tMargin")]
        [DisplayName("Left")]
        [PropertyOrder(3)]
        [Description("The left margin of the text in inches.")]
        public double MarginLeft
        {
            get
            {
                return this.m_MarginLeft;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the left margin must be between 0 and 5 inches."))
                {
                    this.m_MarginLeft = value;
                }
            }
        }

        [Category("\t\t\tMargin")]
        [DisplayName("Right")]
        [PropertyOrder(4)]
        [Description("The right margin of the text in inches.")]
        public double MarginRight
        {
            get
            {
                return this.m_MarginRight;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the right margin must be between 0 and 5 inches."))
                {
                    this.m_MarginRight = value;
                }
            }
        }

        /// <summary>
        /// Same 0 to 5 inch check as the margins; a rejected value leaves the stored distance as it
        /// was.
        /// </summary>
        [Category("\t\tHeader")]
        [DisplayName("Distance")]
        [PropertyOrder(1)]
        [Description("Distance of the header from the top of the paper in inches.")]
        public double HeaderDis
        {
            get
            {
                return this.m_HeaderDis;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the header must be between 0 and 5 inches."))
                {
                    this.m_HeaderDis = value;
                }
            }
        }

        /// <summary>
        /// Caption text that may contain the [DATE] and [TIME] tokens; ConvertedHeader expands
        /// them.
        /// </summary>
        [Category("\t\tHeader")]
        [DisplayName("Caption")]
        [PropertyOrder(2)]
        [Description("Words to be displayed as header.")]
        public string HeaderString { get; set; }

        [Category("\tFooter")]
        [DisplayName("Distance")]
        [PropertyOrder(1)]
        [Description("Distance of the header from the bottom of the paper in inches.")]
        public double FooterDis
        {
            get
            {
                return this.m_FooterDis;
            }
            set
            {
                double minValue = 0;
                double maxValue = 5;
                if (Verifier.WithinRange(value, minValue, maxValue, "The distance of the footer must be between 0 and 5 inches."))
                {
                    this.m_FooterDis = value;
                }
            }
        }

        /// <summary>
        /// May contain [DATE] and [TIME]; ConvertedFooter drops any token that the header caption
        /// already contains.
        /// </summary>
        [Category("\tFooter")]
        [DisplayName("Caption")]
        [PropertyOrder(2)]
        [Description("Words to be displayed as footer.")]
        public string FooterString { get; set; }

        [Category("Table")]
        [DisplayName("Header Colour")]
        [PropertyOrder(1)]
        [Description("Colour of table header.")]
        [Browsable(false)]
        public Color TableHeaderColor { get; set; }

        /// <summary>
        /// The private setter means callers can edit styles in place or through the indexer but
        /// cannot replace the whole dictionary.
        /// </summary>
        [Browsable(false)]
        public SortedDictionary<ReportTextStyleEnum, ReportTextStyle> TextStyles { get; private set; }

        #endregion


        #region Functions

        /// <summary>
        /// Returns the header caption with every exact, case-sensitive [DATE] and [TIME] replaced
        /// by the current short date and short time; the stored HeaderString is not changed.
        /// </summary>
        public string ConvertedHeader()
        {
            // Date and time are read separately, so a token pair expanded around midnight can come
            // from two different instants.
            string header = this.HeaderString.Replace("[DATE]", DateTime.Now.ToShortDateString());
            header = header.Replace("[TIME]", DateTime.Now.ToShortTimeString());

            return header;
        }

        /// <summary>
        /// Expands the footer tokens but avoids repeating what the header already shows; for
        /// example, with header "Printed [DATE]" and footer "[DATE] [TIME]", the footer's [DATE] is
        /// removed and the result is " " followed by the short time.
        /// </summary>
        public string ConvertedFooter()
        {
            string footer = this.FooterString;

            // Both checks look at the raw HeaderString, not the expanded header, so this only
            // works while the header caption still holds its tokens.
            if (this.HeaderString.IndexOf("[DATE]") != -1 && footer.IndexOf("[DATE]") != -1) footer = footer.Replace("[DATE]", "");
            if (this.HeaderString.IndexOf("[TIME]") != -1 && footer.IndexOf("[TIME]") != -1) footer = footer.Replace("[TIME]", "");

            // Tokens that survive the removal step above appear only in the footer and are
            // expanded here.
            footer = footer.Replace("[DATE]", DateTime.Now.ToShortDateString());
            footer = footer.Replace("[TIME]", DateTime.Now.ToShortTimeString());

            return footer;
        }
        #endregion


        #region IMESSerialize

        /// <summary>
        /// The layout is version int, six bools, four margin doubles, header distance and caption,
        /// footer distance and caption, colour string, style count, then key and style pairs;
        /// DeserializeVer1 reads the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Version 1
            writer.Write(1);

            writer.Write(this.ShowCompanyName);
            writer.Write(this.ShowJobDescription);
            writer.Write(this.ShowDesignBy);
            writer.Write(this.ShowDateTime);
            writer.Write(this.ShowFilePath);
            writer.Write(this.ShowInputData);

            writer.Write(this.m_MarginLeft);
            writer.Write(this.m_MarginRight);
            writer.Write(this.m_MarginTop);
            writer.Write(this.m_MarginBottom);

            writer.Write(this.m_HeaderDis);
            writer.Write(this.HeaderString);
            writer.Write(this.m_FooterDis);
            writer.Write(this.FooterString);

            // The colour is stored as text produced by the Color type converter, and
            // DeserializeVer1 turns it back into a Color with the same converter.
            string rgbStr = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(this.TableHeaderColor);
            writer.Write(rgbStr);

            // SortedDictionary enumerates keys in ascending enum order, so the styles are always
            // written in the same order, each one as its int key followed by the style's own
            // versioned data.
            writer.Write(TextStyles.Count);
            foreach (ReportTextStyleEnum key in TextStyles.Keys)
            {
                writer.Write((int)key);
                TextStyles[key].Serialize(writer);
            }
        }

        /// <summary>
        /// Only version 1 is known; any other leading int throws before any field is changed.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            if (version == 1)
            {
                this.DeserializeVer1(reader);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.ParaReport.Deserialize");
            }
        }

        /// <summary>
        /// Must read exactly what Serialize writes; reading in any other order shifts every later
        /// value.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            this.ShowCompanyName = reader.ReadBoolean();
            this.ShowJobDescription = reader.ReadBoolean();
            this.ShowDesignBy = reader.ReadBoolean();
            this.ShowDateTime = reader.ReadBoolean();
            this.ShowFilePath = reader.ReadBoolean();
            this.ShowInputData = reader.ReadBoolean();

            // Values go straight into the fields, so stored margins bypass the 0 to 5 inch setter
            // check.
            this.m_MarginLeft = reader.ReadDouble();
            this.m_MarginRight = reader.ReadDouble();
            this.m_MarginTop = reader.ReadDouble();
            this.m_MarginBottom = reader.ReadDouble();

            this.m_HeaderDis = reader.ReadDouble();
            this.HeaderString = reader.ReadString();
            this.m_FooterDis = reader.ReadDouble();
            this.FooterString = reader.ReadString();

            string rgbStr = reader.ReadString();
            this.TableHeaderColor = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(rgbStr);

            // Defaults are rebuilt first so that every known key has a style even if the stream
            // holds fewer entries.
            this.CreateDefaultsTextStyles();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ReportTextStyleEnum key = (ReportTextStyleEnum)reader.ReadInt32();
                ReportTextStyle item = new ReportTextStyle();
                item.Deserialize(reader);
                // A stored style replaces the default only when its Name matches the default name
                // for that key; a stored "Heading 1" under the Heading1 key is taken, while any
                // other name leaves the default. The indexer needs the key to be one of the nine
                // keys CreateDefaultsTextStyles adds.
                if (this.TextStyles[key] != null && this.TextStyles[key].Name == item.Name)
                {
                    this.TextStyles[key] = item;
                }
            }
        }
        #endregion


        #region IMESCopy

        /// <summary>
        /// Both directions delegate the member copy to Copy.CopyObject with the source first and
        /// the target second.
        /// </summary>
        public void CopyTo(ParaReport target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaReport source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
