/*
 * Splits a road into consecutive chainage segments, each at most BreakInterval long, one segment
 * per vertical detailing drawing. Every segment starts with an empty scale.
 */
using System.Collections.Generic;
using System;
using DALSARIO.Geometry;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class RoadVerticalSegments
    {
        public List<VerticalDetailingSegmentInfo> VerticalSegments { get; }

        public RoadVerticalSegments()
        {
            VerticalSegments = new List<VerticalDetailingSegmentInfo>();
        }

        public static RoadVerticalSegments Create(IRoadString selection, VertDetailingSettings Settings)
        {
            var model = new RoadVerticalSegments();
            var roadLength = selection.Length;
            // A BreakInterval of zero yields a single segment covering the whole road.
            var interval = Settings.BreakInterval == 0 ? roadLength : Settings.BreakInterval;
            // For example, a length of 250 with an interval of 100 gives 3 segments: 0–100,
            // 100–200 and 200–250.
            var totalDrawingCount = (int)Math.Ceiling(roadLength / interval);
            for (int i = 0; i < totalDrawingCount; i++)
            {
                var startCH = i * interval;
                // The clamp to the road length shortens only the final segment.
                var endCH = Math.Min(selection.Length, (i + 1) * interval);
                model.VerticalSegments.Add(new VerticalDetailingSegmentInfo(startCH, endCH, PointD.Empty));
            }
            return model;
        }
    }

    public class VerticalDetailingSegmentInfo
    {
        public double StartCH { get; }
        public double EndCH { get; }
        public PointD Scale { get; }

        public VerticalDetailingSegmentInfo(double startCH, double endCH, PointD scale)
        {
            StartCH = startCH;
            EndCH = endCH;
            Scale = scale;
        }
    }
}
