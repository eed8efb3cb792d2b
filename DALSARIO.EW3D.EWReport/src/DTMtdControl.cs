/*
 * Hosts a two-tab earthworks report view: a summary grid of labelled tag/key/value/unit rows and a
 * detail grid of per-zone volume columns, each bound to its own DataTable. The constructor must
 * run InitializeComponent, which creates the grids and tables, before GridSetting builds their
 * columns, placeholder rows, notes and stacked headers. Only then are both grids handed to
 * DTMtdPresenter. Each Show overload passes the report settings to the presenter's Init and then
 * asks it to fill the grids, from platform meshes or from an as-built survey. Any exception they
 * raise is shown in a message box.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Geometry;
using DALSARIO.OutputBase;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using Syncfusion.Windows.Forms;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DALSARIO.EW3D.EWReport.Interface;
namespace DALSARIO.EW3D.EWReport
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    using Parameter = DALSARIO.Parameters.Parameter;

    public class DTMtdControl : UserControl, ISpreadSheetReportView
    {
        /// <summary>
        /// Created last in the constructor, holding the same two grid instances this control
        /// displays.
        /// </summary>
        private DTMtdPresenter presenter;
        public SfDataGrid sfSpread { get; private set; }
        public SfDataGrid sfSpread2 { get; private set; }
        /// <summary>
        /// Both tables are created in InitializeComponent and bound as DataSource in GridSetting,
        /// so the grids show whatever rows these tables hold.
        /// </summary>
        DataTable SummarySheet_sf;
        DataTable DetailSheet_sf;

        /// <summary>
        /// These are the values in the hidden Tag column of summary rows; the cell style handler
        /// compares Title and Subtitle against them.
        /// </summary>
        public static class DTMSumTag
        {
            public const string Title = "Title_Tag";
            public const string Subtitle = "Subtitle_Tag";
            public const string SoilDepth = "SoilDepth_Tag";
            public const string SoilVolume = "SoilVolume_Tag";
            public const string BankCut = "BankCut_Tag";
            public const string ExpandedCut = "ExpandedCut_Tag";
            public const string BankFill = "BankFill_Tag";
            public const string CompactFill = "CompactFill_Tag";
            public const string ExportImport = "ExportImport_Tag";
            public const string ZoneArea = "ZoneArea_Tag";
            public const string BoundaryArea = "BoundaryArea_Tag";
        }

        /// <summary>
        /// These strings are both the detail table's column names and the headers users see; the
        /// "\n" splits a header over two lines, which HeaderRowHeight 40 leaves room for. They are
        /// also joined by commas for the stacked headers, so none may contain a comma.
        /// </summary>
        public static class DTMDetHdr
        {
            public const string Tag = "Tag";
            public const string Boundary = "Zone";
            public const string AreaName = "Area Name";
            public const string Area = "Plane Area\n (m^2)";
            public const string SlabThk = "Subgrade or\n Concrete Thk (m)";
            public const string SlabVol = "Subgrade or\n Concrete vol (m^3)";
            public const string BankCut = "Bank Cut\n (m^3)";
            public const string BankFill = "Bank Fill\n (m^3)";
            public const string AutoSlopeCut = "AutoSlope\n Out Cut(m^3)";
            public const string AutoSlopeFill = "AutoSlope\n Out Fill(m^3)";
            public const string AutoSlopeCutIn = "AutoSlope\n In Cut(m^3)";
            public const string AutoSlopeFillIn = "AutoSlope\n In Fill (m^3)";
            public const string Topsoilvol = "Topsoil stripping\n vol (m^3)";
        }
        /// <summary>
        /// Order matters: GridSetting uses tables and grids that InitializeComponent creates, and
        /// the presenter receives the grids after their columns exist.
        /// </summary>
        public DTMtdControl()
        {
            InitializeComponent();
            GridSetting();
            presenter = new DTMtdPresenter(sfSpread, sfSpread2);
        }

        private void GridSetting()
        {
            // The four summary columns are added without a type, so each holds strings.
            SummarySheet_sf.Columns.Clear();
            SummarySheet_sf.Columns.Add("Tag");
            SummarySheet_sf.Columns.Add("Key");
            SummarySheet_sf.Columns.Add("Value");
            SummarySheet_sf.Columns.Add("Unit");
            sfSpread.DataSource = SummarySheet_sf;
            // Tag stays in the data so rows can be identified, but it is hidden from view.
            sfSpread.Columns["Tag"].Visible = false;
            sfSpread.Columns["Value"].CellStyle.HorizontalAlignment = HorizontalAlignment.Right;
            // Runs for each cell as it is drawn and styles it by its row's tag. Blank spacer rows
            // hold DBNull, whose ToString is empty, so they match neither tag. Title and Subtitle
            // rows get the same bold 14-point font.
            sfSpread.QueryCellStyle += (o, e) =>
            {
                var tag = sfSpread.GetCellValue(e.RowIndex, "Tag").ToString();
                if (tag == DTMSumTag.Title)
                {
                    e.Style.Font.Bold = true;
                    e.Style.Font.Size = 14;
                }

                if (tag == DTMSumTag.Subtitle)
                {
                    e.Style.Font.Bold = true;
                    e.Style.Font.Size = 14;
                }
            };
            // Rows given only a tag and a label leave Value and Unit null. Header rows such as
            // company, job, designer and date start with just their label.
            SummarySheet_sf.Rows.Add( 

                "CompanyName_Tag",
                "Company Name"
            );
            SummarySheet_sf.Rows.Add(
                "JobDescription_Tag",
                "Job Description"
            );
            SummarySheet_sf.Rows.Add(
                "Designer_Tag",
                "Designed By"
            );
            SummarySheet_sf.Rows.Add(
                "Date_Tag",
                "Date"
            );
            // An empty Add creates an all-null spacer row between sections.
            SummarySheet_sf.Rows.Add();
            SummarySheet_sf.Rows.Add(
                DTMSumTag.Title,
                "Earthworks Volume Summary"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.Subtitle,
                "DTM Method"
            );
            SummarySheet_sf.Rows.Add();

            SummarySheet_sf.Rows.Add(
                "SwellFactor_Tag",
                "Soil Swell Factor"
            );
            SummarySheet_sf.Rows.Add(
              "ShrinkFactor_Tag",
              "Soil Shrink Factor"
           );
            // Value starts as an empty string and only the unit is filled, so each quantity row
            // shows its label and unit before any number is written.
            SummarySheet_sf.Rows.Add(
                DTMSumTag.SoilDepth,
                "Topsoil Stripping Depth",
                "",
                "mm"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.SoilVolume,
                "Topsoil Stripping Volume",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.BankCut,
                "Bank Cut",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.ExpandedCut,
                "Expanded Cut",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.BankFill,
                "Bank Fill",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.CompactFill,
                "Volume Needed Before Compacted Fill",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.ExportImport,
                "Export/Import",
                "",
                "m^3"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.ZoneArea,
                "Total Platform Plane Area",
                "",
                "m^2"
            );
            SummarySheet_sf.Rows.Add(
                DTMSumTag.BoundaryArea,
                "Total Boundary Slope Area",
                "",
                "m^2"
            );
            // The first three detail columns hold strings; the rest are typed double, so the grid
            // treats them as numbers.
            DetailSheet_sf.Columns.Add(DTMDetHdr.Tag);
            DetailSheet_sf.Columns.Add(DTMDetHdr.Boundary);
            DetailSheet_sf.Columns.Add(DTMDetHdr.AreaName);
            DetailSheet_sf.Columns.Add(DTMDetHdr.Area, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.SlabThk, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.SlabVol, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.BankCut, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.BankFill, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.AutoSlopeCut, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.AutoSlopeFill, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.AutoSlopeCutIn, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.AutoSlopeFillIn, typeof(double));
            DetailSheet_sf.Columns.Add(DTMDetHdr.Topsoilvol, typeof(double));

            sfSpread2.DataSource = DetailSheet_sf;
            // Tag is hidden as in the summary grid; it remains the first column of each row added
            // to the table.
            sfSpread2.Columns["Tag"].Visible = false;

            //Note Header Row
            GridSummaryColumn gridColumn = new GridSummaryColumn
            {
                Name = "null",
                Format = "",
                MappingName = "null",
            };
            
            GridTableSummaryRow summaryRow_note1 = new GridTableSummaryRow
            {
                Title = "Note: Soil Bank Cut & Fill have exclude the Pavement/Conc Slab Volume & Topsoil Stripping Volume is not excluded"

            };
            GridTableSummaryRow summaryRow_note2 = new GridTableSummaryRow
            {
                Title = "Bank Cut/Fill column does not include areas where slopes are present"
            };
            GridTableSummaryRow summaryRow_note3 = new GridTableSummaryRow
            {
                Title = "Earthworks volumes computation without boundary between survey points to survey points will not have detailed calculation"
            };
            // All three note rows share one summary column object; each note's Title carries its
            // fixed text.
            summaryRow_note1.SummaryColumns.Add(gridColumn);
            summaryRow_note2.SummaryColumns.Add(gridColumn);
            summaryRow_note3.SummaryColumns.Add(gridColumn);
            sfSpread2.TableSummaryRows.Add(summaryRow_note1);
            sfSpread2.TableSummaryRows.Add(summaryRow_note2);
            sfSpread2.TableSummaryRows.Add(summaryRow_note3);
            
            //Stack Header Row
            string childcolumns = DTMDetHdr.Boundary + "," + DTMDetHdr.AreaName + "," + DTMDetHdr.Area + "," + DTMDetHdr.SlabThk + "," + DTMDetHdr.SlabVol + "," + DTMDetHdr.BankCut + "," + DTMDetHdr.BankFill + "," + DTMDetHdr.AutoSlopeCut + "," + DTMDetHdr.AutoSlopeFill + "," + DTMDetHdr.AutoSlopeCutIn + "," + DTMDetHdr.AutoSlopeFillIn + "," + DTMDetHdr.Topsoilvol;
            string stackheadertext1 = "Earthworks Volume Detail Report";
            string stackheadertext2= "Please take note that the following information is based solely on boundary defined without regard to other excluded areas";
            StackedHeaderRow stackedHeaderRow1 = new StackedHeaderRow();
            StackedHeaderRow stackedHeaderRow2 = new StackedHeaderRow();
            // ChildColumns takes a comma-separated list of column names. childcolumns names every
            // detail column except the hidden Tag, so both stacked bands span the whole visible
            // width.
            stackedHeaderRow1.StackedColumns.Add(new StackedColumn() { 
                ChildColumns = childcolumns, 
                HeaderText = stackheadertext1 });
            stackedHeaderRow2.StackedColumns.Add(new StackedColumn()
            {
                ChildColumns = childcolumns,
                HeaderText = stackheadertext2
            });
            // Rows are added in this order, so the report title band sits above the boundary note
            // band.
            sfSpread2.StackedHeaderRows.Add(stackedHeaderRow1);
            sfSpread2.StackedHeaderRows.Add(stackedHeaderRow2);
        }
        /// <summary>
        /// Stores the OGL area setting on the presenter, then forwards the report, general and
        /// bank-factor sections of the parameter to the overload below.
        /// </summary>
        public void Show(Parameter parameter, Dictionary<Platform, CondensedMeshWithPlatForm> platformList, Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatformList, List<Point3D> surveyorPoints, Dictionary<PolygonD, Boundary> boundaries)
        {
            presenter.OglArea = parameter.EW3DAnalysis.OglArea;
            Show(parameter.Report, parameter.General, parameter.EW3DBankFactor, platformList, subPlatformList, surveyorPoints, boundaries);
        }

        public void Show(ParaReport paraReport, IParaGeneral paraGeneral, BankFactor paraBankFactor, Dictionary<Platform, CondensedMeshWithPlatForm> platformList, Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatformList, List<Point3D> surveyorPoints, Dictionary<PolygonD, Boundary> boundaries)
        {

            try
            {
                presenter.Init(paraReport, paraGeneral, paraBankFactor);
                // This only ever sets the flag true, never resets it, so after one call with
                // boundaries it stays true for later calls on the same presenter. A null
                // dictionary throws here and ends in the message box.
                if (boundaries.Count != 0)
                {
                    presenter.PossibleInaccurateAutoBalancingQuantity = true;
                }

                presenter.GenPlatform(platformList, subPlatformList, boundaries, surveyorPoints);
            }
            catch (Exception e)
            {
                // The full exception text, including the stack trace, is shown to the user and
                // nothing is rethrown.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// This is the as-built survey path. It neither sets OglArea nor touches the
        /// inaccurate-balancing flag, so those keep whatever earlier calls left.
        /// </summary>
        public void Show(ParaReport report, IParaGeneral general, BankFactor bankFactor, EWEngine.Calc.AsBuilt asBuiltSurvey, List<Point3D> surveyPoints, Dictionary<PolygonD, Boundary> boundaries)
        {
            try
            {
                presenter.Init(report, general, bankFactor);
                presenter.Populate(asBuiltSurvey, boundaries, surveyPoints);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        public void UpdateHeader(Parameter parameter)
        {
            // The cast throws if General is another IParaGeneral implementation, and unlike Show
            // this call is not wrapped in a try.
            presenter.UpdateHeader(parameter.Report, (ParaGeneral)parameter.General, parameter.EW3DBankFactor);
        }

        /// <summary>
        /// Returns the same instance as sfSpread; SpreadSheet_det likewise returns sfSpread2.
        /// </summary>
        public SfDataGrid SpreadSheet_sum
        {
            get
            {
                return sfSpread;
            }

        }

        public SfDataGrid SpreadSheet_det
        {
            get
            {
                return sfSpread2;
            }

        }

        public TabBarSplitterControl tabBarSplitterControl
        {
            get
            {
                return tabBarSplitterControl1;
            }
        }

        #region private member variables
        /// <summary>
        /// Public, and also returned by the tabBarSplitterControl property, so callers can reach
        /// the tab pages either way.
        /// </summary>
        public TabBarSplitterControl tabBarSplitterControl1;

        #endregion

        #region IDispose methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates both grids, both tables and the tab splitter, then configures the grids.
        /// Summary: no header row, columns filling the width. Detail: docked, columns sized to
        /// content, tinted header and stacked-header styles. Neither grid allows filtering,
        /// sorting, grouping or editing. Each grid goes on its own tab page, "Summary Calculation"
        /// first and "Detail Calculation" second.
        /// </summary>
        private void InitializeComponent()
        {
            CultureInfo cultureInfo = new CultureInfo("en-US", false);
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DTMtdControl));
            this.sfSpread = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.sfSpread2 = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.SummarySheet_sf = new System.Data.DataTable();
            this.DetailSheet_sf = new System.Data.DataTable();
            this.tabBarSplitterControl1 = new Syncfusion.Windows.Forms.TabBarSplitterControl();

            ((System.ComponentModel.ISupportInitialize)(this.sfSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummarySheet_sf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DetailSheet_sf)).BeginInit();
            this.SuspendLayout();

            this.sfSpread.Location = new System.Drawing.Point(0, 0);
            this.sfSpread.Name = "sfSpread";
            this.sfSpread.Text = "Summary Calculation";
            this.sfSpread.Size = new System.Drawing.Size(945, 531);
            this.sfSpread.TabIndex = 0;
            this.sfSpread.HeaderRowHeight = 0;
            this.sfSpread.AutoSizeColumnsMode = AutoSizeColumnsMode.Fill;
            this.sfSpread.BackColor = SystemColors.Control;
            this.sfSpread.AllowFiltering = false;
            this.sfSpread.AllowSorting = false;
            this.sfSpread.AllowGrouping = false;
            this.sfSpread.AllowEditing = false;
            this.sfSpread.AllowResizingColumns = true;
            this.sfSpread.RowHeight = 20;

            this.sfSpread2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfSpread2.Location = new System.Drawing.Point(0, 0);
            this.sfSpread2.Name = "sfSpread2";
            this.sfSpread2.Text = "Detail Calculation";
            this.sfSpread2.Size = new System.Drawing.Size(1245, 531);
            this.sfSpread2.TabIndex = 0;
            this.sfSpread2.AutoSizeColumnsMode = AutoSizeColumnsMode.AllCells;
            this.sfSpread2.BackColor = SystemColors.Control;
            this.sfSpread2.AllowFiltering = false;
            this.sfSpread2.AllowSorting = false;
            this.sfSpread2.AllowGrouping = false;
            this.sfSpread2.AllowEditing = false;
            this.sfSpread2.AllowResizingColumns = true;
            this.sfSpread2.RowHeight = 20;
            this.sfSpread2.HeaderRowHeight = 40;
            this.sfSpread2.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread2.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.ControlLight;
            this.sfSpread2.Style.StackedHeaderStyle.HorizontalAlignment = HorizontalAlignment.Left;


            this.tabBarSplitterControl1.Dock = System.Windows.Forms.DockStyle.Fill;

            Syncfusion.Windows.Forms.TabBarPage tabPage1 = new TabBarPage("Summary Calculation");           
            tabPage1.Controls.Add(this.sfSpread);
            this.tabBarSplitterControl1.TabBarPages.Add(tabPage1);

            Syncfusion.Windows.Forms.TabBarPage tabPage2 = new TabBarPage("Detail Calculation");            
            tabPage2.Controls.Add(this.sfSpread2);
            this.tabBarSplitterControl1.TabBarPages.Add(tabPage2);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.tabBarSplitterControl1);
            this.Name = "DTMtdControl";
            this.Size = new System.Drawing.Size(945, 531);
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummarySheet_sf)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DetailSheet_sf)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
