/*
 * Wraps one WPF color as an observable ColorDefinition that visitors reach through Accept and that
 * is serialized as a single SerializedColor.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class SingleColor : ObservableObject, ColorDefinition
{
    public SingleColor()
        : base()
    {
    }

    public SingleColor(Color color)
        : base()
    {
        Color = color;
    }

    public Color Color
    {
        get => Get<Color>();
        set => Set(value);
    }

    /// <summary>
    /// Passing this selects the visitor's SingleColor overload of Visit.
    /// </summary>
    public void Accept(IColorDefinitionVisitor visitor)
    {
        visitor.Visit(this);
    }

    uint IMESSerializable.Version => 1;

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(new SerializedColor(Color));
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        Color = reader.ReadObject<SerializedColor>().Color;
    }
}
