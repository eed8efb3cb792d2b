using DALSARIO.OutputBase.Control;
using DALSARIO.Parameters;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DALSARIO.OutputBase.Presenter
{
    public class LineDetailingLayerPresenter<U> : DetailingLayerPresenter<U, DetailLineLayer>
        where U : struct
    {
        #region Constructor
        /// <summary>
        /// Constructor of LineDetailingLayerPresenter Class
        /// </summary>
        /// <param name="layers">System layers with their related details</param>
        /// <param name="lineDetailingLayer">System containing layers and their related details</param>
        /// <param name="sfSpread">Sf Spread that shows properties of layers</param>
        public LineDetailingLayerPresenter(Dictionary<U, DetailLineLayer> layers, LineDetailingLayer lineDetailingLayer, SfDataGrid sfSpread)
            : base(layers, lineDetailingLayer, sfSpread)
        {
            // The control reports colour picks; SaveColorToLayer turns the clicked grid row into a
            // layer.
            lineDetailingLayer.ColorSelected += SaveColorToLayer;
            Spread_sf.QueryCellStyle += (sender, e) =>
            {
                // Only the Color column is painted, and row 0 is skipped as the header.
                if (e.Column.MappingName == "Color")
                    if (e.RowIndex > 0)
                    {
                        // Converts the visual row to a record index, so with an empty layers
                        // dictionary no data rows reach here.
                        var index = DataGridIndexResolver.ResolveToRecordIndex(Spread_sf.TableControl, e.RowIndex);
                        // Reads from Layers, so a later Load with another dictionary is
                        // reflected here.
                        e.Style.BackColor = Layers.ElementAt(index).Value.PenSystemColor;
                    }
            };
        }
        #endregion

        #region Override Methods

        public override void Save()
        {
        }

        public override void Load(Dictionary<U, DetailLineLayer> layers)
        {
            base.Load(layers);
            Spread_sf.DataSource = layers.Values;
        }
        #endregion

        #region Methods
        public void SaveColorToLayer(object sender, EventArgs e, Color c)
        {
            var currentCell = e as CellClickEventArgs;
            // DataRow.Index counts the header row, hence the minus one to get the dictionary
            // position.
            var index = currentCell.DataRow.Index;
            Layers.ElementAt(index - 1).Value.PenSystemColor = c;
        }
        #endregion
    }
}
