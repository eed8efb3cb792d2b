using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using Sewer = DALSARIO.SewNet.Data.Entities.Sewer;
using WaterPipe = DALSARIO.LoopWin.Data.Entities.Pipe;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// A round pipe as the edge geometry sees it, as drainage's DrainWrapper is for a drain: laid on
    /// its centre line, its widths the diameters (mm), its levels those of its invert.
    /// </summary>
    public abstract class RoundPipeShape : ObservableObject, IEdgeGeometryData
    {
        public abstract IEdge Edge { get; }
        public OffsetDirection OffsetDirection => OffsetDirection.Center;
        public abstract IEnumerable<Point3D> Shape { get; }
        public abstract double InnerWidth { get; }
        public abstract double OuterWidth { get; }
        public double Thickness => (OuterWidth - InnerWidth) / 2;
        public abstract double LengthM { get; }
        public abstract double InverseGradient { get; }
        public abstract double StartIL { get; }

        /// <summary>
        /// The bore: twenty points round a circle standing on the invert at (0, 0).
        /// </summary>
        public IReadOnlyList<PointD> Profile => Enumerable.Range(0, 20)
            .Select(i => new PointD(Math.Cos(i * Math.PI / 10 - Math.PI), Math.Sin(i * Math.PI / 10 - Math.PI) + 1) * (InnerWidth / 2))
            .ToList();
    }

    public class SewerShape : RoundPipeShape
    {
        private readonly Sewer _sewer;

        public SewerShape(Sewer sewer)
        {
            _sewer = sewer;
        }

        public override IEdge Edge => _sewer;
        public override IEnumerable<Point3D> Shape => _sewer.Shape3D;
        public override double InnerWidth => _sewer.Diameter.InnerDiameter;
        public override double OuterWidth => _sewer.Diameter.OuterDiameter;
        public override double LengthM => _sewer.LengthM;
        public override double InverseGradient => _sewer.InverseGradient;
        public override double StartIL => _sewer.StartInvertLevel;
    }

    /// <summary>
    /// A water pipe keeps no gradient: its run over fall comes from its two invert levels.
    /// </summary>
    public class WaterPipeShape : RoundPipeShape
    {
        private readonly WaterPipe _pipe;

        public WaterPipeShape(WaterPipe pipe)
        {
            _pipe = pipe;
        }

        public override IEdge Edge => _pipe;
        public override IEnumerable<Point3D> Shape => _pipe.Shape3D;
        public override double InnerWidth => _pipe.Diameter.InnerDiameter;
        public override double OuterWidth => _pipe.Diameter.OuterDiameter;
        public override double LengthM => _pipe.LengthM;
        public override double InverseGradient => _pipe.LengthM / (_pipe.StartInvertLevel - _pipe.EndInvertLevel);
        public override double StartIL => _pipe.StartInvertLevel;
    }
}
