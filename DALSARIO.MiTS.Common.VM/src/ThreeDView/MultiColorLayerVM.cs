/*
 * Wraps a multi-colour layer for editing. Name and visibility pass straight through to the layer.
 * Color yields a view model that matches the layer's colour kind: a single colour or a high/low
 * gradient. Each colour view model copies the values into ColorVM instances and writes them back
 * to the underlying colour object whenever those instances report a property change.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
  public class MultiColorLayerVM : LayerBaseVM
  {
    public MultiColorLayerVM(MultiColorLayer layer) : base(layer)
    {
      Layer = layer;
      RaisePropertyChanged(nameof(Layer));
    }

    private MultiColorLayer Layer { get; }

    public override string Name => Layer.Name;

    [Delegator(nameof(Layer), nameof(Layer.IsVisible))]
    public override bool Visible
    {
      get => Layer.IsVisible;
      set => Layer.IsVisible = value;
    }

    [Delegator(nameof(Layer), nameof(Layer.Color))]
    public override object Color => GetCached(() =>
    {
      // Any colour that is not a SingleColor is cast to ColorGradient. Another colour type would
      // therefore throw InvalidCastException here.
      if (Layer.Color is SingleColor i) return (object)new SingleColorVM(i);
      return new ColorGradientVM((ColorGradient)Layer.Color);
    });
  }

  public class SingleColorVM
  {
    public SingleColorVM(SingleColor color)
    {
      Color = new ColorVM { Color = color.Color };
      // The write-back runs on every property change of the ColorVM, whatever its name, and copies
      // its current Color to the model.
      Color.PropertyChanged += (o, e) => color.Color = Color.Color;
    }

    public ColorVM Color { get; }
  }

  public class ColorGradientVM
  {
    public ColorGradientVM(ColorGradient color)
    {
      High = new ColorVM { Color = color.High };
      // High and Low are wired separately, so editing one end of the gradient leaves the other
      // unchanged.
      High.PropertyChanged += (o, e) => color.High = High.Color;

      Low = new ColorVM { Color = color.Low };
      Low.PropertyChanged += (o, e) => color.Low = Low.Color;
    }

    public ColorVM High { get; }

    public ColorVM Low { get; }
  }
}
