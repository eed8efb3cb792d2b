/*
 * Binds solid layer settings to a Syncfusion grid on a SolidLayerControl and handles the grid's
 * cell styling, displayed values and hatch-pattern selection. Rows come from Layers.Values, so a
 * row's position is used with ElementAt to reach the matching layer. Hatch names are stored as
 * enum names with "__dash__" in place of "-" and are converted back for display and for lookup in
 * the VectorDraw document. A fixed set of pattern names gets special scaling both in the dialog
 * and in the displayed scale. Terminate detaches the grid handlers that the constructor attaches.
 */
using DALSARIO.OutputBase.Control;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using Syncfusion.WinForms.DataGrid.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Dialogs;

namespace DALSARIO.OutputBase.Presenter
{
    public class SolidLayerPresenter : DetailingLayerPresenter<SolidLayerEnum, DetailSolidLayer>
    {
        #region Fields
        private vdDocumentComponent vdrawCtr;
        private SolidLayerControl control;
        /// <summary>
        /// Names of the patterns whose displayed scale is multiplied by 100 and which are
        /// transformed while the hatch dialog is open.
        /// </summary>
        private readonly List<string> _scaledHatches = new List<string>()
        {
            "AR-B816",
            "AR-B816C",
            "AR-B88",
            "AR-BRELM",
            "AR-BRSTD",
            "AR-CONC",
            "AR-HBONE",
            "AR-PARQ1",
            "AR-RROOF",
            "AR-RSHKE",
            "AR-SAND"
        };
        #endregion
        public SolidLayerPresenter(Dictionary<SolidLayerEnum, DetailSolidLayer> layers, SolidLayerControl control)
            : base(layers, control, control.sfSpread1)
        {
            vdrawCtr = control.vdDocumentComponent1;
            this.control = control;
            control.ColorSelected += SaveColorToLayer;
            Spread_sf.CellButtonClick += Spread_sf_CellButtonClick;
            Spread_sf.DrawCell += Spread_sf_DrawCell;
            Spread_sf.QueryCellStyle += Spread_sf_QueryCellStyle;
        }


        /// <summary>
        /// Removes Event Handlers
        /// </summary>
        public void Terminate()
        {
            Spread_sf.CellButtonClick -= Spread_sf_CellButtonClick;
            Spread_sf.DrawCell -= Spread_sf_DrawCell;
            Spread_sf.QueryCellStyle -= Spread_sf_QueryCellStyle;
        }

        public override void Save()
        {
        }

        public override void Load(Dictionary<SolidLayerEnum, DetailSolidLayer> layers)
        {
            base.Load(layers);
            Spread_sf.DataSource = layers.Values;
        }

        private void Spread_sf_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            if (e.Column.MappingName == "Color")
            {
                if (e.RowIndex > 0)
                {
                    var index = Syncfusion.WinForms.DataGrid.DataGridIndexResolver.ResolveToRecordIndex(Spread_sf.TableControl, e.RowIndex);
                    // The resolver turns the grid row into a record index, so the Color cell is
                    // painted with that layer's PenSystemColor.
                    e.Style.BackColor = Layers.ElementAt(index).Value.PenSystemColor;
                }
            }
        }

        private void Spread_sf_DrawCell(object sender, DrawCellEventArgs e)
        {

            // The replacement is needed because C# enum names cannot contain a hyphen.
            var hatchPattern = Spread_sf.GetCellValue(e.RowIndex, "HatchPattern").ToString().Replace("__dash__", "-");
            var hatchScale = (double)Spread_sf.GetCellValue(e.RowIndex, "HatchScale");

            if (e.Column.MappingName == "HatchPattern" && e.DataRow.RowType == Syncfusion.WinForms.DataGrid.Enums.RowType.DefaultRow)
                e.DisplayText = hatchPattern;
            if (e.Column.MappingName == "HatchScale")
            {
                // For example, AR-CONC with a stored scale of 0.5 shows as 50, while a pattern not
                // in the list shows 0.5.
                var size = _scaledHatches.Contains(hatchPattern) ? 100 : 1;
                e.DisplayText = (hatchScale * size).ToString();
            }
        }
        private void Spread_sf_CellButtonClick(object sender, CellButtonClickEventArgs e)
        {
            var hatchPattern = Spread_sf.GetCellValue(e.RowIndex, "HatchPattern").ToString().Replace("__dash__", "-");
            var v = vdrawCtr.Document.HatchPatterns.FindName(hatchPattern);
            GetHatchPatternsDialog GetHatch1;
            // Transform is called with 0.1 before the dialog and with 10 after it, so the listed
            // patterns are changed only while the dialog is open.
            foreach (var item in _scaledHatches)
                vdrawCtr.Document.HatchPatterns.FindName(item).Transform(0, 0.1);
            GetHatch1 = GetHatchPatternsDialog.Show(vdrawCtr.Document, control, v);
            foreach (var item in _scaledHatches)
                vdrawCtr.Document.HatchPatterns.FindName(item).Transform(0, 10);

            // A null finalSelected leaves the layer unchanged; otherwise the chosen name is mapped
            // back to its enum form.
            if (GetHatch1.finalSelected != null)
            {
                // The row index minus one is taken as the position in Layers, as in
                // SaveColorToLayer.
                Layers.ElementAt(e.RowIndex - 1).Value.HatchPattern = (DALSARIO.Parameters.SolidEnum.HatchPattern)Enum.Parse(typeof(DALSARIO.Parameters.SolidEnum.HatchPattern), GetHatch1.finalSelected.Name.Replace("-", "__dash__"));
            }

            Spread_sf.Refresh();
        }

        public void SaveColorToLayer(object sender, EventArgs e, System.Drawing.Color c)
        {
            // The event args are read as CellClickEventArgs, and their row index less one picks
            // the layer whose PenSystemColor becomes c.
            var currentCell = e as CellClickEventArgs;
            var index = currentCell.DataRow.Index;
            Layers.ElementAt(index - 1).Value.PenSystemColor = c;
        }
    }
}
