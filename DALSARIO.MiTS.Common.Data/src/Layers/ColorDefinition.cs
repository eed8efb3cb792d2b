using System.ComponentModel;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Layers;

/// <summary>
/// The colouring of a multi-colour layer: one colour, or a gradient.
/// </summary>
public interface ColorDefinition : IMESSerializable, INotifyPropertyChanged
{
    void Accept(IColorDefinitionVisitor visitor);
}

public interface IColorDefinitionVisitor
{
    void Visit(SingleColor color);

    void Visit(ColorGradient color);
}
