/*
 * Gives the solid-layer editing control to the shared detailing-layer factory base and builds its
 * presenter. Each createPresenter call terminates the previous presenter before making a new one
 * for the given control. At most one SolidLayerPresenter from this factory is therefore live at a
 * time.
 */
using System.Collections.Generic;
using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class SolidLayerControlFactory : DetailingLayerControlFacory<SolidLayerEnum, DetailSolidLayer>
    {
        public SolidLayerControlFactory(LayerGetter<SolidLayerEnum, DetailSolidLayer> layers) : base(new SolidLayerControl(), layers) { }
        
        /// <summary>
        /// The custom colours are handed to the control.
        /// </summary>
        public SolidLayerControlFactory(LayerGetter<SolidLayerEnum, DetailSolidLayer> layers,List<System.Drawing.Color> customColors) : base(new SolidLayerControl(customColors), layers) { }
     
        private SolidLayerPresenter _presenter;
        protected override DetailingLayerPresenter<SolidLayerEnum, DetailSolidLayer> createPresenter(
            System.Windows.Forms.UserControl control,
            Dictionary<SolidLayerEnum, DetailSolidLayer> values)
        {
            _presenter?.Terminate();
            _presenter=new SolidLayerPresenter(values,(SolidLayerControl)control);
            return _presenter;
        }
    }
}
