/*
 * Backs a user control that shows layers in a grid bound to a five-column table (check box, layer
 * name, colour, text height, hidden tag) and a background-colour swatch above it. Derived classes
 * fill and read the table through DoLoadLayer and DoSaveLayer, supply the cell style, begin-edit
 * and validation handlers, and keep per-row colours in colorDict. LoadLayer has to run before
 * SaveLayer does anything. Edits, check-box clicks and colour changes from either dialog all raise
 * SheetValueChanged.
 */
using Syncfusion.WinForms.DataGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.WinForms.DataGrid.Enums;
using Syncfusion.WinForms.DataGrid.Events;

namespace DALSARIO.OutputBase.Control
{
    public abstract partial class BaseInputLayerControl<T> : UserControl
    {
        /// <summary>
        /// These strings are both the DataTable column names and the grid column mapping names, so
        /// a change here renames both.
        /// </summary>
        protected static class Hdr
        {
            public const string Cb = "CheckBoxCol";
            public const string Layer = "Layer Name";
            public const string Color = "Colour";
            public const string Height = "Text Height";
            public const string Tag = "Tag";
        }

        /// <summary>
        /// Set only by LoadLayer, so SaveLayer leaves the layers untouched until a load has
        /// happened.
        /// </summary>
        bool loaded = false;

        protected abstract void DoLoadLayer(T layers);
        protected abstract void DoSaveLayer(T layers);
        protected abstract void SfLayer_QueryCellStyle(object sender, QueryCellStyleEventArgs e);
        protected abstract void SfLayer_CurrentCellBeginEdit(object sender, CurrentCellBeginEditEventArgs e);
        protected abstract void SfLayer_CurrentCellValidating(object sender, CurrentCellValidatingEventArgs e);

        /// <summary>
        /// The double-click handler reads colorDict[index] with the indexer, so an entry has to
        /// exist for each record index whose Colour cell can be double-clicked.
        /// </summary>
        protected Dictionary<int, Color> colorDict = new Dictionary<int, Color>();

        /// <summary>
        /// When null, neither dialog is seeded with custom colours and nothing is copied back.
        /// Otherwise the list is cleared and refilled in place after every OK.
        /// </summary>
        public List<Color> CustomColors { get; set; }

        protected BaseInputLayerControl()
        {
            InitializeComponent();
            // Has to follow InitializeComponent, because layerDataTable and sfLayer are created
            // there.
            GridSetting();
        }

        public void LoadLayer(T layers)
        {
            DoLoadLayer(layers);

            loaded = true;
        }

        public void SaveLayer(T layers)
        {
            if (!loaded) return;
            DoSaveLayer(layers);
        }

        private void GridSetting()
        {
            layerDataTable.Columns.Clear();
            layerDataTable.Columns.Add(Hdr.Cb, typeof(bool));
            layerDataTable.Columns.Add(Hdr.Layer, typeof(string));
            // Added without a type, so the DataTable gives Colour and Tag the default string type.
            layerDataTable.Columns.Add(Hdr.Color);
            layerDataTable.Columns.Add(Hdr.Height, typeof(int));
            layerDataTable.Columns.Add(Hdr.Tag);

            sfLayer.DataSource = layerDataTable;
            sfLayer.Columns[Hdr.Cb].Width = 34;
            sfLayer.Columns[Hdr.Cb].HeaderText = string.Empty;

            sfLayer.Columns[Hdr.Layer].AllowEditing = false;
            sfLayer.Columns[Hdr.Layer].CellStyle.BackColor = Color.LightGray;
            sfLayer.Columns[Hdr.Color].AllowEditing = false;
            // A width of zero keeps the Tag column bound but hides it from view.
            sfLayer.Columns[Hdr.Tag].Width = 0;

        }

        /// <summary>
        /// Event fired when the value in the cell is changed
        /// </summary>
        [Description("Event fired when the value in the cell is changed")]
        public event EventHandler SheetValueChanged;

        private void pnlBackgroundColor_Click(object sender, EventArgs e)
        {
            var dialog = new ColorDialog();
            dialog.Color = pnlBackgroundColor.BackColor;
            // ColorDialog stores custom colours as OLE integers, hence the conversion here and
            // FromOle on the way back.
            if (CustomColors != null)
                dialog.CustomColors = CustomColors.Select(ColorTranslator.ToOle).ToArray();

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The event fires only when the colour actually differs, while the custom colours
                // are copied back after any OK.
                if (pnlBackgroundColor.BackColor != dialog.Color)
                {
                    pnlBackgroundColor.BackColor = dialog.Color;
                    Focus();

                    SheetValueChanged?.Invoke(sender, EventArgs.Empty);
                }

                CustomColors?.Clear();
                CustomColors?.AddRange(dialog.CustomColors.Select(ColorTranslator.FromOle));
            }
        }

        private void SfLayer_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            // Maps the grid row index, which counts the header row, to a record index; non-record
            // rows resolve to a negative value and are skipped by the check below.
            var index = DataGridIndexResolver.ResolveToRecordIndex(sfLayer.TableControl, e.DataRow.Index);

            if (index >= 0 && e.DataColumn.GridColumn.MappingName == Hdr.Color)
            {
                var dialog = new ColorDialog();
                dialog.Color = colorDict[index];
                if (CustomColors != null)
                    dialog.CustomColors = CustomColors.Select(ColorTranslator.ToOle).ToArray();

                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Picking the same colour again updates nothing and raises no event.
                    if (colorDict[index] != dialog.Color)
                    {
                        colorDict[index] = dialog.Color;
                        SheetValueChanged?.Invoke(sender, EventArgs.Empty);
                    }
                    CustomColors?.Clear();
                    CustomColors?.AddRange(dialog.CustomColors.Select(ColorTranslator.FromOle));
                }
            }
        }
    }

}
