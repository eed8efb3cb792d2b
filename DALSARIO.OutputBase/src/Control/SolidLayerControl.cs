/*
 * Shows layer rows in a Syncfusion grid with name, color, hatch pattern, a button column and hatch
 * scale, and lets the user pick a row's color in a color dialog. Only the constructor that takes a
 * color list attaches the cell-click handler. That handler opens the dialog when a data cell in
 * the Color column is clicked, raises ColorSelected with the chosen color, and copies the dialog's
 * custom colors back into the list the caller passed in.
 */
using DALSARIO.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Styles;

namespace DALSARIO.OutputBase.Control
{
    public partial class SolidLayerControl : UserControl
    {
        #region Hardcoding
        /// <summary>
        /// Mapping names must match the property names of the bound row objects; the two Txt
        /// constants are captions for the columns whose header differs from the mapping name.
        /// </summary>
        public static class Hdr
        {
            public const string Name = "Name";
            public const string Color = "Color";
            public const string HatchPattern = "HatchPattern";
            public const string BtnCol = "BtnCol";
            public const string HatchScale = "HatchScale";
            public const string HatchPatternTxt = "Hatch Pattern";
            public const string HatchScaleTxt = "Hatch Scale";
        }
        #endregion

        /// <summary>
        /// The color is passed separately because the EventArgs handed on are the grid's cell-click
        /// arguments, not color data.
        /// </summary>
        public delegate void ColorEventHandler(object sender, EventArgs e, Color c);
        public event ColorEventHandler ColorSelected;

        private readonly List<Color> customColors;

        /// <summary>
        /// No click handler is attached here, so the Color cell cannot be changed in a control
        /// built this way.
        /// </summary>
        public SolidLayerControl()
        {
            InitializeComponent();
            GridSetting();
        }

        public SolidLayerControl(List<Color> customColors)
        {
            InitializeComponent();
            GridSetting();

            // The dialog keeps custom colors as OLE color integers, so each Color is converted
            // with ToOle, and FromOle converts them back after the dialog closes.
            solidColorDialog.CustomColors = customColors.Select(c => ColorTranslator.ToOle(c)).ToArray();
            this.customColors = customColors;

            sfSpread1.CellClick += new Syncfusion.WinForms.DataGrid.Events.CellClickEventHandler((sender, e) =>
            {
                // The RowType check keeps header clicks from opening the dialog. Color is not
                // editable (see GridSetting), so this dialog is the only way to change it.
                if (e.DataColumn.GridColumn.MappingName == "Color" && e.DataRow.RowType == RowType.DefaultRow)
                {
                    if (solidColorDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        Color c = solidColorDialog.Color;
                        ColorSelected?.Invoke(this, e, c);
                        // Clear followed by AddRange changes the caller's list object in place, so
                        // the caller sees the dialog's custom colors after each OK.
                        customColors.Clear();
                        customColors.AddRange(solidColorDialog.CustomColors.Select(r => ColorTranslator.FromOle(r)));
                    }
                    (sender as SfDataGrid).Refresh();
                }
            });
        }

        private void GridSetting()
        {
            var ButtonEdit = new List<CellButton>();
            ButtonEdit.Add(new CellButton
            {
                Text = "...",
                Size = new Size(15, 15),

                Style = new ButtonCellStyleInfo
                {
                    BackColor = Color.LightGray
                }
            });

            // Clearing first keeps repeated calls from duplicating columns; with
            // AutoGenerateColumns off, only these five columns appear.
            sfSpread1.Columns.Clear();
            sfSpread1.Columns.Add(new GridTextColumn { MappingName = Hdr.Name });
            sfSpread1.Columns.Add(new GridTextColumn { MappingName = Hdr.Color });
            sfSpread1.Columns.Add(new GridTextColumn { MappingName = Hdr.HatchPattern, HeaderText = Hdr.HatchPatternTxt });
            sfSpread1.Columns.Add(new GridButtonColumn { MappingName = Hdr.BtnCol, HeaderText = string.Empty, Width = 20, Buttons = ButtonEdit });
            sfSpread1.Columns.Add(new GridNumericColumn { MappingName = Hdr.HatchScale, HeaderText = Hdr.HatchScaleTxt });

            sfSpread1.Columns[Hdr.Color].AllowEditing = false;
        }
    }
}
