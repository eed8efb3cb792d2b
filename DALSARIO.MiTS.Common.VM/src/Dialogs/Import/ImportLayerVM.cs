/*
 * Wraps one layer for an import layer list. It shows the layer's name and color and maps the
 * IsImported check box directly onto the layer's IsVisible, so unchecking a row changes the layer
 * object itself.
 */
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class ImportLayerVM : ObservableObject
    {
        private Layer Layer { get; }

        public ImportLayerVM(Layer layer)
        {
            Layer = layer;
            RaisePropertyChanged(nameof(Layer));
        }

        public string Name => Layer.Name;

        [Delegator(nameof(Layer), nameof(DALSARIO.MiTS.Common.Data.Layers.Layer.IsVisible))]
        public bool IsImported
        {
            get => Layer.IsVisible;
            set => Layer.IsVisible = value;
        }

        public Color Color => Layer.Color;
    }
}
