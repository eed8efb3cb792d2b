using System.ComponentModel;
using DALSARIO.Library.Serialization;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Layers;

/// <summary>
/// A named, visible or hidden layer with optional line, text and hatch styles.
/// </summary>
public interface ILayerXProp : INotifyPropertyChanged
{
    string Name { get; set; }

    bool IsVisible { get; set; }

    LineProperties LineProperties { get; set; }

    TextProperties TextProperties { get; set; }

    HatchProperties HatchProperties { get; set; }
}

/// <summary>
/// A layer drawn in one colour.
/// </summary>
public interface ILayer : ILayerXProp, IMESSerializable
{
    Color Color { get; set; }
}

/// <summary>
/// A set of layers, as a parameter section holds them.
/// </summary>
public interface ILayers
{
    IEnumerable<Layer> Layers { get; }
}
