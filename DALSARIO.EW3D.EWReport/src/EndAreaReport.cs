/*
 * Shows an end-area earthworks volume report as two read-only Syncfusion grids on tab pages, one
 * bound to a summary DataTable and one to a detail DataTable. The constructor builds the controls,
 * then GridSetting defines the columns, the fixed summary rows and the styling handlers, and Reset
 * reruns that setup. Report fills the header, the summary values and the detail blocks from one
 * list of SectionCalculation results, in that order. A hidden Tag column in each table carries row
 * keys that the cell-style handlers read to bold title rows and underline result rows.
 */
using DALSARIO.CGAPINet;
using Syncfusion.Windows.Forms;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Events;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace DALSARIO.EW3D.EWReport
{
  using Presenter;
  using OutputBase;

  public class EndAreaReport : UserControl, IEndAreaReportView, Interface.ISpreadSheetReportView
  {

    #region Private Data Construct

    /// <summary>
    /// Marks the label row that closes each detail block; the detail grid's style handler
    /// underlines rows carrying it.
    /// </summary>
    private const string ResultTag = "Result_Tag";

    #endregion

    #region Data Construct

    private IContainer components = null;
    /// <summary>
    /// Backing table of SpreadSheet_sum, with hidden Tag plus Key, Value and Unit columns and one
    /// row per report field.
    /// </summary>
    private DataTable endAreaReportSummarySheet_sf;
    /// <summary>
    /// Backing table of SpreadSheet_det; the ReportDetail methods grow it block by block.
    /// </summary>
    private DataTable endAreaReportDetailSheet_sf;

    public TabBarSplitterControl tabBarSplitterControl1;
    #endregion

    /// <summary>
    /// InitializeComponent must run first, because GridSetting uses the tables and grids it
    /// creates.
    /// </summary>
    public EndAreaReport()
    {
      InitializeComponent();
      GridSetting();
    }

    #region Data Grid


    /// <summary>
    /// Rebuilds both tables from scratch. It clears and redefines the columns, binds each table to
    /// its grid, hides the Tag column and attaches a QueryCellStyle handler. The summary table is
    /// reloaded with its fixed rows and empty values, and the detail table is left empty.
    /// </summary>
    void GridSetting()
    {
      #region Summary
      // Summary
      endAreaReportSummarySheet_sf.Columns.Clear();
      endAreaReportSummarySheet_sf.Columns.Add("Tag");
      endAreaReportSummarySheet_sf.Columns.Add("Key");
      endAreaReportSummarySheet_sf.Columns.Add("Value");
      endAreaReportSummarySheet_sf.Columns.Add("Unit");

      // Binding after the columns exist lets the grid create the Tag, Key, Value and Unit columns;
      // Tag is then hidden but stays readable through GetCellValue.
      SpreadSheet_sum.DataSource = endAreaReportSummarySheet_sf;
      SpreadSheet_sum.Columns[ReportItem.Column.Tag].Visible = false;

      SpreadSheet_sum.Columns["Value"].CellStyle.HorizontalAlignment = HorizontalAlignment.Right;

      // Runs for each cell as the grid draws it; the row's hidden tag decides whether the title
      // and subtitle rows get bold 14-point text.
      SpreadSheet_sum.QueryCellStyle += (o, e) =>
      {
        var tag = SpreadSheet_sum.GetCellValue(e.RowIndex, ReportItem.Column.Tag).ToString();
        if (tag == ReportItem.Field.Title || tag == ReportItem.Field.Subtitle)
        {
          e.Style.Font.Bold = true;
          e.Style.Font.Size = 14;
        }
      };
      #endregion

      #region fill data to summarySheet
      // Each row is tag, label, value, unit, and the value starts empty until ReportSummary
      // supplies it along with the same tag. A parameterless Rows.Add() inserts a blank spacer
      // row.
      endAreaReportSummarySheet_sf.Rows.Clear();
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { "CompanyName_Tag", "Company Name" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { "JobDescription_Tag", "Job Description" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { "Designer_Tag", "Designed By" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { "Date_Tag", "Date" });
      endAreaReportSummarySheet_sf.Rows.Add();
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.Title, "Earthworks Volume Summary" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.Subtitle, "End Area Calculation Method" });
      endAreaReportSummarySheet_sf.Rows.Add();
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.StartCutSection, "Starting Cut Section" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.CutSectionInterval, "Cut Section Interval", "", "mm" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.SoilSwellFactor, "Soil Swell Factor" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.SoilShrinkFactor, "Soil Shrink Factor" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.TotalCutArea, "Total Cut Area", "", "m^2" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.ExpandedCutArea, "Expanded Cut Area", "", "m^2" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.TotalFillArea, $"Total Fill Area", "", "m^2" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.ShrinkedFillArea, $"Total Fill Area Before compact fill", "", "m^2" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.CutExpandedVolume, $"Total Cut Expanded Volume*", "", "m^3" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.FillShrinkVolume, $"Total Fill Volume before Compact Fill*", "", "m^3" });
      endAreaReportSummarySheet_sf.Rows.Add(new object[] { ReportItem.Field.ExportImport, "Export/Import*", "", "m^3" });

      #endregion Summary

      #region Detail
      // Detail
      endAreaReportDetailSheet_sf.Columns.Clear();
      // Tag stays a string column so label rows can hold ResultTag, while the figure columns are
      // typed double.
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.Tag);
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.CutSection);
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.CutArea, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.ExpandedCutArea, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.FillArea, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.ShrinkedFillArea, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.Interval, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.CutVolume, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.FillVolume, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.Volume, typeof(double));
      endAreaReportDetailSheet_sf.Columns.Add(ReportItem.Column.CumulativeVolume, typeof(double));

      endAreaReportDetailSheet_sf.Rows.Clear();

      SpreadSheet_det.DataSource = endAreaReportDetailSheet_sf;
      SpreadSheet_det.Columns[ReportItem.Column.Tag].Visible = false;

      // Lists every visible detail column so both stacked header rows span the full width above
      // the column headers.
      string childColumns = $"{ReportItem.Column.CutSection},{ReportItem.Column.CutArea}," +
        $"{ReportItem.Column.ExpandedCutArea},{ReportItem.Column.FillArea}," +
        $"{ReportItem.Column.ShrinkedFillArea},{ReportItem.Column.Interval}," +
        $"{ReportItem.Column.CutVolume},{ReportItem.Column.FillVolume}," +
        $"{ReportItem.Column.Volume},{ReportItem.Column.CumulativeVolume},";

      string titleParent = $"Earthworks Volume Detail Report (End Area Method)";
      string noteParent = $"Note: Cut and fill area calculated below takes into account effects of top soil removal";

      StackedHeaderRow titleRow = new StackedHeaderRow();
      StackedHeaderRow noteRow = new StackedHeaderRow();

      titleRow.StackedColumns.Add(new StackedColumn() { ChildColumns = childColumns, HeaderText = titleParent });
      noteRow.StackedColumns.Add(new StackedColumn() { ChildColumns = childColumns, HeaderText = noteParent });

      // Clearing first keeps a rerun of GridSetting from stacking duplicate title and note rows.
      SpreadSheet_det.StackedHeaderRows.Clear();
      SpreadSheet_det.StackedHeaderRows.Add(titleRow);
      SpreadSheet_det.StackedHeaderRows.Add(noteRow);
      
      // Underlines only rows tagged with ResultTag, which are the closing label rows of the detail
      // blocks.
      SpreadSheet_det.QueryCellStyle += (o, e) =>
      {
        var tag = SpreadSheet_det.GetCellValue(e.RowIndex, ReportItem.Column.Tag).ToString();
        if (tag == ResultTag)
        {
          e.Style.Font.Underline = true;
        }
      };
      #endregion Detail

    }
    #endregion Data Grid

    #region Public methods

    /// <summary>
    /// Created in InitializeComponent; callers can reach the grids, but only this class can replace
    /// them.
    /// </summary>
    public SfDataGrid SpreadSheet_sum { get; private set; }
    public SfDataGrid SpreadSheet_det { get; private set; }

    /// <summary>
    /// Restores the empty layout by rerunning GridSetting, which clears both tables and reinserts
    /// the summary's fixed rows.
    /// </summary>
    public void Reset()
    {
      this.GridSetting();
    }

    /// <summary>
    /// ReportDetailTotal writes from row 0 while later blocks start at the current row count, so
    /// the detail table is expected to be empty, as GridSetting leaves it.
    /// </summary>
    public void Report(DALSARIO.Parameters.ParaReport report, DALSARIO.Parameters.IParaGeneral reportHeader, DALSARIO.EW3D.EWReport.Volume.EndAreaParameter parameter, ReadOnlyCollection<SectionCalculation> result)
    {
      this.UpdateHeader(report, reportHeader);
      this.ReportSummary(parameter, result);
      this.ReportDetail(result);
      
      
    }

    public TabBarSplitterControl tabBarSplitterControl => this.tabBarSplitterControl1;

    #endregion Public methods

    #region ISpreadSheetReportView

    /// <summary>
    /// Interface entry point that refreshes only the header rows, taking the report and general
    /// settings from one Parameter object.
    /// </summary>
    public void UpdateHeader(DALSARIO.Parameters.Parameter parameter)
    {
      UpdateHeader(parameter.Report, parameter.General);
    }

    private void UpdateHeader(DALSARIO.Parameters.ParaReport report, DALSARIO.Parameters.IParaGeneral general)
    {
      // Passes the summary table to PresenterBase.HeaderSf together with the report and general
      // settings, with null as the last argument.
      PresenterBase.HeaderSf(endAreaReportSummarySheet_sf, report, general, null);
    }

    #endregion

    #region Private methods


    /// <summary>
    /// Writes each figure into the Value column against the field tag used when the row was added.
    /// Totals are sums over all sections formatted to two decimals; for example, cut areas 1.234
    /// and 2.5 give "3.73". The interval shown is the last section's, so result needs at least one
    /// entry, because Last() throws on an empty sequence.
    /// </summary>
    void ReportSummary(EWReport.Volume.EndAreaParameter parameter, ReadOnlyCollection<SectionCalculation> result)
    {
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.StartCutSection, parameter.ReferenceCutLine.Mark);
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.CutSectionInterval, result.Last().Interval.ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.SoilSwellFactor, parameter.SoilSwellFactor.ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.SoilShrinkFactor, parameter.SoilShrinkFactor.ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.TotalCutArea, result.Sum(p => p.SumCutArea).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.ExpandedCutArea, result.Sum(p => p.SumExpandedCutArea).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.TotalFillArea, result.Sum(p => p.FillArea).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.ShrinkedFillArea, result.Sum(p => p.ShrinkedFillArea).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.CutExpandedVolume, result.Sum(p => p.CutVolume).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.FillShrinkVolume, result.Sum(p => p.FillVolume).ToString("0.00"));
      endAreaReportSummarySheet_sf.SetCellValue("Value", ReportItem.Field.ExportImport, result.Sum(p => p.Volume).ToString("0.00"));
    }

    /// <summary>
    /// Appends one block for a single boundary. It adds result.Count plus five rows and starts
    /// writing data at startingRow. The row after the last section gets tableTitle and ResultTag,
    /// and the other four new rows stay blank as spacing. It returns the new row count, which the
    /// caller passes back as the next block's start. With 3 sections and startingRow 8, rows 8 to
    /// 10 hold data, row 11 holds the label, rows 12 to 15 are blank, and 16 is returned.
    /// </summary>
    int ReportDetail(ReadOnlyCollection<SectionCalculation> result, int startingRow, string boundaryMarks, string tableTitle)
    {
      int index = startingRow;

      for (int i = 0; i < result.Count + 5; i++)
      {
        endAreaReportDetailSheet_sf.Rows.Add();
      }

      double cumulatedVolume = 0.0;

      for (int i = 0; i < result.Count; i++)
      {
        SectionCalculation res = result[i];

        // Picks the section's entry whose Marks equals boundaryMarks, and a null boundaryMarks
        // matches entries without marks. A section with no matching entry gets zeros, and
        // SingleOrDefault throws if two entries share the same marks.
        SectionCalculation.SectionAreaVolume container = res.AreaVolContainer.SingleOrDefault(item => item.Marks == boundaryMarks);

        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutSection] = res.SectionName;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutArea] = container != null ? container.CutArea : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.ExpandedCutArea] = container != null ? container.ExpandedCutArea : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.FillArea] = container != null ? container.FillArea : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.ShrinkedFillArea] = container != null ? container.ShrinkFillArea : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Interval] = res.Interval;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutVolume] = container != null ? container.CutVolume : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.FillVolume] = container != null ? container.FillVolume : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Volume] = container != null ? container.Volume : 0.0;
        // This running total covers this block only; each block starts again from zero.
        cumulatedVolume += container != null ? container.Volume : 0.0;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CumulativeVolume] = cumulatedVolume;

        index++;
      }

      endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutSection] = tableTitle;
      endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Tag] = ResultTag;

      return endAreaReportDetailSheet_sf.Rows.Count;
    }


    /// <summary>
    /// Writes the all-boundary block first, then the block for entries without marks, then one
    /// block for each distinct non-null marks value. Each call's returned row count becomes the
    /// next call's start.
    /// </summary>
    void ReportDetail(ReadOnlyCollection<SectionCalculation> result)
    {
      // 輸出全部，以及不同im結果
      List<string> boundaryMarkList = result.SelectMany(res => res.AreaVolContainer
                                    .Where(container => container.Marks != null)
                                    .Select(cointaer => cointaer.Marks))
                                    .Distinct().ToList();

      // The total block starts at row 0 and returns result.Count + 5.
      int index = ReportDetailTotal(result);
      
      index = ReportDetail(result, index, null, "Outside Boundary Result");

      foreach (string marks in boundaryMarkList)
      {
        index = ReportDetail(result, index, marks, marks + " Result");
      }
    }

    /// <summary>
    /// Uses the same block layout as ReportDetail but with each section's summed figures instead of
    /// one boundary's, labelled "Total Result". Because it starts at row 0, it must run first on an
    /// empty table.
    /// </summary>
    int ReportDetailTotal(ReadOnlyCollection<SectionCalculation> result)
    {
      int index = 0;

      for (int i = 0; i < result.Count + 5; i++)
      {
        endAreaReportDetailSheet_sf.Rows.Add();
      }

      double cumulatedVolume = 0.0;

      for (int i = 0; i < result.Count; i++)
      {
        SectionCalculation res = result[i];

        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutSection] = res.SectionName;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutArea] = res.SumCutArea;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.ExpandedCutArea] = res.SumExpandedCutArea;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.FillArea] = res.FillArea;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.ShrinkedFillArea] = res.ShrinkedFillArea;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Interval] = res.Interval;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutVolume] = res.CutVolume;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.FillVolume] = res.FillVolume;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Volume] = res.Volume;
        cumulatedVolume += res.Volume;
        endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CumulativeVolume] = cumulatedVolume;

        index++;
      }

      endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.CutSection] = "Total Result";
      endAreaReportDetailSheet_sf.Rows[index][ReportItem.Column.Tag] = ResultTag;

      return endAreaReportDetailSheet_sf.Rows.Count;
    }

    #endregion Private methods

    #region Designer

    /// <summary>
    /// Releases components only on explicit disposal; base.Dispose runs in both cases.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the two grids, the two tables and the tab control, puts the summary grid on the
    /// first tab page and the detail grid on the second, and docks everything to fill. The tables
    /// are wrapped in BeginInit and EndInit, and layout is suspended until all children are added.
    /// The summary grid has a zero-height header row, so only its data rows show.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndAreaReport));
      this.SpreadSheet_sum = new SfDataGrid();
      this.SpreadSheet_det = new SfDataGrid();
      this.endAreaReportSummarySheet_sf = new DataTable();
      this.endAreaReportDetailSheet_sf = new DataTable();
      this.tabBarSplitterControl1 = new TabBarSplitterControl();
      ((ISupportInitialize)(this.endAreaReportSummarySheet_sf)).BeginInit();
      ((ISupportInitialize)(this.endAreaReportDetailSheet_sf)).BeginInit();
      this.SuspendLayout();
      // 
      // SpreadSheet_sum
      // 
      this.SpreadSheet_sum.Location = new System.Drawing.Point(0, 0);
      this.SpreadSheet_sum.Name = "SpreadSheet_sum";
      this.SpreadSheet_sum.Text = "Summary Calculation";
      this.SpreadSheet_sum.Size = new System.Drawing.Size(945, 531);
      this.SpreadSheet_sum.Dock = DockStyle.Fill;
      this.SpreadSheet_sum.TabIndex = 0;
      this.SpreadSheet_sum.HeaderRowHeight = 0;
      this.SpreadSheet_sum.AutoSizeColumnsMode = AutoSizeColumnsMode.AllCellsWithLastColumnFill;
      this.SpreadSheet_sum.BackColor = System.Drawing.SystemColors.Control;
      this.SpreadSheet_sum.AllowFiltering = false;
      this.SpreadSheet_sum.AllowSorting = false;
      this.SpreadSheet_sum.AllowGrouping = false;
      this.SpreadSheet_sum.AllowEditing = false;
      this.SpreadSheet_sum.AllowResizingColumns = true;
      this.SpreadSheet_sum.RowHeight = 20;
      // 
      // SpreadSheet_det
      // 
      this.SpreadSheet_det.Dock = DockStyle.Fill;
      this.SpreadSheet_det.Location = new System.Drawing.Point(0, 0);
      this.SpreadSheet_det.Name = "SpreadSheet_det";
      this.SpreadSheet_det.Text = "Detail Calculation";
      this.SpreadSheet_det.Size = new System.Drawing.Size(1245, 531);
      this.SpreadSheet_det.TabIndex = 0;
      this.SpreadSheet_det.AutoSizeColumnsMode = AutoSizeColumnsMode.AllCells;
      this.SpreadSheet_det.BackColor = System.Drawing.SystemColors.Control;
      this.SpreadSheet_det.AllowFiltering = false;
      this.SpreadSheet_det.AllowSorting = false;
      this.SpreadSheet_det.AllowGrouping = false;
      this.SpreadSheet_det.AllowEditing = false;
      this.SpreadSheet_det.AllowResizingColumns = true;
      this.SpreadSheet_det.RowHeight = 20;
      this.SpreadSheet_det.HeaderRowHeight = 40;
      this.SpreadSheet_det.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.SpreadSheet_det.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.ControlLight;
      this.SpreadSheet_det.Style.StackedHeaderStyle.HorizontalAlignment = HorizontalAlignment.Left;
      // 
      // tabBarSplitterControl1
      // 
      this.tabBarSplitterControl1.Dock = DockStyle.Fill;
      TabBarPage summaryPage = new TabBarPage("Summary Calculation");
      summaryPage.Controls.Add(this.SpreadSheet_sum);
      this.tabBarSplitterControl1.TabBarPages.Add(summaryPage);
      TabBarPage detailPage = new TabBarPage("Detail Calculation");
      detailPage.Controls.Add(this.SpreadSheet_det);
      this.tabBarSplitterControl1.TabBarPages.Add(detailPage);
      // 
      // EndAreaReport
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tabBarSplitterControl1);
      this.Name = "EndAreaReport";
      this.Size = new System.Drawing.Size(854, 488);
      ((ISupportInitialize)(this.endAreaReportSummarySheet_sf)).EndInit();
      ((ISupportInitialize)(this.endAreaReportDetailSheet_sf)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion Designer


    #region Others

    /// <summary>
    /// Name constants shared by table building and filling. Column values serve both as DataTable
    /// column names and as the header text the detail grid shows, with \n breaking a header onto
    /// two lines.
    /// </summary>
    private static class ReportItem
    {
      public static class Column
      {
        public const string Tag = "Tag";
        public const string CutSection = "Cut Section";
        public const string CutArea = "Cut Area (m^2)";
        public const string ExpandedCutArea = "Cut Area\n (with Expansion Factor)";
        public const string FillArea = "Fill Area\n (m^2)";
        public const string ShrinkedFillArea = "Fill Area\n (with Shrinkage Factor)";
        public const string Interval = "Interval (mm)";
        public const string CutVolume = "Cut Expanded\n Volume (m³)";
        public const string FillVolume = "Fill Volume\n before Shrink (m³)";
        public const string Volume = "Volume (m³)";
        public const string CumulativeVolume = "Cumulative Volume\n (m³)";
      }

      /// <summary>
      /// Tags stored in the summary table's hidden Tag column and passed with each value written by
      /// ReportSummary.
      /// </summary>
      public static class Field
      {
        public const string CompanyName = "fsCompanyName";
        public const string JobDescription = "fsJobDescription";
        public const string Designer = "fsDesignedBy";
        public const string Date = "fsDate";
        public const string Title = "fsTitle";
        public const string Subtitle = "fsSubtitle";
        public const string StartCutSection = "fsStartCutSection";
        public const string CutSectionInterval = "fsCutSectionInterval";
        public const string SoilSwellFactor = "fsSoilSwellFactor";
        public const string SoilShrinkFactor = "fsSoilShrinkFactor";
        public const string TotalCutArea = "fsTotalCutArea";
        public const string ExpandedCutArea = "fsExpandedCutArea";
        public const string TotalFillArea = "fsTotalFillArea";
        public const string ShrinkedFillArea = "fsShrinkedFillArea";
        public const string CutExpandedVolume = "fsCutExpandedVolume";
        public const string FillShrinkVolume = "fsFillShrinkVOlume";
        public const string ExportImport = "fsExportImport";
      }
    }

    #endregion

  }
}
