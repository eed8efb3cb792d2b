using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;

namespace DALSARIO.Road.Engine.EntityEngines.Vertical
{
    /// <summary>
    /// Engine over a road's vertical alignment: the design level at any chainage. On a closed road
    /// chainages wrap round the length of the horizontal alignment.
    /// </summary>
    public class VerticalAlignmentEngine
        : AlignmentEngineBase<VerticalPoint, VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>
    {
        private readonly IRoadLengthProvider _horizontal;

        public VerticalAlignmentEngine(
            IRoadLengthProvider horizontal,
            IMasterParameter masterParameter,
            Alignment<VerticalPoint, VerticalLine, VerticalCurve> source,
            PlatformSettings platformParams,
            Func<VerticalLine, EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>, VerticalLineEngine> lineConstructor,
            Func<VerticalCurve, EngineMapping<VerticalLine, VerticalCurve, VerticalLineEngine, VerticalCurveEngine>, VerticalCurveEngine> curveConstructor)
            : base(source, masterParameter, lineConstructor, curveConstructor)
        {
            _horizontal = horizontal;
        }

        [Delegator(nameof(Points), "**items**", nameof(VerticalPoint.Position))]
        [Delegator(nameof(Curves), "**items**", nameof(VerticalCurveEngine.Length))]
        private object PropertyChangeMonitor { get; }

        [Delegator(nameof(PropertyChangeMonitor))]
        [Delegator(nameof(Data), nameof(Data.IsUpdating))]
        public override bool IsUpdating => Data.IsUpdating;

        protected override double MapChainage(double chainage)
        {
            var length = _horizontal?.TotalLength ?? 0;
            if (_horizontal == null || !_horizontal.IsClosed || length <= 0) return chainage;
            var mapped = chainage % length;
            return mapped < 0 ? mapped + length : mapped;
        }

        /// <summary>
        /// The design level at the chainage, or NaN where the vertical alignment does not reach.
        /// </summary>
        public double GetElevation(double chainage)
        {
            var mapped = MapChainage(chainage);
            if (!ContainsChainage(mapped)) return double.NaN;
            return GeometryAt(mapped).PointAt(mapped).Y;
        }

        /// <summary>
        /// The chainages of the vertical points, and along each curve every interval and its ends.
        /// </summary>
        public SortedSet<double> GetGeometryChainages(double curveApproximationInterval)
        {
            var result = new SortedSet<double>(Points.Select(p => p.X));
            foreach (var curve in Curves)
            {
                result.Add(curve.LengthBefore);
                if (curveApproximationInterval > 0)
                    for (var c = curve.LengthBefore + curveApproximationInterval; c < curve.LengthAfter; c += curveApproximationInterval)
                        result.Add(Math.Round(c, 3));
                result.Add(curve.LengthAfter);
            }
            return result;
        }
    }
}
