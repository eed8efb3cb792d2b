using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.Parameters;

/// <summary>
/// A property that can be written beside an entity in the drawing, shown or hidden.
/// </summary>
public interface IDrawingProperty : INotifyPropertyChanged
{
    Enum Key { get; }

    string Label { get; }

    bool Visible { get; set; }
}

/// <summary>
/// A drawing property of entities of type T, with the function that gives its text.
/// </summary>
public interface IDrawingProperty<T> : IDrawingProperty
{
    Func<T, string> Getter { get; }
}
