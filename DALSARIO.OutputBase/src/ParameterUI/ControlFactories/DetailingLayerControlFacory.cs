/*
 * Base for factories that show a detailing-layer spreadsheet. Load asks the layer getter for a
 * dictionary, builds a presenter through the subclass's createPresenter, loads it and hooks cell
 * clicks and leaving the control. A cell click refreshes the control and raises Change, and Save
 * delegates to the presenter from the latest Load.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;
using Syncfusion.WinForms.DataGrid.Events;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public abstract class DetailingLayerControlFacory<T, U> : ParametersControlFactory where U : DetailLayer where T : struct
    {

        protected abstract DetailingLayerPresenter<T, U> createPresenter(UserControl c, Dictionary<T, U> values);

        public delegate Dictionary<T2, T3> LayerGetter<T2, T3>();

        protected DetailingLayerControlFacory(UserControl c, LayerGetter<T, U> values)
        {
            control = c;
            this.values = values;
        }

        DetailingLayerPresenter<T, U> presenter;
        UserControl control;
        LayerGetter<T, U> values;

        protected override System.Windows.Forms.Control Load()
        {
            // values() is called on every load, so a reloaded page works on whatever dictionary
            // the getter returns at that moment, such as one after defaults were loaded.
            presenter = createPresenter(control, values());
            presenter.Load();
            presenter.Spread_sf.CellClick += Spread_sf_CellClick;
            control.Leave += control_Leave;
            return control;
        }

        void Spread_sf_CellClick(object sender, CellClickEventArgs e)
        {
            control.Refresh();
            FireChange(sender, e);
        }

        public override void Save()
        {
            presenter.Save();
        }
    }


}
