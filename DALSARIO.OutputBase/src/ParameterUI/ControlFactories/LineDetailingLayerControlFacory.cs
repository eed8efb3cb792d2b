/*
 * Specialises the detailing-layer factory for line layers. Each constructor creates a new
 * LineDetailingLayer control, with or without a custom colour list. createPresenter then wires a
 * LineDetailingLayerPresenter to that control and its sfSpread1 grid.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class LineDetailingLayerControlFacory<T> : DetailingLayerControlFacory<T, DetailLineLayer> where T : struct
    {

        public LineDetailingLayerControlFacory(LayerGetter<T, DetailLineLayer> layers)
            : base(new LineDetailingLayer(), layers)
        {
        }

        public LineDetailingLayerControlFacory(LayerGetter<T, DetailLineLayer> layers, List<Color> customColors)
            : base(new LineDetailingLayer(customColors), layers)
        {
        }


        protected override Presenter.DetailingLayerPresenter<T, DetailLineLayer> createPresenter(UserControl control, Dictionary<T, DetailLineLayer> values)
        {
            // The cast holds because both constructors pass a LineDetailingLayer to the base.
            return new LineDetailingLayerPresenter<T>(values, (LineDetailingLayer)control, ((LineDetailingLayer)control).sfSpread1);
        }
    }

}
