/*
 * Shows a fixed set of report text styles in a data grid and lets the user edit them in place,
 * pick colors and copy one cell's value to every style. LoadTextStyles binds the dictionary's
 * values directly, so grid edits change the caller's ReportTextStyle objects, and it keeps the
 * dictionary for the handlers. The handlers map a grid row to a style with ElementAt on that
 * dictionary, which works because sorting, filtering and grouping are off and rows stay in key
 * order. Color cells are painted from each style's TextColor, sizes are limited to 8 through 72,
 * and color picks and Apply All raise SheetValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Utils;
using System.Drawing;
using System.Globalization;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Events;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Styles;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.DataGridConverter;



namespace DALSARIO.OutputBase.Control
{
    public class TextStyleCollectionControl
    : UserControl
    {
        #region Inner Types
        /// <summary>
        /// Mapping names are matched against the bound objects' property names; B, I, U and CAP are
        /// short headers for the checkbox columns.
        /// </summary>
        private static class Hdr
        {
            ///<summary>Name</summary>
            public const string Name = "Name";

            ///<summary>Font</summary>
            public const string Font = "Font";

            ///<summary>Size</summary>
            public const string Size = "Size"; 

            ///<summary>Color</summary>
            public const string Color = "Color";

            ///<summary>IsBold</summary>
            public const string IsBold = "IsBold";

            ///<summary>IsItalic</summary>
            public const string IsItalic = "IsItalic";

            ///<summary>IsUnderline</summary>
            public const string IsUnderline = "IsUnderline";

            ///<summary>IsCapital</summary>
            public const string IsCapital = "IsCapital";

            ///<summary>Justify</summary>
            public const string Justify = "Justify";

            ///<summary>B</summary>
            public const string IsBoldTxt = "B";

            ///<summary>I</summary>
            public const string IsItalicTxt = "I";

            ///<summary>U</summary>
            public const string IsUnderlineTxt = "U";

            ///<summary>CAP</summary>
            public const string IsCapitalTxt = "CAP";
        }

        /// <summary>
        /// Event fired when the value in the cell is changed
        /// </summary>
        [System.ComponentModel.Description("Event fired when the value in the cell is changed")]
        public event EventHandler SheetValueChanged;

        #endregion

        #region Fields

        private System.ComponentModel.Container components;

        /// <summary>
        /// Bound to the Values of the loaded dictionary; row selection is cancelled in
        /// InitializeComponent.
        /// </summary>
        private SfDataGrid sfTextStyle;

        private System.Windows.Forms.ContextMenu popupMenu;

        private System.Windows.Forms.MenuItem miApply;

        #endregion

        #region Property

        /// <summary>
        /// Null until LoadTextStyles, which sets it together with the grid's data source, so every
        /// data row the handlers see has a matching entry here.
        /// </summary>
        private SortedDictionary<ReportTextStyleEnum, ReportTextStyle> _textStyles;

        #endregion

        #region Constructors
        public TextStyleCollectionControl()
        {
            InitializeComponent();

            GridSetting();
        }

        #endregion

        #region 正常函式

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 產生的程式碼

        /// <summary>
        /// Besides layout, wires size validation, color-cell painting, the color double click and
        /// the Apply All menu on data rows, and cancels every selection change so no row is ever
        /// selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.sfTextStyle = new Syncfusion.WinForms.DataGrid.SfDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.sfTextStyle)).BeginInit();
            this.SuspendLayout();
            // 
            // sfTextStyle
            // 
            this.sfTextStyle.BackColor = System.Drawing.SystemColors.Control;
            this.sfTextStyle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sfTextStyle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sfTextStyle.Location = new System.Drawing.Point(0, 0);
            this.sfTextStyle.Name = "sfTextStyle";
            this.sfTextStyle.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.sfTextStyle.Size = new System.Drawing.Size(568, 320);
            this.sfTextStyle.TabIndex = 1;
            this.sfTextStyle.AutoSizeColumnsMode = Syncfusion.WinForms.DataGrid.Enums.AutoSizeColumnsMode.Fill;
            this.sfTextStyle.AllowFiltering = false;
            this.sfTextStyle.AllowSorting = false;
            this.sfTextStyle.AllowGrouping = false;
            this.sfTextStyle.RowHeight = 20;
            this.sfTextStyle.HeaderRowHeight = 20;
            this.sfTextStyle.SelectionUnit = SelectionUnit.Row;
            this.sfTextStyle.Style.HeaderStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.sfTextStyle.AutoGenerateColumns = false;
            this.sfTextStyle.CurrentCellValidating += new CurrentCellValidatingEventHandler(SfTextStyle_CurrentCellValidating);
            this.sfTextStyle.QueryCellStyle += new QueryCellStyleEventHandler(SfTextStyle_QueryCellStyle);
            this.sfTextStyle.CellDoubleClick += new CellClickEventHandler(SfTextStyle_CellDoubleClick);
            this.sfTextStyle.SelectionChanging += (object o, SelectionChangingEventArgs e) => { e.Cancel = true; };


            ContextMenuStrip popupMenu = new ContextMenuStrip();
            popupMenu.Items.Add("Apply All", null, this.miApply_Click);
            this.sfTextStyle.RecordContextMenu = popupMenu;
            this.sfTextStyle.ContextMenuOpening += new ContextMenuOpeningEventHandler(SfTextStyle_ContextMenuOpening);



            // 
            // TextStyleCollectionControl
            // 
            this.Controls.Add(this.sfTextStyle);
            this.Name = "TextStyleCollectionControl";
            this.Size = new System.Drawing.Size(568, 320);
            ((System.ComponentModel.ISupportInitialize)(this.sfTextStyle)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void GridSetting()
        {

            this.sfTextStyle.Columns.Clear();

            this.sfTextStyle.Columns.Add(new GridTextColumn() { MappingName = Hdr.Name });

            // Fonts come from the families installed when the control is created.
            List<string> fonts = new List<string>();
            foreach (System.Drawing.FontFamily font in System.Drawing.FontFamily.Families)
            {
                fonts.Add(font.Name);
            }

            this.sfTextStyle.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.Font, DataSource = fonts });

            // Zero decimal digits displays sizes as whole numbers, matching the integer range
            // check in CurrentCellValidating.
            this.sfTextStyle.Columns.Add(new GridNumericColumn() { MappingName = Hdr.Size, NumberFormatInfo = new System.Globalization.NumberFormatInfo() { NumberDecimalDigits = 0} });

            this.sfTextStyle.Columns.Add(new GridTextColumn()
            {
                MappingName = Hdr.Color,
            });


            this.sfTextStyle.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsBold , HeaderText = Hdr.IsBoldTxt});
            this.sfTextStyle.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsItalic, HeaderText = Hdr.IsItalicTxt });
            this.sfTextStyle.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsUnderline, HeaderText = Hdr.IsUnderlineTxt });
            this.sfTextStyle.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsCapital, HeaderText = Hdr.IsCapitalTxt });


            // Justify choices are fixed strings; Apply All turns the chosen text back into a
            // TextJustifyEnum with EnumUtils.Parse.
            this.sfTextStyle.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.Justify, DataSource = new string[] { "Left", "Right", "Center","BothEnd" } });


            ((CellStyleInfo)this.sfTextStyle.Columns[Hdr.IsBold].HeaderStyle).Font.Bold = true;
            ((CellStyleInfo)this.sfTextStyle.Columns[Hdr.IsItalic].HeaderStyle).Font.Italic = true;
            ((CellStyleInfo)this.sfTextStyle.Columns[Hdr.IsUnderline].HeaderStyle).Font.Underline = true;

            // Name identifies the style and stays fixed; Color changes only through the
            // double-click dialog.
            this.sfTextStyle.Columns[Hdr.Name].AllowEditing = false;
            this.sfTextStyle.Columns[Hdr.Color].AllowEditing = false;
        }

        #endregion

        #region 公用函式

        /// <summary>
        /// The grid binds to the Values collection itself, not a copy, so cell edits write straight
        /// into the caller's ReportTextStyle objects. Calling again replaces both the rows and the
        /// dictionary the handlers use.
        /// </summary>
        public void LoadTextStyles(SortedDictionary<ReportTextStyleEnum, ReportTextStyle> textStyles)
        {
            _textStyles = textStyles;
            this.sfTextStyle.DataSource = textStyles.Values;
        }

        public void SaveTextStyles(SortedDictionary<ReportTextStyleEnum, ReportTextStyle> textStyles)
        {
        }

        #endregion

        #region 私有函式

        /// <summary>
        /// The resolved record index is also the style's position in the sorted dictionary. Only a
        /// body cell of the Color column opens the dialog, preset to the current TextColor. OK
        /// stores the new color on that style and raises SheetValueChanged with the grid as sender;
        /// Cancel changes nothing.
        /// </summary>
        private void SfTextStyle_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            int index = DataGridIndexResolver.ResolveToRecordIndex(sfTextStyle.TableControl, e.DataRow.Index);
            if (e.DataColumn.GridColumn.MappingName == "Color" && e.DataRow.RowType == RowType.DefaultRow)
            {
                ColorDialog dialog = new ColorDialog();
                dialog.Color = this._textStyles.ElementAt(index).Value.TextColor;
                if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    this._textStyles.ElementAt(index).Value.TextColor = dialog.Color;

                    // Raise SheetValueChanged event
                    this.SheetValueChanged?.Invoke(sender, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs for cells as they are drawn; a Color cell takes its style's TextColor as
        /// background, so a newly picked color shows the next time the grid repaints.
        /// </summary>
        private void SfTextStyle_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            if (e.Column.MappingName == "Color" && e.DataRow.RowType == RowType.DefaultRow)
            {
                // RowIndex counts the header row, so it is resolved to a record index before the
                // dictionary is indexed; for example, the first data row under the header resolves
                // to record 0.
                int index = DataGridIndexResolver.ResolveToRecordIndex(sfTextStyle.TableControl, e.RowIndex);
                e.Style.BackColor = this._textStyles.ElementAt(index).Value.TextColor;
            }
        }

        /// <summary>
        /// Keeps Size within 8 to 72 inclusive: 8 and 72 pass, while 7 or 73 marks the cell invalid
        /// and shows the message.
        /// </summary>
        private void SfTextStyle_CurrentCellValidating(object sender, Syncfusion.WinForms.DataGrid.Events.CurrentCellValidatingEventArgs e)
        {
            if (e.Column.MappingName == "Size")
            {
                // Convert.ToInt32 turns null into 0, which then fails the range test; a fractional
                // number is rounded to the nearest integer, ties to even, so 7.5 becomes 8 and
                // passes.
                int value = Convert.ToInt32(e.NewValue);

                if (value > 72 || value < 8)
                {
                    e.IsValid = false;
                    e.ErrorMessage = "Font Size must be from 8 to 72";
                }
            }
        }

        /// <summary>
        /// Blocks the menu on Name and Color, which are read-only, and otherwise remembers which
        /// cell was right-clicked for the Apply All handler.
        /// </summary>
        private void SfTextStyle_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            string name = this.sfTextStyle.Columns[e.ColumnIndex].MappingName;

            if (name == "Name" || name == "Color")
            {
                e.Cancel = true;
                return;
            }

            this.contextMenu_rowIndex = e.RowIndex;
            this.contextMenu_colName = name;
        }

        /// <summary>
        /// Written on each menu opening and read only by miApply_Click, so they describe the cell
        /// whose menu was last opened.
        /// </summary>
        private int contextMenu_rowIndex;
        private string contextMenu_colName;

        /// <summary>
        /// Copies the remembered cell's value to the same property of every style in the
        /// dictionary, including the style it came from, then raises SheetValueChanged.
        /// </summary>
        private void miApply_Click(object sender, EventArgs e)
        {
            // The row index is the grid row index captured when the menu opened and is used as is
            // to read the cell.
            object value = this.sfTextStyle.GetCellValue(this.contextMenu_rowIndex, this.contextMenu_colName);

            switch (this.contextMenu_colName)
            {
                case Hdr.Font:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.Font = value.ToString();
                    }
                    break;
                case Hdr.Justify:
                    foreach (var item in this._textStyles)
                    {
                        // Justify cells hold the text chosen in the combo box, so it is parsed
                        // into TextJustifyEnum once per style.
                        item.Value.Justify = DALSARIO.Utilities.Utils.EnumUtils.Parse<TextJustifyEnum>(value.ToString());
                    }
                    break;
                case Hdr.Size:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.Size = Convert.ToInt32(value);
                    }
                    break;
                case Hdr.IsBold:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.IsBold = (bool)value;
                    }
                    break;
                case Hdr.IsItalic:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.IsItalic= (bool)value;
                    }
                    break;
                case Hdr.IsCapital:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.IsCapital = (bool)value;
                    }
                    break;
                case Hdr.IsUnderline:
                    foreach (var item in this._textStyles)
                    {
                        item.Value.IsUnderline = (bool)value;
                    }
                    break;
                // Any other column changes no style, yet SheetValueChanged is still raised below.
                default:
                    break;
            }

            // Raise SheetValueChanged event
            this.SheetValueChanged?.Invoke(sender, EventArgs.Empty);
        }
        #endregion
    }
}
