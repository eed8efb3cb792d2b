using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class EndAreaDefinition : ObservableObject, IEndAreaDefinition, IMESSerializable
    {
        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// The ordering of segments defines the outline; Bounds walks it forward on end points and
        /// backward on start points.
        /// </summary>
        public List<EndAreaSegment> Segments { get; } = new List<EndAreaSegment>();

        public EndAreaDefinition()
        {
            PlotterSettings = new CutSectPlotterSettings();
        }

        public CutSectPlotterSettings PlotterSettings { get; }

        public bool IncludeCurveCorrection { get; set; }

        /// <summary>
        /// The bounds defined by the current Segments
        /// Note: this will also close the bounds to turn the given information into a polygon
        /// </summary>
        public PolygonD Bounds
        {
            get
            {
                var points = new List<PointD>(); // The points for building the polygon
                var lines = new List<LineD>();
                if (!Segments.Any())
                    return new PolygonD(); // No points to return

                // The first segment's From line starts the chain, and each segment's To line
                // follows it, so n segments give n + 1 lines.
                lines.Add(Segments.First().From.Line);
                lines.AddRange(Segments.Select(s => s.To).Select(co => co.Line)); // Closest to NSE (right)
                foreach (var line in lines)
                    points.Add(line.EndPoint);
                foreach (var line in lines.Reverse<LineD>())
                    points.Add(line.StartPoint);
                
                var polygon = new PolygonD(points);  // Convert the closed points back into a polygon
                // The polygon is normalised to counter-clockwise winding whatever the segment
                // direction.
                return polygon.ReturnCounterClockWise();
            }
        }

        public double Interval
        {
            get => Get<double>();
            set => Set(value);
        }

        public IEnumerable<EndAreaSegment> GetSegments()
        {
            return Segments;
        }

        public void Translate(PointD signleOffset)
        {
        }

        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(Segments);
            // Interval and PlotterSettings are not written, so they return to their defaults after
            // loading.
            writer.Write(IncludeCurveCorrection);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            reader.ReadListIntoCollection(Segments);
            IncludeCurveCorrection = reader.ReadBoolean();
            // The stored flag is still read to keep the stream aligned, but the loaded value is
            // always false.
            IncludeCurveCorrection = false; // In the editor version and prior we set this to false here
        }
    }
}
