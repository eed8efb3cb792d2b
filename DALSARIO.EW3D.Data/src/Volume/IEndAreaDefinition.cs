/*
 * Serializable, change-notifying end-area definition: it yields segments and exposes a Mark, an
 * interval, a curve-correction flag and plotter settings, and Translate shifts it by a point
 * offset.
 */
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.EW3D.Data.UserSettings;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.EW3D.Data.Volume
{
    public interface IEndAreaDefinition : IMESSerializable, INotifyPropertyChanged
    {
        IEnumerable<EndAreaSegment> GetSegments();

        string Mark { get; }

        bool IncludeCurveCorrection { get; }

        void Translate(PointD offset);

        double Interval { get; }

        CutSectPlotterSettings PlotterSettings { get; }
    }
}
