/*
 * Read-only display choices for edges, nodes and node shapes, with change notification.
 */
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    public interface IDisplaySettings : INotifyPropertyChanged
    {
        EdgeDisplay EdgeDisplay { get; }

        NodeDisplay NodeDisplay { get; }

        NodeShapeDisplay NodeShapeDisplay { get; }
    }
}
