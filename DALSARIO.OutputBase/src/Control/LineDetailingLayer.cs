using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Enums;
using DALSARIO;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.Control
{
    /// <summary>
    /// Control to show and setup the color and line for PP and longsection drawings 
    /// </summary>
    public partial class LineDetailingLayer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The delegate used to update the colours to the right datagridview object (normal or non-security linedetailinhlayer)
        /// </summary>
        public delegate void ColorEventHandler(object sender, EventArgs e, System.Drawing.Color c);

        /// <summary>
        /// store column header to facilitate changes
        /// may be different based in client customization
        /// </summary>
        public static class Hdr
        {
            /// <summary>
            /// Name through IsVisible are mapping names and must match the property names of the
            /// bound rows. The last three are header captions.
            /// </summary>
            public const string Name = "Name";
            public const string Color = "Color";
            public const string LineWeight = "LineWeight";
            public const string LineTypeScale = "LineTypeScale";
            public const string PenStyleType = "PenStyleType";
            public const string IsVisible = "IsVisible";
            public const string LineTypeScaleTxt = "Line Type Scale";
            public const string PenStyle = "Pen Style";
            public const string Visible = "Visible";

        }
       
        /// <summary>
        /// Set only by the constructor that takes a list. The parameterless constructor leaves it
        /// null.
        /// </summary>
        private readonly List<System.Drawing.Color> customColors;

        /// <summary>
        /// Event called when a color is selected
        /// </summary>
        public event ColorEventHandler ColorSelected;

        /// <summary>
        /// Constructor without user color from properties
        /// </summary>
        public LineDetailingLayer()
        {
            InitializeComponent();
            GridSetting();

            // The control never writes the chosen colour itself. A ColorSelected handler must
            // store it on the row.
            sfSpread1.CellClick += (sender, e) =>
            {
                // if row is detailling tree row --> allow to change color
                if (e.DataColumn.GridColumn.MappingName == Hdr.Color && e.DataRow.RowType == RowType.DefaultRow)
                {
                    // lineColorDialog is one instance per control, so custom colours added in one
                    // pick remain for the next.
                    if (lineColorDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        Color c = lineColorDialog.Color;
                        ColorSelected?.Invoke(this, e, c);
                    }
                    //required to actually change color
                    (sender as SfDataGrid).Refresh();
                }
            };

        }
        /// <summary>
        /// Constructor with user color from properties
        /// </summary>
        public LineDetailingLayer(List<System.Drawing.Color> customColors)
        {
            InitializeComponent();
            GridSetting();

            // Needs a non-null list. It seeds the dialog palette.
            lineColorDialog.CustomColors = customColors.Select(c => ColorTranslator.ToOle(c)).ToArray();
            this.customColors = customColors;

            sfSpread1.CellClick += (sender, e) =>
            {
                // if row is detailling tree row --> allow to change color
                if (e.DataColumn.GridColumn.MappingName == Hdr.Color && e.DataRow.RowType == RowType.DefaultRow)
                {
                    if (lineColorDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        Color c = lineColorDialog.Color;
                        ColorSelected?.Invoke(this, e, c);
                        // Refilled in place only after OK, so the caller's list carries the
                        // palette edits. Cancel leaves it untouched.
                        customColors.Clear();
                        customColors.AddRange(lineColorDialog.CustomColors.Select(ColorTranslator.FromOle));
                    }
                    //required to actually change color
                    (sender as SfDataGrid).Refresh();
                }
            };
        }
        private void GridSetting()
        {
            sfSpread1.Columns.Clear();
            sfSpread1.Columns.Add(new GridTextColumn() { MappingName = Hdr.Name });
            sfSpread1.Columns.Add(new GridTextColumn() { MappingName = Hdr.Color });
            // Combo values are enum member names as strings, so a bound LineWeight must equal one
            // of them.
            sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.LineWeight, DataSource = Enum.GetNames(typeof(LineEnum.ConstLineWeight)) });
            sfSpread1.Columns.Add(new GridNumericColumn() { MappingName = Hdr.LineTypeScale, HeaderText = Hdr.LineTypeScaleTxt });
            sfSpread1.Columns.Add(new GridComboBoxColumn() { MappingName = Hdr.PenStyleType, HeaderText = Hdr.PenStyle, DataSource = Enum.GetNames(typeof(LineEnum.PenStyleConstant)) });
            sfSpread1.Columns.Add(new GridCheckBoxColumn() { MappingName = Hdr.IsVisible, HeaderText = Hdr.Visible });
            // Colour changes only through the dialog on click, never by typing.
            sfSpread1.Columns[Hdr.Color].AllowEditing = false;
        }
    }
}
