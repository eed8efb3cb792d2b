/*
 * View model over one ILayer: visibility and name read and write the layer directly, and each
 * property carries a Delegator attribute naming the layer member it reads.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class LayerVM : LayerBaseVM
    {
        public ILayer Layer { get; private set; }

        public LayerVM(ILayer layer)
            : base(layer)
        {
            Layer = layer;
            RaisePropertyChanged(nameof(Layer));
        }

        [Delegator(nameof(Layer), nameof(ILayer.IsVisible))]
        public override bool Visible
        {
            get { return Layer.IsVisible; }
            set { Layer.IsVisible = value; }
        }

        [Delegator(nameof(Layer), nameof(ILayer.Name))]
        public override string Name
        {
            get { return Layer.Name; }
        }

        [Delegator(nameof(Layer), nameof(ILayer.Color))]
        public override object Color
        {
            get
            {
                // The ColorVM is created through GetCached. Whenever any of its properties
                // changes, the handler reads it back through this getter and writes its Color into
                // Layer.Color, so editing the wrapper edits the layer.
                return GetCached(() =>
                {
                    var res = new ColorVM {Color = Layer.Color};
                    res.PropertyChanged += (o, e) => Layer.Color = ((ColorVM)Color).Color;
                    return res;
                });
            }
        }
    }
}
