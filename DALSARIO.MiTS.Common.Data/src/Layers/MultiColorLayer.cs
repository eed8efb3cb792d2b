/*
 * Represents a layer whose color is a ColorDefinition, such as a single color or a gradient,
 * together with visibility, edge style and optional line, text and hatch properties. The Color
 * setter moves a change subscription so that changes inside the color object surface as a change
 * of Color on the layer. Serialization has two versions, and version 2 appends the three property
 * objects.
 */
using DALSARIO.Parameters;
using DALSARIO.Utilities;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Layers;

public class MultiColorLayer : ObservableObject, IMESSerializable, ILayerXProp
{
    public MultiColorLayer()
    {
    }

    public MultiColorLayer(string name, ColorDefinition color)
        : base()
    {
        Name = name;
        IsVisible = true;
        EdgeStyle = EdgeStyleType.None;
        Color = color;
    }

    /// <summary>
    /// A plain auto-property: unlike the other properties, it raises no change notification.
    /// </summary>
    public string Name { get; set; }

    public bool IsVisible
    {
        get => Get<bool>();
        set => Set(value);
    }

    public EdgeStyleType EdgeStyle
    {
        get => Get<EdgeStyleType>();
        set => Set(value);
    }

    public ColorDefinition Color
    {
        get => Get<ColorDefinition>();
        // Unsubscribing from the old object before Set and subscribing to the new one after keeps
        // exactly one handler on whichever object is current. Assigning the same instance again
        // also leaves just one handler.
        set
        {
            // Manually unsubscribe to property changed event.
            if (Color is not null)
                Color.PropertyChanged -= OnColorChanged;
            Set(value);
            // Manually subscribe to property changed event.
            if (Color is not null)
                Color.PropertyChanged += OnColorChanged;
        }
    }

    private void OnColorChanged(object? sender, EventArgs e)
    {
        // For example, changing Low on a ColorGradient held here raises PropertyChanged for Color
        // on this layer.
        RaisePropertyChanged(nameof(Color));
    }

    public LineProperties LineProperties
    {
        get => Get<LineProperties>();
        set => Set(value);
    }

    public TextProperties TextProperties
    {
        get => Get<TextProperties>();
        set => Set(value);
    }

    public HatchProperties HatchProperties
    {
        get => Get<HatchProperties>();
        set => Set(value);
    }

    uint IMESSerializable.Version => 2;

    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        // IsVisible is written before Name here, which is the reverse of Layer's order.
        writer.Write(IsVisible);
        writer.Write(Name);
        writer.Write(EdgeStyle);
        writer.Write(Color);
        writer.Write(LineProperties);
        writer.Write(TextProperties);
        writer.Write(HatchProperties);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        IsVisible = reader.ReadBoolean();
        Name = reader.ReadString();
        EdgeStyle = reader.ReadEnum<EdgeStyleType>();
        // Assigning through the Color setter attaches the change subscription to the freshly read
        // object.
        Color = reader.ReadObject<ColorDefinition>();

        // Version 1 data ends after the color, so the property objects are left as they were.
        if (version == 1)
            return;

        // Unlike Layer, these lines assign the read objects directly, replacing any existing
        // instances.
        LineProperties = reader.ReadObject<LineProperties>();
        TextProperties = reader.ReadObject<TextProperties>();
        HatchProperties = reader.ReadObject<HatchProperties>();
    }
}
