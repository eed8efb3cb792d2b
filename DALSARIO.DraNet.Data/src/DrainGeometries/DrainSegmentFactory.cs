/*
 * Splits a drain edge into segments, adding break points at cascade step boundaries and numbering
 * the segments by step. GetTs fills _cascadePoints, so it must run before CreateSegment reads it.
 * _step counts upward across successive CreateSegment calls on the same factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Networks.EdgeGeometries;

namespace DALSARIO.DraNet.Data.DrainGeometries
{
    public class DrainSegmentFactory: SegmentFactory
    {
        private ISet<double> _cascadePoints;
        private int _step;
        private readonly CascadingDrain _cascades;

        public DrainSegmentFactory(Edges edges, CascadingDrain cascades): base(edges)
        {
            _cascades = cascades;
        }

        protected override IEnumerable<double> GetTs()
        {
            _cascadePoints = new HashSet<double>();
            // With StepNumber 4, this adds t = 0.25, 0.5 and 0.75. A null cascade, or a StepNumber
            // of 1 or less, adds no points, so every segment stays at step 0.
            if (_cascades != null && _cascades.StepNumber > 0)
            {
                for (var i = 1; i < _cascades.StepNumber; i++)
                {
                    _cascadePoints.Add(i / (double) _cascades.StepNumber);
                }
            }
            return base.GetTs().Concat(_cascadePoints);
        }

        protected override Segment CreateSegment(
            Tuple<SegmentPoint, SegmentPoint> start, Tuple<SegmentPoint, SegmentPoint> end, double t)
        {
            // The segment takes the current step before any increment. When t is a cascade point,
            // only the segments created after it move to the next step.
            var segment = new DrainSegment(start, end, _step);
            if (_cascadePoints.Contains(t))
                _step++;
            return segment;
        }
    }
}
