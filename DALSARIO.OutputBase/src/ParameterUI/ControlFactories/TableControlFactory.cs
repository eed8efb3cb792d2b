/*
 * Presents an ITableLayersContainer in a TableControl. Load fills the control from the container
 * and returns it. Each cell click refreshes the control and raises FireChange. Save writes the
 * control's values back into the same container.
 */
using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;
using System.Windows.Forms;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class TableControlFactory<T> : ParametersControlFactory
    {
        protected TableControl<T> control;
        private ITableLayersContainer<T> contents;
        /// <summary>
        /// The container is kept by reference, so Save updates the caller's instance.
        /// </summary>
        public TableControlFactory(ITableLayersContainer<T> contents)
        {
            control = new TableControl<T>();
            this.contents = contents;
        }
        protected override System.Windows.Forms.Control Load()
        {
            control.LoadLayer(contents);
            control.sfLayer.CellClick += SfLayer_CellClick;
            return control;
        }
        private void SfLayer_CellClick(object s, Syncfusion.WinForms.DataGrid.Events.CellClickEventArgs e)
        {
            control.Refresh();
            FireChange(s, e);
        }
        public override void Save()
        {
            control.SaveLayer(contents);
        }
    }
}
