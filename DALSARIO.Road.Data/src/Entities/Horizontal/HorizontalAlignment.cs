using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Parameters.Design;
using System;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    /// <summary>
    /// A horizontal alignment
    /// </summary>
    public class HorizontalAlignment : Alignment<HorizontalPoint, HorizontalLine, HorizontalCurve>
    {
        private DesignParams _params;
        /// <summary>
        /// Setting this pushes the parameters into every existing curve and line. Lines and curves
        /// created later get them from CreateLine and CreateCurve instead.
        /// </summary>
        public DesignParams Design
        {
            get => _params;
            set
            {
                _params = value;
                foreach (var item in Curves)
                {
                    item.CurveStandardValues.DesignParam = value;
                }
                foreach (var item in Lines)
                {
                    item.RoadStandardValues.DesignParam = value;
                }
            }
        }
        /// <summary>
        /// Default crossfall provider
        /// </summary>
        public ICrossfallProvider DefaultCrossfallProvider { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalAlignment" /> class.
        /// </summary>
        public HorizontalAlignment() : base(false)
        {
            // Marks are recomputed on every point change and when IsClosed toggles, so automatic
            // labels follow their positions.
            ((System.Collections.Specialized.INotifyCollectionChanged)Points).CollectionChanged += OnPointsChanged;

            PropertyChanged += (o, e) => { if (e.PropertyName == nameof(IsClosed)) OnPointsChanged(o, e); };
        }
        private void OnPointsChanged(object sender, EventArgs e)
        {
            // An alignment with fewer than three points cannot be closed, so it is reopened first.
            // The marks below then use the corrected state.
            if (Points.Count < 3 && IsClosed)
                IsClosed = false;

            if (Points.Count == 0)
                return;
            HorizontalPoint pt;
            pt = Points.First();
            if (IsAutoMark(pt))
            {
                pt.Mark = "Start";
                if (IsClosed)
                    pt.Mark += "/End";
            }

            // This loop also labels the last point IP; the block below then replaces that with
            // "End" when the alignment is open. Example: four open points become Start, IP1, IP2,
            // End. Closed, they become Start/End, IP1, IP2, IP3.
            for (int i = 1; i < Points.Count; i++)
            {
                pt = Points[i];
                if (IsAutoMark(pt))
                    pt.Mark = "IP" + i;
            }

            if (Points.Count > 1)
            {
                pt = Points.Last();
                if (!IsClosed && IsAutoMark(pt))
                    pt.Mark = "End";
            }
        }

        /// <summary>
        /// Only marks this class generates (or empty marks) count as automatic, so a mark the user
        /// typed is never overwritten.
        /// </summary>
        private static bool IsAutoMark(HorizontalPoint pt)
        {
            return pt.Mark == null || pt.Mark.Length == 0 || pt.Mark.StartsWith("IP") || pt.Mark == "Start" || pt.Mark == "End" || pt.Mark == "Start/End";
        }

        /// <summary>
        /// Appends a new point to the end of the alignment, optionally including creation of
        /// a connecting line and curve as well.
        /// </summary>
        /// <param name="point">The point to be appended.</param>
        /// <param name="rearEnd">
        /// if set to <c>true</c> then the point is added at the end of the alignment.
        /// Otherwise, it is added to the beginning (in which case any new line/curve will be an incomming one).
        /// </param>
        public void AddPoint(HorizontalPoint point, bool rearEnd)
        {
            AddPoint(point, rearEnd, null, null);
        }
        /// <summary>
        /// Appends a new point to the end of the alignment, optionally including creation of
        /// a connecting line and curve as well.
        /// </summary>
        /// <param name="point">The point to be appended.</param>
        /// <param name="rearEnd">
        /// if set to <c>true</c> then the point is added at the end of the alignment.
        /// Otherwise, it is added to the beginning (in which case any new line/curve will be an incomming one).
        /// </param>
        /// <param name="line">  If not <c>null</c>, then a new connecting line is added between the two points.</param>
        /// <param name="curve">If not <c>null</c>, then a new connecting curve is added between the two points.</param>
        public void AddPoint(HorizontalPoint point, bool rearEnd, HorizontalLine line, HorizontalCurve curve)
        {
            // At the rear end the line connects to the previous last point, so it becomes the
            // incoming line. At the front it becomes the outgoing line.
            AddPoint(point, rearEnd ? Points.Count : 0, rearEnd ? line : null, rearEnd ? null : line, curve);
        }

        /// <summary>
        /// Inserts a new point into the alignment, without creating a connecting line or a curve.
        /// </summary>
        /// <param name="point">The point to be inserted.</param>
        /// <param name="index">The index at which it is to be inserted.</param>
        /// <exception cref="ArgumentOutOfRangeException">If the point index is out of range.</exception>
        public void InsertPoint(HorizontalPoint point, int index)
        {
            InsertPoint(point, index, null, null, null);
        }

        /// <summary>
        /// Inserts a new point into the alignment, creating the requested connecting line and/or curve.
        /// </summary>
        /// <param name="point">The point to be inserted.</param>
        /// <param name="lineIn">
        /// If not <c>null</c>, then a connection will be created between this new point
        /// and the preceding one. Otherwise, no pre-existing connections are affected.
        /// </param>
        /// <param name="curve">
        /// If not <c>null</c>, then a curve will be created inbetween the preceding and this point.
        /// </param>
        /// <param name="lineOut">
        /// If not <c>null</c>, then a connection will be created between this new point
        /// and the following one. Otherwise, no pre-existing connections are affected.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void InsertPoint(HorizontalPoint point, int index, HorizontalLine lineIn, HorizontalCurve curve, HorizontalLine lineOut)
        {
            // Count is allowed, which appends the point at the end.
            if (index < 0 || index > Points.Count)
            {
                throw new ArgumentOutOfRangeException("Index must be within the list");
            }
            if (Points.Contains(point))
            {
                throw new InvalidOperationException("Alignment already contains this point");
            }
            AddPoint(point, index, lineIn, lineOut, curve);
        }

        protected override HorizontalLine CreateLine(params HorizontalLine[] references)
        {
            var newLine = new HorizontalLine();
            // A new line copies the crossfall, speed and standards of the first reference so that
            // adjacent lines match.
            if (references.Any())
            {
                var currentLine = references[0];
                newLine.Crossfall.Left = currentLine.Crossfall.Left;
                newLine.Crossfall.Right = currentLine.Crossfall.Right;

                newLine.DesignSpeed = currentLine.DesignSpeed;

                newLine.RoadStandardValues.Category = currentLine.RoadStandardValues.Category;
                newLine.RoadStandardValues.DesignStandardID = currentLine.RoadStandardValues.DesignStandardID;
                newLine.RoadStandardValues.LocationType = currentLine.RoadStandardValues.LocationType;
                newLine.RoadStandardValues.TerrainType = currentLine.RoadStandardValues.TerrainType;
                newLine.RoadStandardValues.DesignParam = references[0].RoadStandardValues.DesignParam;
            }
            else
            {
                // The default slope is a percentage turned into a negative fraction, e.g. 2.5
                // becomes -0.025. Without a provider the crossfall is 0.
                newLine.Crossfall.Left = newLine.Crossfall.Right = (-DefaultCrossfallProvider?.DefaultCrossSlope ?? 0) / 100;
                newLine.RoadStandardValues.DesignParam = Design;
            }

            return newLine;
        }

        protected override HorizontalCurve CreateCurve(params HorizontalCurve[] references)
        {
            var curve = new HorizontalCurve();
            // DesignParam must be set before the standard lengths below are read, because they are
            // derived from it.
            curve.CurveStandardValues.DesignParam = Design;
            // initialize to the standard minimum spiral runoff length
            curve.SpiralIn.SpiralRunoffLength = curve.CurveStandardValues.MinLengthRunoffSpiralCurve;
            curve.SpiralOut.SpiralRunoffLength = curve.CurveStandardValues.MinLengthRunoffSpiralCurve;
            // initialize to the suggested runoff length
            curve.SpiralIn.UserDefineRunoutLength = curve.CurveStandardValues.SuggestedRunoutLength;
            curve.SpiralOut.UserDefineRunoutLength = curve.CurveStandardValues.SuggestedRunoutLength;
            return curve;
        }
    }
}
