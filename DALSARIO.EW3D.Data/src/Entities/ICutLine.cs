/*
 * Marked entity that raises property-change notifications and exposes its geometry as a sequence
 * of LineD segments.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Entities
{
    public interface ICutLine : IMarkedEntity, INotifyPropertyChanged
    {
        IEnumerable<LineD> Lines { get; }
    }
}
