/*
 * Lets the user pick a road design standard plus a terrain or area type by selecting a cell in one
 * of two read-only grids, rural or urban, where each row is a standard and each numeric column is
 * a type index. GridSetting fills two DataTables with fixed design speeds and binds them, and the
 * radio buttons switch which grid is visible. SetSelection preselects a cell from incoming values.
 * The OK handler maps the selected row and column back into the public properties through parallel
 * lists, so those lists must keep the same order as the table rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DALSARIO.OutputBase;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using DALSARIO.RenviTra.Engine;


namespace DALSARIO.RenviTra.Dialogs
{
    public partial class dlgDesignStandardV2 : Form, IdlgDesignStandard
    {
        /// <summary>
        /// The numeric strings serve as grid column mapping names. They are parsed back to ints in
        /// button1_Click, while the *Txt values are only the visible header captions.
        /// </summary>
        protected static class Hdr
        {
            // Tab page 1
            public const string DesignStandard = "Design\n Standard";
            public const string DesignSpeed = "Design Speed (kph)";
            public const string Terrain = "Terrain";
            /// <summary>
            /// These must stay "0", "1", "2" in the same order as the list returned by
            /// TerrainList.GetTerrains, because the parsed column name is used as a position in
            /// that list.
            /// </summary>
            public const string Flat = "0";
            public const string Rolling = "1";
            public const string Mountainous = "2";
            public const string FlatTxt = "Flat";
            public const string RollingTxt = "Rolling";
            public const string MountainousTxt = "Mountainous";
            
            // Tab page 2
            public const string AreaType = "Area Type";
            /// <summary>
            /// Parsed the same way as the terrain names. The urban grid's column index is also
            /// looked up through GetTerrains, for the urban location.
            /// </summary>
            public const string Type1 = "0";
            public const string Type2 = "1";
            public const string Type3 = "2";
            public const string Type1Txt = "I";
            public const string Type2Txt = "II";
            public const string Type3Txt = "III";
        }

        private IRoadStandards standards;
        /// <summary>
        /// Index i names the standard shown in grid row i, so the order must match the Rows.Add
        /// calls in GridSetting, with R6 and U6 as row 0.
        /// </summary>
        private List<string> ruralDsgStd = new List<string>() { "R6", "R5", "R4", "R3", "R2", "R1" };
        private List<string> urbanDsgStd = new List<string>() { "U6", "U5", "U4", "U3", "U2", "U1" };
        /// <summary>
        /// Entry i is the category for rural row i. RadialRoad appears for both R2 and R1.
        /// </summary>
        private List<RoadCategory> ruralCatRoad = new List<RoadCategory>() { RoadCategory.LocalRoad,
            RoadCategory.Collector, RoadCategory.MinArterial, RoadCategory.PrimArterial, RoadCategory.RadialRoad, RoadCategory.RadialRoad };
        private List<RoadCategory> urbanCatRoad = new List<RoadCategory>() { RoadCategory.LocalRoad,
            RoadCategory.ServiceRoad, RoadCategory.ServiceRoad, RoadCategory.CollectorStreet,
            RoadCategory.ArterialStreet, RoadCategory.ArterialStreet };

        /// <summary>
        /// GridSetting needs the tables and grids created by InitializeComponent, so it must run
        /// after it.
        /// </summary>
        public dlgDesignStandardV2(IRoadStandards std)
        {
            InitializeComponent();
            GridSetting();
            standards = std;
        }
        
        /// <summary>
        /// Builds both grids the same way: add columns, add two stacked header rows, load the rows,
        /// bind, then relabel the headers. Grid columns only exist once DataSource is set, so the
        /// Columns[...] lookups must come after binding.
        /// </summary>
        private void GridSetting()
        {
            #region sfTabPage1

            // Add Column to sfSheet1
            sfSheet1.Columns.Add(Hdr.DesignStandard, typeof(string));
            sfSheet1.Columns.Add(Hdr.Flat, typeof(int));
            sfSheet1.Columns.Add(Hdr.Rolling, typeof(int));
            sfSheet1.Columns.Add(Hdr.Mountainous, typeof(int));

            // Add stack row for sfSpread1
            StackedHeaderRow l1 = new StackedHeaderRow();
            // Both stacked rows span the same three columns, which puts "Terrain" above "Design
            // Speed (kph)" above the Flat, Rolling and Mountainous captions.
            l1.StackedColumns.Add(new StackedColumn()
            {
                ChildColumns = $"{Hdr.Flat},{Hdr.Rolling},{Hdr.Mountainous}",
                HeaderText = Hdr.Terrain
            });
            StackedHeaderRow l2 = new StackedHeaderRow();
            l2.StackedColumns.Add(new StackedColumn()
            {
                ChildColumns = $"{Hdr.Flat},{Hdr.Rolling},{Hdr.Mountainous}",
                HeaderText = Hdr.DesignSpeed
            });

            sfSpread1.StackedHeaderRows.Add(l1);
            sfSpread1.StackedHeaderRows.Add(l2);

            // Add data to sfSheet1
            sfSheet1.Rows.Add("R6", 120, 100, 80);
            sfSheet1.Rows.Add("R5", 100, 80, 60);
            sfSheet1.Rows.Add("R4", 90, 70, 60);
            sfSheet1.Rows.Add("R3", 70, 60, 50);
            sfSheet1.Rows.Add("R2", 60, 50, 40);
            sfSheet1.Rows.Add("R1", 40, 30, 20);

            sfSpread1.DataSource = sfSheet1;

            sfSpread1.Columns[Hdr.DesignStandard].CellStyle.BackColor = Color.LightGray;
            // Only the caption changes here. The mapping name stays numeric so button1_Click can
            // parse it.
            sfSpread1.Columns[Hdr.Flat].HeaderText = Hdr.FlatTxt;
            sfSpread1.Columns[Hdr.Rolling].HeaderText = Hdr.RollingTxt;
            sfSpread1.Columns[Hdr.Mountainous].HeaderText = Hdr.MountainousTxt;

            #endregion

            #region sfTabPage2

            // Add Column to sfSheet2
            sfSheet2.Columns.Add(Hdr.DesignStandard, typeof(string));
            sfSheet2.Columns.Add(Hdr.Type1, typeof(int));
            sfSheet2.Columns.Add(Hdr.Type2, typeof(int));
            sfSheet2.Columns.Add(Hdr.Type3, typeof(int));

            // Add stack row for sfSpread2
            StackedHeaderRow sl1 = new StackedHeaderRow();
            sl1.StackedColumns.Add(new StackedColumn()
            {
                ChildColumns = $"{Hdr.Type1},{Hdr.Type2},{Hdr.Type3}",
                HeaderText = Hdr.AreaType
            });
            StackedHeaderRow sl2 = new StackedHeaderRow();
            sl2.StackedColumns.Add(new StackedColumn()
            {
                ChildColumns = $"{Hdr.Type1},{Hdr.Type2},{Hdr.Type3}",
                HeaderText = Hdr.DesignSpeed
            });

            sfSpread2.StackedHeaderRows.Add(sl1);
            sfSpread2.StackedHeaderRows.Add(sl2);

            // Add data to sfSheet2
            sfSheet2.Rows.Add("U6", 100, 80, 60);
            sfSheet2.Rows.Add("U5", 80, 60, 40);
            sfSheet2.Rows.Add("U4", 70, 60, 50);
            sfSheet2.Rows.Add("U3", 60, 50, 40);
            sfSheet2.Rows.Add("U2", 50, 40, 30);
            sfSheet2.Rows.Add("U1", 40, 30, 20);

            sfSpread2.DataSource = sfSheet2;

            sfSpread2.Columns[Hdr.DesignStandard].CellStyle.BackColor = Color.LightGray;
            sfSpread2.Columns[Hdr.Type1].HeaderText = Hdr.Type1Txt;
            sfSpread2.Columns[Hdr.Type2].HeaderText = Hdr.Type2Txt;
            sfSpread2.Columns[Hdr.Type3].HeaderText = Hdr.Type3Txt;

            #endregion
        }

        #region Standard Design

        public string DesignStandardID { get; set; }
        public RoadCategory RoadCategory { get; set; }
        public TypeOfLocation LocationType { get; set; }
        public AreaTerrainType TerrainType { get; set; }

        /// <summary>
        /// Stores the incoming values and highlights the matching cell. TerrainType is not assigned
        /// here, so it keeps whatever value it had before.
        /// </summary>
        public void SetSelection(TypeOfLocation loc, string designID, RoadCategory cat,
            AreaTerrainType terrainType)
        {
            DesignStandardID = designID;
            RoadCategory = cat;
            LocationType = loc;

            // Any ID not starting with "R" makes LocationType urban.
            if (DesignStandardID.StartsWith("R"))
            {
                LocationType = TypeOfLocation.Rural;
            }
            else
                LocationType = TypeOfLocation.Urban;


            // The grid and lists are chosen by the loc argument, not by the LocationType just
            // derived from the ID.
            if(loc == TypeOfLocation.Rural)
            {
                radioButton1.Checked = true;

                // Example: "R4" gives row 2. If cat is Collector, it sits at index 1, and
                // searching from 2 returns -1. Max then keeps row 2. If cat is RadialRoad, it is
                // found at 4, so row 4 (R2) is selected instead.
                int rowIndex = ruralDsgStd.IndexOf(designID);
                int rowIndex1 = ruralCatRoad.IndexOf(cat, rowIndex);
                int rowIndex2 = Math.Max(rowIndex, rowIndex1);
                // The terrain ID as a string is used as the column mapping name, matching "0", "1"
                // or "2".
                CellValueExtension.SelectCell(sfSpread1, rowIndex2, terrainType.ID.ToString());               
            }
            else
            {
                radioButton2.Checked = true;

                int rowIndex = urbanDsgStd.IndexOf(designID);
                int rowIndex1 = urbanCatRoad.IndexOf(cat, rowIndex);
                int rowIndex2 = Math.Max(rowIndex, rowIndex1);
                CellValueExtension.SelectCell(sfSpread2, rowIndex2, terrainType.ID.ToString());
            }  
        }

        /// <summary>
        /// The grey first column holds standard names, so choosing it fails the numeric column
        /// check below.
        /// </summary>
        private void showError()
        {
            MessageBox.Show(this,
                "The selection must be one of the cells in white, " +
                "which contains a valid value.", "Invalid Selection",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Whichever grid is visible decides rural or urban. Properties are set and the dialog
        /// closes with OK only when a valid cell is chosen.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (sfSpread1.Visible)
            {
                int i = sfSpread1.SelectedIndex;
                // See if our column is numeric
                int terrainIndex;
                // Rejects a missing row or cell, and the DesignStandard column, whose mapping name
                // does not parse as an int.
                if (i < 0 || sfSpread1.CurrentCell == null || sfSpread1.CurrentCell.Column == null ||
                    !Int32.TryParse(sfSpread1.CurrentCell.Column.MappingName, out terrainIndex))
                {
                    showError();
                    return;
                }

                LocationType = TypeOfLocation.Rural;
                DesignStandardID = ruralDsgStd[i];
                RoadCategory = ruralCatRoad[i];
                // The parsed column name (0 to 2) is used as a position in the terrain list for
                // this location.
                TerrainType = standards.TerrainList.GetTerrains(LocationType)[terrainIndex];
            }
            else
            {
                int i = sfSpread2.SelectedIndex;
                // See if our column is numeric
                int terrainIndex;
                if (i < 0 || sfSpread2.CurrentCell == null || sfSpread2.CurrentCell.Column == null ||
                    !Int32.TryParse(sfSpread2.CurrentCell.Column.MappingName, out terrainIndex))
                {
                    showError();
                    return;
                }

                LocationType = TypeOfLocation.Urban;
                DesignStandardID = urbanDsgStd[i];
                RoadCategory = urbanCatRoad[i];
                TerrainType = standards.TerrainList.GetTerrains(LocationType)[terrainIndex];
            }

            // Setting DialogResult returns OK from ShowDialog. Cancel uses the designer's
            // DialogResult.Cancel on button2.
            DialogResult = DialogResult.OK;
            Close();
        }        

        /// <summary>
        /// Both radio buttons share this handler, and it fires for the one being unchecked too.
        /// Only the checked state decides which grid is visible.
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
                sfSpread1.Visible = false;
                sfSpread2.Visible = true;

            }
        }
        #endregion
    }
}
