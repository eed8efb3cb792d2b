/*
 * Shows two fixed tables of design speeds, rural by terrain and urban by area type, and lets the
 * user pick one speed cell. On OK the dialog reports the chosen location, design standard, road
 * category and terrain type. Each grid row index matches the same index in the parallel lists of
 * standard IDs and road categories. The speed columns use the mapping names "0", "1" and "2"; that
 * name, parsed as an integer, indexes the terrain list from the standards object. The radio
 * buttons switch which grid is visible, and OK reads whichever one is showing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Events;
using Syncfusion.WinForms.DataGrid.Styles;
using Syncfusion.WinForms.DataGrid.Interactivity;
using DALSARIO.OutputBase;


namespace DALSARIO.RenviTra.Dialogs
{
 public class dlgDesignStandard : Form, IdlgDesignStandard
 {

  /// <summary>
  /// Supplies the terrain list that OK uses to turn a column index into a terrain type.
  /// </summary>
  private DALSARIO.RenviTra.Engine.IRoadStandards standards;

  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.Button button1;
  private System.Windows.Forms.Button button2;
  private SfDataGrid sfSpread1;
  private SfDataGrid sfSpread2;
  private DataTable sfSheet1;
  private DataTable sfSheet2;
  private RadioButton radioButton1;
  private RadioButton radioButton2;

  /// <summary>
  /// Design standard ID for each rural grid row, in the same order as the rows added in
  /// GridSetting. IDs repeat, so a row is identified only together with ruralCatRoad.
  /// </summary>
  List<string> ruralDsgStd = new List<string>() { "R6", "R5", "R5", "R4", "R4", "R3", "R2", "R1" };
  /// <summary>
  /// Design standard ID for each urban grid row, in the same order as the rows added in
  /// GridSetting. The U5, U4 and U3 entries repeat to match their merged cells.
  /// </summary>
  List<string> urbanDsgStd = new List<string>() { "U6", "U5", "U5", "U4", "U4", "U4", "U3", "U3", "U2", "U1" };
  // row index from 0
  List<DALSARIO.RenviTra.Engine.RoadCategory> ruralCatRoad = new List<DALSARIO.RenviTra.Engine.RoadCategory>() { Engine.RoadCategory.Expressway, Engine.RoadCategory.Highway, Engine.RoadCategory.PrimaryRoad, Engine.RoadCategory.PrimaryRoad, Engine.RoadCategory.SecondaryRoad, Engine.RoadCategory.SecondaryRoad, Engine.RoadCategory.MinorRoad, Engine.RoadCategory.MinorRoad };
  /// <summary>
  /// Road category for each urban row. Together with urbanDsgStd it locates one row, because
  /// neither list alone is unique.
  /// </summary>
  List<DALSARIO.RenviTra.Engine.RoadCategory> urbanCatRoad = new List<DALSARIO.RenviTra.Engine.RoadCategory>() { Engine.RoadCategory.Expressway, Engine.RoadCategory.Arterials, Engine.RoadCategory.Collector, Engine.RoadCategory.Arterials, Engine.RoadCategory.Collector, Engine.RoadCategory.LocalStreet, Engine.RoadCategory.Collector, Engine.RoadCategory.LocalStreet, Engine.RoadCategory.LocalStreet, Engine.RoadCategory.LocalStreet };

  public dlgDesignStandard(DALSARIO.RenviTra.Engine.IRoadStandards std)
  {
   InitializeComponent();
   // GridSetting must run after InitializeComponent, which creates the grids and tables it fills.
   GridSetting();
   standards = std;
  }

  private void GridSetting()
  {

   // --- Rural ---
   sfSheet1.Columns.Add(Hdr.DesignStandard, typeof(string));
   sfSheet1.Columns.Add(Hdr.CategoryRoad, typeof(string));
   // The speed columns are named "0" to "2" so that OK can parse the selected column's name
   // straight into a terrain index.
   sfSheet1.Columns.Add(Hdr.Flat, typeof(int));
   sfSheet1.Columns.Add(Hdr.Rolling, typeof(int));
   sfSheet1.Columns.Add(Hdr.Mountainous, typeof(int));

   // stacked header region
   StackedHeaderRow stackedHeader1 = new StackedHeaderRow();
   // Two stacked header rows both span the three speed columns, one captioned terrain and one
   // design speed.
   stackedHeader1.StackedColumns.Add(new StackedColumn() { ChildColumns = $"{Hdr.Flat},{Hdr.Rolling},{Hdr.Mountainous}", HeaderText = Hdr.Terrain });
   StackedHeaderRow stackedHeader2 = new StackedHeaderRow();
   stackedHeader2.StackedColumns.Add(new StackedColumn() { ChildColumns = $"{Hdr.Flat},{Hdr.Rolling},{Hdr.Mountainous}", HeaderText = Hdr.DesignSpeed });
   sfSpread1.StackedHeaderRows.Add(stackedHeader1);
   sfSpread1.StackedHeaderRows.Add(stackedHeader2);
   // data row
   sfSheet1.Rows.Add("R6", "Expressway", 110, 100, 80);
   sfSheet1.Rows.Add("R5", "Highway", 100, 90, 70);
   sfSheet1.Rows.Add("R5", "Primary Roads", 100, 90, 70);
   sfSheet1.Rows.Add("R4", "Primary Roads", 90, 80, 60);
   sfSheet1.Rows.Add("R4", "Secondary Roads", 90, 80, 60);
   sfSheet1.Rows.Add("R3", "Secondary Roads", 80, 60, 50);
   sfSheet1.Rows.Add("R2", "Minor Roads", 60, 50, 40);
   sfSheet1.Rows.Add("R1", "Minor Roads", 50, 50, 30);
   // column appearance
   sfSpread1.DataSource = sfSheet1;
   // The two label columns are shaded grey. Selecting one of them fails on OK, because its mapping
   // name doesn't parse as an integer.
   sfSpread1.Columns[Hdr.DesignStandard].CellStyle.BackColor = System.Drawing.Color.LightGray;
   sfSpread1.Columns[Hdr.CategoryRoad].CellStyle.BackColor = System.Drawing.Color.LightGray;
   // Only the visible caption changes; the mapping names stay "0", "1" and "2" for parsing.
   sfSpread1.Columns[Hdr.Flat].HeaderText = Hdr.FlatTxt;
   sfSpread1.Columns[Hdr.Rolling].HeaderText = Hdr.RollingTxt;
   sfSpread1.Columns[Hdr.Mountainous].HeaderText = Hdr.MountainousTxt;
   sfSpread1.QueryCoveredRange += SfSpread1_QueryCoveredRange;

   // Any exception the grid reports is marked handled, so the grid doesn't rethrow it.
   sfSpread1.ExternalExceptionThrown += (object o, ExternalExceptionThrownEventArgs e) =>
   {
    e.Handled = true;
   };

   // --- Urban ---
   sfSheet2.Columns.Add(Hdr.DesignStandard, typeof(string));
   sfSheet2.Columns.Add(Hdr.CategoryRoad, typeof(string));
   sfSheet2.Columns.Add(Hdr.Type1, typeof(int));
   sfSheet2.Columns.Add(Hdr.Type2, typeof(int));
   sfSheet2.Columns.Add(Hdr.Type3, typeof(int));

   // stacked heaer region
   StackedHeaderRow stUrbanHeader1 = new StackedHeaderRow();
   stUrbanHeader1.StackedColumns.Add(new StackedColumn() { ChildColumns = $"{Hdr.Type1},{Hdr.Type2},{Hdr.Type3}", HeaderText = Hdr.AreaType });
   StackedHeaderRow stUrbanHeader2 = new StackedHeaderRow();
   stUrbanHeader2.StackedColumns.Add(new StackedColumn() { ChildColumns = $"{Hdr.Type1},{Hdr.Type2},{Hdr.Type3}", HeaderText = Hdr.DesignSpeed });
   sfSpread2.StackedHeaderRows.Add(stUrbanHeader1);
   sfSpread2.StackedHeaderRows.Add(stUrbanHeader2);

   // data row
   sfSheet2.Rows.Add("U6", "Expressway", 100, 90, 80);
   sfSheet2.Rows.Add("U5", "Arterials", 90, 70, 60);
   sfSheet2.Rows.Add("U5", "Collectors", 80, 70, 60);
   sfSheet2.Rows.Add("U4", "Arterials", 80, 60, 50);
   sfSheet2.Rows.Add("U4", "Collectors", 70, 60, 50);
   sfSheet2.Rows.Add("U4", "Local Streets", 70, 60, 50);
   sfSheet2.Rows.Add("U3", "Collectors", 60, 50, 40);
   sfSheet2.Rows.Add("U3", "Local Streets", 60, 50, 40);
   sfSheet2.Rows.Add("U2", "Local Streets", 50, 40, 30);
   sfSheet2.Rows.Add("U1", "Local Streets", 40, 30, 30);
   // column appearance
   sfSpread2.DataSource = sfSheet2;
   sfSpread2.Columns[Hdr.DesignStandard].CellStyle.BackColor = System.Drawing.Color.LightGray;
   sfSpread2.Columns[Hdr.CategoryRoad].CellStyle.BackColor = System.Drawing.Color.LightGray;
   sfSpread2.Columns[Hdr.Type1].HeaderText = Hdr.Type1Txt;
   sfSpread2.Columns[Hdr.Type2].HeaderText = Hdr.Type2Txt;
   sfSpread2.Columns[Hdr.Type3].HeaderText = Hdr.Type3Txt;
   sfSpread2.QueryCoveredRange += SfSpread2_QueryCoveredRange;

   sfSpread2.ExternalExceptionThrown += (object o, ExternalExceptionThrownEventArgs e) =>
   {
    e.Handled = true;
   };
  }


  /// <summary>
  /// Merges repeated design standard cells in column 0. The indexes line up with the duplicated IDs
  /// once the three header rows (two stacked rows plus the column header) are counted first. So
  /// grid rows 4–5 are the two R5 rows, and rows 6–7 are the two R4 rows.
  /// </summary>
  private void SfSpread1_QueryCoveredRange(object sender, QueryCoveredRangeEventArgs e)
  {
   if (e.GridColumn.MappingName == Hdr.DesignStandard)
   {
    if (e.RowIndex == 4)
     e.Range = new CoveredCellInfo(0, 0, 4, 5);
    if (e.RowIndex == 6)
     e.Range = new CoveredCellInfo(0, 0, 6, 7);
    // Every cell in the design standard column is marked handled, including rows that aren't
    // merged.
    e.Handled = true;
   }
  }

  private void SfSpread2_QueryCoveredRange(object sender, QueryCoveredRangeEventArgs e)
  {
   if (e.GridColumn.MappingName == Hdr.DesignStandard)
   {
    if (e.RowIndex == 4)
     e.Range = new CoveredCellInfo(0, 0, 4, 5);
    // Rows 6–8 cover the three U4 rows, and rows 9–10 cover the two U3 rows.
    if (e.RowIndex == 6)
     e.Range = new CoveredCellInfo(0, 0, 6, 8);
    if (e.RowIndex == 9)
     e.Range = new CoveredCellInfo(0, 0, 9, 10);
    e.Handled = true;
   }
  }

  /// <summary>
  /// Holds the column mapping names and captions. The terrain and area-type constants share the
  /// values "0" to "2" because both grids parse them as terrain indices.
  /// </summary>
  protected static class Hdr
  {
   public const string DesignStandard = "Design\n Standard";
   public const string CategoryRoad = "Category\n of Road";
   public const string DesignSpeed = "Design Speed (kph)";
   public const string Terrain = "Terrain";

   public const string Flat = "0";
   public const string Rolling = "1";
   public const string Mountainous = "2";
   public const string FlatTxt = "Flat";
   public const string RollingTxt = "Rolling";
   public const string MountainousTxt = "Mountainous";
   public const string AreaType = "Area Type";

   public const string Type1 = "0";
   public const string Type2 = "1";
   public const string Type3 = "2";
   public const string Type1Txt = "I";
   public const string Type2Txt = "II";
   public const string Type3Txt = "III";
  }

  public DALSARIO.RenviTra.Engine.TypeOfLocation LocationType { get; set; }
  public string DesignStandardID { get; set; }
  public DALSARIO.RenviTra.Engine.RoadCategory RoadCategory { get; set; }
  public DALSARIO.RenviTra.Engine.AreaTerrainType TerrainType { get; set; }

  /// <summary>
  /// LocationType is derived from the ID prefix and overrides loc, but the radio button and grid
  /// are chosen from loc itself.
  /// </summary>
  public void SetSelection(DALSARIO.RenviTra.Engine.TypeOfLocation loc, string designID, DALSARIO.RenviTra.Engine.RoadCategory cat, DALSARIO.RenviTra.Engine.AreaTerrainType terrainType)
  {
   this.DesignStandardID = designID;
   this.RoadCategory = cat;
   this.LocationType = loc;
   if (DesignStandardID.StartsWith("R"))
   {
    LocationType = DALSARIO.RenviTra.Engine.TypeOfLocation.Rural;
   }
   else
   {
    LocationType = DALSARIO.RenviTra.Engine.TypeOfLocation.Urban;
   }

   if (loc == Engine.TypeOfLocation.Rural)
   {
    // Checking the button fires rb_CheckedChanged, which shows this grid and hides the other.
    radioButton1.Checked = true;
    int i1 = ruralDsgStd.IndexOf(designID);
    // The category is searched for from the first matching ID onward, which separates duplicate
    // IDs. For example, R5 with PrimaryRoad gives i1 = 1 and i2 = 2, so row 2 is selected. If the
    // category isn't found after i1, i2 is -1 and Max keeps i1.
    int i2 = ruralCatRoad.IndexOf(cat, i1);
    int index = Math.Max(i1, i2);
    //This is how to select row in Syncfusion Win Forms
    CellValueExtension.SelectCell(sfSpread1, index, terrainType.ID.ToString());
   }
   else
   {
    radioButton2.Checked = true;
    int i1 = urbanDsgStd.IndexOf(designID);
    int i2 = urbanCatRoad.IndexOf(cat, i1);
    int index = Math.Max(i1, i2);
    //This is how to select row in Syncfusion Win Forms
    CellValueExtension.SelectCell(sfSpread2, index, terrainType.ID.ToString());
   }
  }

  private void showError()
  {
   MessageBox.Show(this, "The selection must be one of the cells in white, which contains a valid value.", "Invalid Selection", MessageBoxButtons.OK, MessageBoxIcon.Error);
  }

  /// <summary>
  /// OK reads only the visible grid. With no current cell, or a grey label column selected, it
  /// shows the error and leaves the dialog open. For example, rural row 3 in column "1" gives R4,
  /// PrimaryRoad, and terrain index 1.
  /// </summary>
  private void button1_Click(object sender, EventArgs e)
  {
   if (sfSpread1.Visible)
   {
    // rural
    int row = sfSpread1.SelectedIndex;
    if (sfSpread1.CurrentCell?.Column == null || !int.TryParse(sfSpread1.CurrentCell.Column.MappingName, out int column))
    {
     showError();
     return;
    }
    LocationType = Engine.TypeOfLocation.Rural;
    DesignStandardID = ruralDsgStd[row];
    RoadCategory = ruralCatRoad[row];
    TerrainType = standards.TerrainList.GetTerrains(LocationType)[column];
   }
   else
   {
    // urban
    int row = sfSpread2.SelectedIndex;
    if (sfSpread2.CurrentCell?.Column == null || !int.TryParse(sfSpread2.CurrentCell.Column.MappingName, out int column))
    {
     showError();
     return;
    }
    LocationType = Engine.TypeOfLocation.Urban;
    this.DesignStandardID = urbanDsgStd[row];
    this.RoadCategory = urbanCatRoad[row];
    TerrainType = standards.TerrainList.GetTerrains(LocationType)[column];
   }
   // DialogResult is set to OK before closing, so ShowDialog returns OK only after a valid cell
   // has been read.
   DialogResult = DialogResult.OK;
   Close();
  }

  /// <summary>
  /// Both radio buttons share this handler, which also runs for the button losing its check.
  /// Whichever button is checked decides which grid is shown.
  /// </summary>
  private void rb_CheckedChanged(object sender, EventArgs e)
  {
   if (radioButton1.Checked)
   {
    sfSpread1.Visible = true;
    sfSpread2.Visible = false;
   }
   else if (radioButton2.Checked)
   {
    sfSpread2.Visible = true;
    sfSpread1.Visible = false;
   }
  }

  #region Loader Generated Code

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   if (disposing)
   {
    if (components != null)
    {
     components.Dispose();
    }
   }
   base.Dispose(disposing);
  }

  #region Windows Forms Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.radioButton1 = new System.Windows.Forms.RadioButton();
   this.radioButton2 = new System.Windows.Forms.RadioButton();
   sfSpread1 = new SfDataGrid();
   sfSpread2 = new SfDataGrid();
   sfSheet1 = new DataTable();
   sfSheet2 = new DataTable();
   button1 = new System.Windows.Forms.Button();
   button2 = new System.Windows.Forms.Button();
   ((System.ComponentModel.ISupportInitialize)sfSpread1).BeginInit();
   ((System.ComponentModel.ISupportInitialize)sfSpread2).BeginInit();
   ((System.ComponentModel.ISupportInitialize)sfSheet1).BeginInit();
   ((System.ComponentModel.ISupportInitialize)sfSheet2).BeginInit();
   this.SuspendLayout();
   //
   // radioButton1
   //
   this.radioButton1.Appearance = System.Windows.Forms.Appearance.Button;
   this.radioButton1.Checked = true;
   this.radioButton1.Location = new System.Drawing.Point(66, 0);
   this.radioButton1.Name = "radioButton1";
   this.radioButton1.Size = new System.Drawing.Size(104, 24);
   this.radioButton1.TabIndex = 3;
   this.radioButton1.TabStop = true;
   this.radioButton1.Text = "Rural";
   this.radioButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
   this.radioButton1.UseVisualStyleBackColor = true;
   this.radioButton1.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
   //
   // radioButton2
   //
   this.radioButton2.Appearance = System.Windows.Forms.Appearance.Button;
   this.radioButton2.Location = new System.Drawing.Point(228, 0);
   this.radioButton2.Name = "radioButton2";
   this.radioButton2.Size = new System.Drawing.Size(104, 24);
   this.radioButton2.TabIndex = 4;
   this.radioButton2.Text = "Urban";
   this.radioButton2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
   this.radioButton2.UseVisualStyleBackColor = true;
   this.radioButton2.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
   //
   // spread1
   //
   sfSpread1.AutoSizeColumnsMode = AutoSizeColumnsMode.Fill;
   sfSpread1.AllowFiltering = false;
   sfSpread1.AllowSorting = false;
   sfSpread1.AllowGrouping = false;
   sfSpread1.AllowEditing = false;
   sfSpread1.AllowResizingColumns = true;
   sfSpread1.RowHeight = 20;
   sfSpread1.HeaderRowHeight = 20;
   sfSpread1.BackColor = System.Drawing.SystemColors.Control;
   sfSpread1.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
   sfSpread1.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
   sfSpread1.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Cell;
   sfSpread1.Location = new System.Drawing.Point(0, 25);
   sfSpread1.MinimumSize = new System.Drawing.Size(400, 260);
   sfSpread1.Name = "sfSpread1";
   sfSpread1.TabIndex = 0;
   //
   // spread2
   //
   sfSpread2.AutoSizeColumnsMode = AutoSizeColumnsMode.Fill;
   sfSpread2.AllowFiltering = false;
   sfSpread2.AllowSorting = false;
   sfSpread2.AllowGrouping = false;
   sfSpread2.AllowEditing = false;
   sfSpread2.AllowResizingColumns = true;
   sfSpread2.RowHeight = 20;
   sfSpread2.HeaderRowHeight = 20;
   sfSpread2.BackColor = System.Drawing.SystemColors.Control;
   sfSpread2.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
   sfSpread2.Style.StackedHeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
   sfSpread2.SelectionUnit = Syncfusion.WinForms.DataGrid.Enums.SelectionUnit.Cell;
   sfSpread2.Location = new System.Drawing.Point(0, 25);
   sfSpread2.MinimumSize = new System.Drawing.Size(400, 260);
   sfSpread2.Name = "sfSpread2";
   sfSpread2.TabIndex = 0;

   //
   // button1_ok
   //
   this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
   this.button1.Location = new System.Drawing.Point(116, 303);
   this.button1.Name = "button1";
   this.button1.Size = new System.Drawing.Size(75, 23);
   this.button1.TabIndex = 1;
   this.button1.Text = "OK";
   this.button1.UseVisualStyleBackColor = true;
   this.button1.Click += new System.EventHandler(this.button1_Click);
   //
   // button2_cancel
   //
   this.button2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
   this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
   this.button2.Location = new System.Drawing.Point(212, 303);
   this.button2.Name = "button2";
   this.button2.Size = new System.Drawing.Size(75, 23);
   this.button2.TabIndex = 2;
   this.button2.Text = "Cancel";
   this.button2.UseVisualStyleBackColor = true;
   //
   // dlgDesignStandard
   //
   this.AcceptButton = this.button1;
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.CancelButton = this.button2;
   this.ClientSize = new System.Drawing.Size(398, 346);
   this.Controls.Add(this.radioButton2);
   this.Controls.Add(this.radioButton1);
   this.Controls.Add(this.button2);
   this.Controls.Add(this.button1);
   this.Controls.Add(sfSpread1);
   this.Controls.Add(sfSpread2);
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
   this.MaximizeBox = false;
   this.MaximumSize = new System.Drawing.Size(420, 400);
   this.MinimizeBox = false;
   this.Name = "dlgDesignStandard";
   this.Text = "Design Standards";
   ((System.ComponentModel.ISupportInitialize)sfSpread1).EndInit();
   ((System.ComponentModel.ISupportInitialize)sfSpread2).EndInit();
   ((System.ComponentModel.ISupportInitialize)sfSheet1).EndInit();
   ((System.ComponentModel.ISupportInitialize)sfSheet2).EndInit();
   this.ResumeLayout(false);
  }
  #endregion
  #endregion

  /// <summary>
  /// These explicit interface members forward to the Form's own StartPosition and ShowDialog, so
  /// callers can drive the dialog through IdlgDesignStandard.
  /// </summary>
  FormStartPosition IdlgDesignStandard.StartPosition { get => this.StartPosition; set => this.StartPosition = value; }

  DialogResult IdlgDesignStandard.ShowDialog()
  {
   return this.ShowDialog();
  }
 }
}
