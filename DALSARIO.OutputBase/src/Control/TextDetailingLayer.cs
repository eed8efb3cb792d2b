/*
 * Hosts a data grid, with row selection blocked, for editing per-layer text settings: one fixed
 * column per setting and a color dialog for the color column. The constructors build the grid,
 * define its columns through GridSetting and hook a cell click handler. The caller supplies the
 * rows by binding its own data to sfSpread1, and those items' property names must match the Hdr
 * mapping names. The control never writes a picked color into the data: it raises ColorSelected
 * and redraws the grid, so the subscriber must store the color. When built with a color list, that
 * list and the dialog's custom colors are kept in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DALSARIO.Parameters;

using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Events;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Styles;

namespace DALSARIO.OutputBase.Control
{
    public class TextDetailingLayer
    : UserControl
    {
        #region Inner Types

        #region public delegate

        /// <summary>
        /// In ColorSelected, e is the grid's cell click arguments, so a handler can cast it back to
        /// find the clicked row; c is the color confirmed in the dialog.
        /// </summary>
        public delegate void ColorEventHandler(object sender, EventArgs e, System.Drawing.Color c);

        #endregion

        /// <summary>
        /// Constants used as MappingName must equal property names of the bound row objects; those
        /// assigned to HeaderText, such as WidthScale or Visible, only change the caption shown.
        /// </summary>
        public static class Hdr
        {
            ///<summary>Name</summary>
            public const string Name = "Name";

            ///<summary>Color</summary>
            public const string Color = "Color";

            ///<summary>WidthFactor</summary>
            public const string WidthFactor = "WidthFactor";

            ///<summary>TextHeight</summary>
            public const string TextHeight = "TextHeight";

            ///<summary>VerticalJustified</summary>
            public const string VerticalJustified = "VerticalJustified";

            ///<summary>HorizontalJustified</summary>
            public const string HorizontalJustified = "HorizontalJustified";

            ///<summary>TextStyle</summary>
            public const string TextStyle = "TextStyle";

            ///<summary>TextLineFlags</summary>
            public const string TextLineFlags = "TextLineFlags";

            ///<summary>FontName</summary>
            public const string FontName = "FontName";

            ///<summary>IsVisible</summary>
            public const string IsVisible = "IsVisible";

            ///<summary>Width Scale</summary>
            public const string WidthScale = "Width Scale";

            ///<summary>Text Height</summary>
            public const string TextHeightTxt = "Text Height";

            ///<summary>Vertical Orientation</summary>
            public const string VerticalOrientation = "Vertical Orientation";

            ///<summary>Horizontal Orientation</summary>
            public const string HorizontalOrientation = "Horizontal Orientation";

            ///<summary>Text Styles</summary>
            public const string TextStyleTxt = "Text Styles";

            ///<summary>Text Line Flags</summary>
            public const string TextLineFlagsTxt = "Text Line Flags";

            ///<summary>Visible</summary>
            public const string Visible = "Visible";
        }

        #endregion

        #region Fields
        /// <summary>
        /// Set only by the color-list constructor and holds the caller's own list, which is
        /// refilled after each confirmed pick, so the caller sees the dialog's latest custom
        /// colors.
        /// </summary>
        private readonly List<System.Drawing.Color> customColors;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Property
        /// <summary>
        /// Public so the owner can bind rows and read values; columns are fixed by GridSetting
        /// because automatic column generation is turned off.
        /// </summary>
        public Syncfusion.WinForms.DataGrid.SfDataGrid sfSpread1;
        /// <summary>
        /// One dialog instance is reused for every click, so its last color and custom colors carry
        /// over from one pick to the next.
        /// </summary>
        public ColorDialog textColorDialog;

        #endregion

        #region Event

        /// <summary>
        /// Event fired when a color is picked for the Color cell
        /// </summary>
        public event ColorEventHandler ColorSelected;

        #endregion

        #region Constructors
        /// <summary>
        /// Without a color list, the dialog's custom colors last only as long as this control.
        /// </summary>
        public TextDetailingLayer()
        {
            InitializeComponent();

            GridSetting();

            // Only body cells of the Color column open the dialog; the row type check excludes
            // header rows. Because the Color column is not editable, this dialog is the only way
            // to change it.
            sfSpread1.CellClick += (sender, e) =>
            {
                if (e.DataColumn.GridColumn.MappingName == "Color" && e.DataRow.RowType == RowType.DefaultRow)
                {
                    DialogResult result = this.textColorDialog.ShowDialog(this);
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Drawing.Color c = this.textColorDialog.Color;
                        // The grid data is not updated here; a ColorSelected subscriber must write
                        // c into the clicked row, and the refresh after the dialog then repaints
                        // it. With no subscriber, the pick is dropped.
                        this.ColorSelected?.Invoke(this, e, c);
                    }
                    (sender as SfDataGrid).Refresh();
                }
            };

        }

        /// <summary>
        /// The list is read once here and then rewritten whenever the user confirms a color, so
        /// several controls given the same list share one palette.
        /// </summary>
        public TextDetailingLayer(List<System.Drawing.Color> customColors)
        {
            InitializeComponent();

            GridSetting();

            // ColorDialog stores custom colors as OLE color integers, so each Color is converted
            // with ColorTranslator.ToOle; after a pick the handler converts them back with
            // FromOle.
            this.textColorDialog.CustomColors = customColors.Select(System.Drawing.ColorTranslator.ToOle).ToArray();
            this.customColors = customColors;

            sfSpread1.CellClick += (sender, e) =>
            {
                if (e.DataColumn.GridColumn.MappingName == "Color" && e.DataRow.RowType == RowType.DefaultRow)
                {
                    DialogResult result = this.textColorDialog.ShowDialog(this);
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        System.Drawing.Color c = this.textColorDialog.Color;
                        this.ColorSelected?.Invoke(this, e, c);

                        // Clearing and then refilling keeps the caller's list object and replaces
                        // only its contents, so every holder of the list sees the new palette; a
                        // cancelled dialog leaves the list unchanged.
                        customColors.Clear();
                        customColors.AddRange(this.textColorDialog.CustomColors.Select(System.Drawing.ColorTranslator.FromOle));
                    }
                    (sender as SfDataGrid).Refresh();
                }
            };
        }

        #endregion

        #region 正常函式

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the grid with fill-width columns and no sorting, filtering or grouping;
        /// cancelling every SelectionChanging keeps rows from ever being selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.sfSpread1 = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            this.textColorDialog = new System.Windows.Forms.ColorDialog();
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).BeginInit();
            this.SuspendLayout();
            // 
            // sfSpread1
            // 
            this.sfSpread1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfSpread1.Location = new System.Drawing.Point(0, 0);
            this.sfSpread1.Name = "sfSpread1";
            this.sfSpread1.Size = new System.Drawing.Size(706, 474);
            this.sfSpread1.TabIndex = 0;
            this.sfSpread1.BackColor = System.Drawing.SystemColors.Control;
            this.sfSpread1.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.Fill;
            this.sfSpread1.AllowFiltering = false;
            this.sfSpread1.AllowSorting = false;
            this.sfSpread1.AllowGrouping = false;
            this.sfSpread1.RowHeight = 20;
            this.sfSpread1.HeaderRowHeight = 20;
            this.sfSpread1.SelectionUnit = SelectionUnit.Row;
            this.sfSpread1.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfSpread1.AutoGenerateColumns = false;
            this.sfSpread1.SelectionChanging += (object o, SelectionChangingEventArgs e) => { e.Cancel = true; };
            // 
            // TextDetailingLayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sfSpread1);
            this.Name = "TextDetailingLayer";
            this.Size = new System.Drawing.Size(706, 474);
            ((System.ComponentModel.ISupportInitialize)(this.sfSpread1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region 私有函式

        /// <summary>
        /// Clearing first makes the column set exact even if the grid already has columns, and the
        /// order of the Add calls sets the on-screen column order.
        /// </summary>
        private void GridSetting()
        {
            // Font choices are the font families installed on this machine when the control is
            // built.
            string[] fonts = System.Drawing.FontFamily.Families.Select(font => font.Name).ToArray();

            this.sfSpread1.Columns.Clear();

            this.sfSpread1.Columns.Add(new GridTextColumn() { MappingName = Hdr.Name });
            this.sfSpread1.Columns.Add(new GridTextColumn() { MappingName = Hdr.Color });
            this.sfSpread1.Columns.Add(new GridNumericColumn() { MappingName = Hdr.WidthFactor, HeaderText = Hdr.WidthScale });
            this.sfSpread1.Columns.Add(new GridNumericColumn() { MappingName = Hdr.TextHeight, HeaderText = Hdr.TextHeightTxt });
            // These combo box columns offer enum member names as plain strings, taken from the
            // TextEnum types at build time.
            this.sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.VerticalJustified, HeaderText = Hdr.VerticalOrientation, DataSource = Enum.GetNames(typeof(TextEnum.ConstVerJust)) });
            this.sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.HorizontalJustified, HeaderText = Hdr.HorizontalOrientation, DataSource = Enum.GetNames(typeof(TextEnum.ConstHorJust)) });
            this.sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.TextStyle, HeaderText = Hdr.TextStyleTxt, DataSource = Enum.GetNames(typeof(TextEnum.ConstTextstyleFlag)) });
            this.sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.TextLineFlags, HeaderText = Hdr.TextLineFlagsTxt, DataSource = Enum.GetNames(typeof(TextEnum.TextLineFlags)) });
            this.sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.FontName, DataSource = fonts });
            this.sfSpread1.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsVisible, HeaderText = Hdr.Visible });

            // Color is changed only through the dialog opened on click, never by typing.
            this.sfSpread1.Columns[Hdr.Color].AllowEditing = false;
        }
        #endregion
    }
}
