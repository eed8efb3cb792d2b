using DALSARIO.OutputBase.Control;
using DALSARIO.Parameters;
using Syncfusion.WinForms.DataGrid;
using Syncfusion.WinForms.DataGrid.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.OutputBase.Presenter
{
    public class TextDetailingLayerPresenter<U> : DetailingLayerPresenter<U, DetailTextLayer>
        where U : struct
    {
        #region Constructor
        /// <summary>
        /// Constructor for TextDetailingLayerPresenter class
        /// </summary>
        /// <param name="layers">System layers with their related details</param>
        /// <param name="textDetailingLayer">System containing layers and their related details</param>
        /// <param name="spread_sf">Sf Spread that shows properties of layers</param>
        public TextDetailingLayerPresenter(Dictionary<U, DetailTextLayer> layers, TextDetailingLayer textDetailingLayer, SfDataGrid spread_sf)
            : base(layers, textDetailingLayer, spread_sf)
        {
            // The control reports colour picks; SaveColorToLayer maps the clicked row to a layer.
            textDetailingLayer.ColorSelected += SaveColorToLayer;
            Spread_sf.QueryCellStyle += (sender, e) =>
            {
                // Only the Color column is painted, and row 0 is skipped as the header.
                if (e.Column.MappingName == "Color")
                    if (e.RowIndex > 0)
                    {
                        var index = DataGridIndexResolver.ResolveToRecordIndex(Spread_sf.TableControl, e.RowIndex);
                        // Uses Layers, so a later Load with a different dictionary is
                        // reflected in colours.
                        e.Style.BackColor = Layers.ElementAt(index).Value.PenSystemColor;
                    }
            };
        }
        #endregion

        #region Override Methods

        public override void Save()
        {
        }

        public override void Load(Dictionary<U, DetailTextLayer> layers)
        {
            base.Load(layers);
            Spread_sf.DataSource = layers.Values;
        }
        #endregion

        #region Methods
        public void SaveColorToLayer(object sender, EventArgs e, System.Drawing.Color c)
        {
            var currentCell = e as CellClickEventArgs;
            // DataRow.Index counts the header row, so one is subtracted to reach the dictionary
            // position.
            var index = currentCell.DataRow.Index;
            Layers.ElementAt(index - 1).Value.PenSystemColor = c;
        }
        #endregion
    }
}
