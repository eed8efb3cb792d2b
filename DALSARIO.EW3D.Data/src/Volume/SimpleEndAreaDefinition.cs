/*
 * Defines an end area as a reference line swept sideways by Extent and cut by parallel lines every
 * Interval. It exposes the area's rectangular bounds, edits of the line, and the persisted
 * settings. GetSegments yields the strips between successive parallel lines, which GetCutlines
 * turns into numbered cut lines. Any change inside PlotterSettings is relayed as a change of
 * PlotSettingsMonitor, a property that carries no value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using static DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class SimpleEndAreaDefinition : ObservableObject, IEndAreaDefinition, IMESSerializable, IPolygonEntity
    {
        public SimpleEndAreaDefinition()
        {
            this.PlotterSettings = new CutSectPlotterSettings();
            // PlotterSettings is get-only and Deserialize fills it in place, so this subscription
            // stays attached for the object's whole life.
            this.PlotterSettings.PropertyChanged += OnPlotterChanged;
        }

        private void OnPlotterChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(PlotSettingsMonitor));
        }
        
        public CutSectPlotterSettings PlotterSettings { get; }

        /// <summary>
        /// Always null. It exists only to be named in PropertyChanged when the plotter settings
        /// change.
        /// </summary>
        public object PlotSettingsMonitor => null;

        public string Mark
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public LineD ReferenceLine 
        {
            get=>this.Get<LineD>();
            set => this.Set(value);
        }

        public void Reverse() => this.ReferenceLine = this.ReferenceLine.Reverse();
        /// <summary>
        /// Keeps the start point and moves the end along the line's direction. Length 10 with
        /// dLength 5 gives length 15, and a negative value shortens the line.
        /// </summary>
        public void Extend(double dLength)
        {
            var line = this.ReferenceLine;

            var unit = line.UnitVector();
            var newLength = line.Length + dLength;
            this.ReferenceLine = new LineD(line.StartPoint, line.StartPoint+unit*newLength);
        }

        public double Interval
        {
            get=>this.Get<double>();
            set => this.Set(value);
        }

        public double Extent
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public bool IncludeCurveCorrection => false;
        /// <summary>
        /// The four corners are the line's two ends and the two points offset perpendicular by
        /// Extent, ordered counter-clockwise.
        /// </summary>
        public PolygonD Bounds => new PolygonD(new List<PointD>
            {
                this.ReferenceLine.StartPoint,
                this.ReferenceLine.EndPoint,
                this.ReferenceLine.GetPerpPoint(this.Extent, 1),
                this.ReferenceLine.GetPerpPoint(this.Extent, 0)
            }).ReturnCounterClockWise();

        public void Translate(PointD offset)
        {
            this.ReferenceLine = this.ReferenceLine.Translate(offset);
        }

        PolygonD IPolygonEntity.Shape => this.Bounds;
        /// <summary>
        /// Offsets run Interval, 2·Interval and so on while they do not exceed |Extent|, on the
        /// side given by Extent's sign. Interval 5 with Extent -12 gives lines at -5 and -10 and
        /// two segments, leaving the last 2 uncovered. Extent 0 gives no segments.
        /// </summary>
        public IEnumerable<EndAreaSegment> GetSegments()
        {
            
            var curr = this.Interval;
            var prevLine = this.ReferenceLine;
            while(curr <= System.Math.Abs(this.Extent))
            {
                var line = this.ReferenceLine.ParallelLine(curr*System.Math.Sign(this.Extent));
                yield return new EndAreaSegment(prevLine, line, this.Interval);
                curr+=this.Interval;
                prevLine=line;
            }
        }

        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Mark);
            LegacySerialization.Write(writer, this.ReferenceLine);
            writer.Write(this.Interval);
            writer.Write(this.Extent);
            writer.Write(this.PlotterSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Mark = reader.ReadString();
            this.ReferenceLine = LegacySerialization.Read<LineD>(reader);
            this.Interval = reader.ReadDouble();
            this.Extent = reader.ReadDouble();
            
            // Version 1 streams lack plotter settings, so they keep their constructed values.
            if (version <= 1) return;
            reader.ReadObject(this.PlotterSettings);
        }
    }
}
