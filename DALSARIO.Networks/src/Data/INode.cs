/*
 * Node contract that adds to the compute-layer node and entity interfaces: a settable position
 * with read-only X and Y, a mark, rotation, ground level with a read-only MM value, depth below
 * invert and mark display settings.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using System.ComponentModel;

namespace DALSARIO.Networks.Data
{
    public interface INode : NodeBranchCompute.Data.INode, IMarkedEntity, INotifyPropertyChanged, IExData, IPointEntity
    {
        PointD Position { get; set; }

        double X { get; }

        double Y { get; }

        string Mark { get; set; }

        double Rotation { get; }

        double GroundLevel { get; set; }

        double GroundLevelMM { get; }

        double DepthBelowInvert { get; set; }

        NodeMarkDisplaySetting NodeMarkDisplay { get; set; }
    }
}
