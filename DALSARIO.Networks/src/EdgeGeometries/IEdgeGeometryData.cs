/*
 * Geometry data for one edge: its offset side, 3D shape, inner and outer width, thickness, length,
 * inverse gradient, start IL and a read-only 2D profile, with change notification.
 */
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.Networks.EdgeGeometries
{
    public interface IEdgeGeometryData : INotifyPropertyChanged
    {
        IEdge Edge { get; }

        OffsetDirection OffsetDirection { get; }

        IEnumerable<Point3D> Shape { get; }

        double InnerWidth { get; }

        double OuterWidth { get; }

        double Thickness { get; }

        double LengthM { get; }

        double InverseGradient { get; }

        double StartIL { get; }

        IReadOnlyList<PointD> Profile { get; }
    }
}
