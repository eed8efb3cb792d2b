/*
 * A WinForms control that shows an earthworks grid-method report as two Syncfusion grids on
 * separate tabs: a summary sheet of labelled key/value/unit rows and a numeric detail sheet. Each
 * grid is bound to its own DataTable. The constructor first creates the controls, then lays out
 * columns, fixed rows, styling and notes, and only then hands both grids to a presenter. Show and
 * UpdateHeader forward their report settings and results to that presenter. In the summary sheet a
 * hidden Tag column holds the GridSumTag strings that decide which rows get heading fonts.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Geometry;
using DALSARIO.OutputBase;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Styles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DALSARIO.EW3D.EWReport
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class GridMtdControl: UserControl, IEwReportControl<AreaOglpl>, ISpreadSheetReportView
    {
        /// <summary>
        /// Built last in the constructor from the two configured grids, so the data and header
        /// calls below reach the same grid instances shown in the tabs.
        /// </summary>
        readonly GridMtdPresenter presenter;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both tables are created in InitializeComponent and become the grids' data sources in
        /// GridSetting.
        /// </summary>
        private DataTable SummarySheet_sf;
        private DataTable DetailSheet_sf;
        public Syncfusion.Windows.Forms.TabBarSplitterControl tabBarSplitterControl1;

        public GridMtdControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it dereferences the tables and grids
            // created there and would hit null references if run earlier.
            GridSetting();

            presenter = new GridMtdPresenter(sfSpread, sfSpread2);
        }

        private void GridSetting()
        {
            //=====Summary sf=====

            SummarySheet_sf.Columns.Clear();
            // The Tag column is hidden below and holds row identifiers, such as GridSumTag values,
            // that QueryCellStyle reads.
            SummarySheet_sf.Columns.Add("Tag");
            SummarySheet_sf.Columns.Add("Key");
            SummarySheet_sf.Columns.Add("Value");
            SummarySheet_sf.Columns.Add("Unit");

            // The grid columns indexed by name in the next lines come from this binding, so the
            // table's columns have to exist first.
            sfSpread.DataSource = SummarySheet_sf;
            //선택할수 없는 칼럼, 숨김 칼럼등 사용자 설정
            sfSpread.Columns["Tag"].Visible = false;
            sfSpread.Columns["Value"].CellStyle.HorizontalAlignment = HorizontalAlignment.Right;


            // Rows given only a tag and a label leave Value and Unit empty, and a bare Rows.Add()
            // inserts a blank spacer row.
            SummarySheet_sf.Rows.Add(GridSumTag.Title, "Grid Method");
            SummarySheet_sf.Rows.Add("CompanyName_Tag", "Company Name");
            SummarySheet_sf.Rows.Add("JobDescription_Tag", "Job Description");
            SummarySheet_sf.Rows.Add("Designer_Tag", "Designed By");
            SummarySheet_sf.Rows.Add("Date_Tag", "Date");
            SummarySheet_sf.Rows.Add();
            SummarySheet_sf.Rows.Add(GridSumTag.Subtitle, "EarthWorks Volume Summary");
            SummarySheet_sf.Rows.Add("SwellFactor_Tag", "Soil Swell Factor");
            SummarySheet_sf.Rows.Add("ShrinkFactor_Tag", "Soil Shrink Factor");
            SummarySheet_sf.Rows.Add();

            // Volume rows start with an empty Value and carry their unit, so only the value cell
            // varies.
            SummarySheet_sf.Rows.Add(GridSumTag.BankCut, "Bank Cut", "", "m^3");
            SummarySheet_sf.Rows.Add(GridSumTag.ExpandedCut, "Expanded Cut", "", "m^3");
            SummarySheet_sf.Rows.Add(GridSumTag.BankFill, "Bank Fill", "", "m^3");
            SummarySheet_sf.Rows.Add(GridSumTag.CompactFill, "Volume Needed Before Compacted Fill", "", "m^3");
            SummarySheet_sf.Rows.Add();

            SummarySheet_sf.Rows.Add(GridSumTag.ExportImport, "Export/Import", "", "m^3");
            SummarySheet_sf.Rows.Add(GridSumTag.ZoneArea, "Defined Zone Area", "", "m^2");
            // Only the tag is supplied here, so Key, Value and Unit stay empty.
            SummarySheet_sf.Rows.Add(GridSumTag.ExcludedGridElements);

            // Runs for each cell and restyles the whole row by its hidden tag: the
            // GridSumTag.Title row ("Grid Method") becomes bold 14pt, the Subtitle row becomes
            // bold 12pt, and all other rows keep the default style.
            sfSpread.QueryCellStyle += (o, e) =>
            {
                String tag = sfSpread.GetCellValue(e.RowIndex, "Tag").ToString();
                if (tag == GridSumTag.Title)
                {
                    e.Style.Font.Bold = true;
                    e.Style.Font.Size = 14.0f;
                }
                if (tag == GridSumTag.Subtitle)
                {
                    e.Style.Font.Bold = true;
                    e.Style.Font.Size = 12.0f;
                }
            };

            // One summary column object is shared by the three table summary rows below, which
            // show their Title text as note lines under the summary data.
            GridSummaryColumn gsColumn = new GridSummaryColumn
            {
                Name = "null",
                Format = "",
                MappingName = "null"
            };
            GridTableSummaryRow gridRow1 = new GridTableSummaryRow
            {
                Title = "Note",
            };

            GridTableSummaryRow gridRow2 = new GridTableSummaryRow
            {
                Title = @"+ve denotes soil Export; -ve denotes soil Import",
            };

            GridTableSummaryRow gridRow3 = new GridTableSummaryRow
            {
                Title = @"Grid method doesn't take into account of slope; it's assumed that there is no slope when doing grid calculation",
            };

            gridRow1.SummaryColumns.Add(gsColumn);
            gridRow2.SummaryColumns.Add(gsColumn);
            gridRow3.SummaryColumns.Add(gsColumn);

            sfSpread.TableSummaryRows.Add(gridRow1);
            sfSpread.TableSummaryRows.Add(gridRow2);
            sfSpread.TableSummaryRows.Add(gridRow3);

            //=====Detail sf======

            DetailSheet_sf.Columns.Add(GridDetHdr.Tag);
            DetailSheet_sf.Columns.Add(GridDetHdr.Element);
            // The numeric detail columns are typed double, so their cells hold numbers rather than
            // text.
            DetailSheet_sf.Columns.Add(GridDetHdr.Area, typeof(double));
            DetailSheet_sf.Columns.Add(GridDetHdr.OGL, typeof(double));
            DetailSheet_sf.Columns.Add(GridDetHdr.PL, typeof(double));
            DetailSheet_sf.Columns.Add(GridDetHdr.BankCut, typeof(double));
            DetailSheet_sf.Columns.Add(GridDetHdr.BankFill, typeof(double));

            sfSpread2.DataSource = DetailSheet_sf;
            sfSpread2.Columns[GridDetHdr.Tag].Visible = false;

            // A comma-separated list of mapping names that must match the GridDetHdr column names
            // exactly; the hidden Tag column is left out, so the stacked title spans only the
            // visible columns.
            String headers = $"{GridDetHdr.Element},{GridDetHdr.Area},{GridDetHdr.OGL},{GridDetHdr.PL},{GridDetHdr.BankCut},{GridDetHdr.BankFill}";
            String title = "Earthworks Volume Detail Report";

            StackedHeaderRow stackedHeaderRow = new StackedHeaderRow();
            stackedHeaderRow.StackedColumns.Add(new StackedColumn() { ChildColumns = headers, HeaderText = title });
            sfSpread2.StackedHeaderRows.Add(stackedHeaderRow);
        }

        /// <summary>
        /// Assigned once in InitializeComponent; the private setter keeps callers from replacing
        /// the grid.
        /// </summary>
        public SfDataGrid sfSpread
        {
            get;
            private set;
        }

        public SfDataGrid sfSpread2
        {
            get;
            private set;
        }

        /// <summary>
        /// The view-interface names return the same grid instances as sfSpread and sfSpread2.
        /// </summary>
        public SfDataGrid SpreadSheet_sum => sfSpread;

        public SfDataGrid SpreadSheet_det => sfSpread2;

        public Syncfusion.Windows.Forms.TabBarSplitterControl tabBarSplitterControl => tabBarSplitterControl1;

        /// <summary>
        /// Each constant is both the DataTable column name and the header text shown in the detail
        /// grid.
        /// </summary>
        public static class GridDetHdr
        {
            public const String Tag = "Tag";
            public const String Element = "Area Element";
            public const String Area = "Area(m^2)";
            public const String OGL = "OGL(m)";
            public const String PL = "PL(m)";
            public const String BankCut = "Bank Cut(m^3)";
            public const String BankFill = "Bank Fill (m^3)";
        }

        /// <summary>
        /// Values stored in the summary sheet's hidden Tag column to identify rows.
        /// </summary>
        public static class GridSumTag
        {
            public const String Title = "Title_Tag";
            public const String Subtitle = "Subtitle_Tag";
            public const String BankCut = "BankCut_Tag";
            public const String ExpandedCut = "ExpandedCut_Tag";
            public const String BankFill = "BankFill_Tag";
            public const String CompactFill = "CompactFill_Tag";
            public const String ExportImport = "ExportImport_Tag";
            public const String ZoneArea = "ZoneArea_Tag";
            public const String ExcludedGridElements = "ExcludedGridElements_Tag";
        }

        public void Export(string filePath)
        {
        }

        /// <summary>
        /// Report, general and bank-factor settings go to the presenter's Init before the result
        /// list goes to GenData.
        /// </summary>
        public void Show(ParaReport paraReport, IParaGeneral paraGeneral, BankFactor paraBankFactor, IEnumerable<AreaOglpl> resultList, List<PolygonD> polygonD)
        {
            presenter.Init(paraReport, paraGeneral, paraBankFactor);
            presenter.GenData(resultList);
        }

        /// <summary>
        /// Refreshes the header from the Report, General and EW3DBankFactor parts of one Parameter
        /// object.
        /// </summary>
        public void UpdateHeader(Parameter parameter)
        {
            presenter.UpdateHeader(parameter.Report, parameter.General, parameter.EW3DBankFactor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grids and tables are wrapped in BeginInit/EndInit and layout is suspended until all
        /// of them are set up. A summary header height of 0 hides the column header row there.
        /// Editing, sorting, filtering and grouping are off on both grids, and each grid sits on
        /// its own tab page.
        /// </summary>
        private void InitializeComponent()
        {
            this.sfSpread = new SfDataGrid();
            this.sfSpread2 = new SfDataGrid();
            this.SummarySheet_sf = new DataTable();
            this.DetailSheet_sf = new DataTable();
            this.tabBarSplitterControl1 = new Syncfusion.Windows.Forms.TabBarSplitterControl();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummarySheet_sf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DetailSheet_sf)).BeginInit();
            this.SuspendLayout();
            // 
            // sfSpread
            // 
            this.sfSpread.Location = new Point(0, 0);
            this.sfSpread.Margin = new Padding(4, 4, 4, 4);
            this.sfSpread.Name = "sfSpread";
            this.sfSpread.Text = "Summary Calculation";
            this.sfSpread.Size = new Size(1057, 778);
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
            // 
            // sfSpread2
            // 
            this.sfSpread2.Location = new Point(0, 0);
            this.sfSpread2.Margin = new Padding(4, 4, 4, 4);
            this.sfSpread2.Name = "sfSpread";
            this.sfSpread2.Text = "Detail Calculation";
            this.sfSpread2.Size = new Size(1057, 678);
            this.sfSpread2.TabIndex = 0;
            this.sfSpread2.Dock = DockStyle.Fill;
            this.sfSpread2.AutoSizeColumnsMode = AutoSizeColumnsMode.AllCells;
            this.sfSpread2.BackColor = SystemColors.Control;
            this.sfSpread2.AllowFiltering = false;
            this.sfSpread2.AllowSorting = false;
            this.sfSpread2.AllowGrouping = false;
            this.sfSpread2.AllowEditing = false;
            this.sfSpread2.AllowResizingColumns = true;
            this.sfSpread2.RowHeight = 20;
            this.sfSpread2.HeaderRowHeight = 30;
            this.sfSpread2.Style.HeaderStyle.BackColor = SystemColors.GradientInactiveCaption;
            this.sfSpread2.Style.StackedHeaderStyle.BackColor = SystemColors.ControlLight;
            this.sfSpread2.Style.StackedHeaderStyle.HorizontalAlignment = HorizontalAlignment.Left;
            // 
            // tabBarSplitterControl1
            // 
            this.tabBarSplitterControl1.Dock = DockStyle.Fill;
            Syncfusion.Windows.Forms.TabBarPage summaryPage = new Syncfusion.Windows.Forms.TabBarPage("Summary Calculation");
            summaryPage.Controls.Add(this.sfSpread);
            this.tabBarSplitterControl1.TabBarPages.Add(summaryPage);
            Syncfusion.Windows.Forms.TabBarPage detailPage = new Syncfusion.Windows.Forms.TabBarPage("Detail Calculation");
            detailPage.Controls.Add(this.sfSpread2);
            this.tabBarSplitterControl1.TabBarPages.Add(detailPage);
            // 
            // GridMtdControl
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabBarSplitterControl1);
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "GridMtdControl";
            this.Size = new Size(1063, 779);
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SummarySheet_sf)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DetailSheet_sf)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
