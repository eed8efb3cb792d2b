using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Entities;

/// <summary>
/// A type of entity drawn in its own colour unless it takes its layer's colour.
/// </summary>
public interface ICustomColor
{
    bool ColorByLayer { get; }

    Color CustomColor { get; }
}
