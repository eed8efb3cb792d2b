/*
 * Base for background renderers whose data is ImageData. It holds an image layer supplied by the
 * deriving class and reports it as its only layer.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
    public abstract class BackgroundImageRendererVM<T>
        : BackgroundRenderVM<T>
        where T : ImageData
    {
        public Data.Layers.ILayer ImageLayer { get; }

        protected BackgroundImageRendererVM(T data,Data.Layers.ILayer imageLayer, RenderCollection collection)
            : base(data, collection)
        {
            ImageLayer = imageLayer;
            RaisePropertyChanged(nameof(ImageLayer));
        }

        public override IEnumerable<ILayer> Layers
        {
            get
            {
                // Each enumeration yields just the one image layer.
                yield return ImageLayer;
            }
        }
    }
}
