/*
 * Abstract base for layer view models: the constructor builds a PropertiesContainer from the layer
 * once, and subclasses supply visibility, name and color. Color is exposed as object, and LayerVM
 * returns a ColorVM for it.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Various.LayerProperties;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public abstract class LayerBaseVM : CachingObservableObject
  {
    protected LayerBaseVM(ILayerXProp layer)
    {
      this.Properties = new MiTS.Common.VM.Various.LayerProperties.PropertiesContainer(layer);
    }

    public abstract bool Visible { get; set; }
    
    public abstract string Name { get; }

    public abstract object Color { get; }

    public MiTS.Common.VM.Various.LayerProperties.PropertiesContainer Properties { get; }
  }
}
