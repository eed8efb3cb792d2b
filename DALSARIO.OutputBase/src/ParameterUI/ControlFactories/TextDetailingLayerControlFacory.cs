/*
 * Plugs the text-layer control into the shared detailing-layer factory for any struct key type T.
 * createPresenter casts the given control back to TextDetailingLayer and hands the presenter both
 * that control and its sfSpread1 grid.
 */
using System.Collections.Generic;
using DALSARIO.OutputBase.Control;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;

namespace DALSARIO.OutputBase.ParameterUI.ControlFactories
{
    public class TextDetailingLayerControlFacory<T> : DetailingLayerControlFacory<T, DetailTextLayer> where T : struct
    {
        public TextDetailingLayerControlFacory(LayerGetter<T, DetailTextLayer> layers) : base(new TextDetailingLayer(), layers)
        {
        }

        public TextDetailingLayerControlFacory(LayerGetter<T, DetailTextLayer> layers,
            List<System.Drawing.Color> customColors) : base(new TextDetailingLayer(customColors), layers)
        {
        }

        /// <summary>
        /// The cast requires the control to be a TextDetailingLayer. Both constructors give the
        /// base a new one.
        /// </summary>
        protected override DetailingLayerPresenter<T, DetailTextLayer> createPresenter(
            System.Windows.Forms.UserControl control, Dictionary<T, DetailTextLayer> values) =>
            new TextDetailingLayerPresenter<T>(values, (TextDetailingLayer) control,
                ((TextDetailingLayer) control).sfSpread1);
    }
}
