/*
 * Non-generic edge contract that joins shape, polygon, polyline and marking interfaces and adds
 * plan and 3D lengths, a 3D shape, a nearest-point lookup and reverse labeling. It also carries
 * settable start and end invert levels with read-only MM counterparts, an IterateDimension flag
 * and the running network of the edge.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    /// <summary>
    /// Pipe, channel, sewer, drain
    /// </summary>
    public interface IEdge : IPolygonShape, IPolygonEntity, IPolylineShape, IBareLine2D, IMarkedEntity, INotifyPropertyChanged
    {
        double LengthM { get; }

        double Length3D { get; }

        double Length3DM { get; }

        PointD GetNearestPointTo(PointD pt);

        bool ReverseLabeling { get; }

        List<Point3D> Shape3D { get; }

        double StartInvertLevel { get; set; }
        double StartInvertLevelMM { get; }

        double EndInvertLevel { get; set; }
        double EndInvertLevelMM { get; }

        bool IterateDimension { get; set; }

        Parameters.IRunningNetwork RunningNetwork { get; }
    }
}
