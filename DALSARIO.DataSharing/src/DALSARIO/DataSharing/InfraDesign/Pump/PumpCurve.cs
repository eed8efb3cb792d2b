/*
 * Models a pump curve that maps head difference to discharge. The constructor sorts the points by
 * X and checks that X values are distinct and that Y falls strictly as X rises. For one or three
 * points it fits y = A + B·x^C; other counts use a linear interpolator from Y to X, which the
 * Points setter rebuilds whenever the list is replaced. Any failure while fitting is caught and
 * leaves IsValid false, which ComputeDischarge checks before answering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathNet.Numerics.Interpolation;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.DataSharing.InfraDesign.Pump
{
    public class PumpCurve : IMESSerialize, IEnumerable<PointD>
    {
        private class PointReverseComparison : IComparer<PointD>
        {
            public static PointReverseComparison Create()
            {
                return new PointReverseComparison();
            }

            /// <summary>
            /// Compares by Y only, in ascending order; X is ignored, so points with equal heads
            /// compare as 0.
            /// </summary>
            public int Compare(PointD x, PointD y)
            {
                if (y.Y < x.Y)
                    return 1;
                if (y.Y > x.Y)
                    return -1;
                return 0;
            }
        }

        #region private fields and properties

        private const int Version1 = 1;
        private const int Version = Version1;

        /// <summary>
        /// Points that describe the pump curve.
        /// Setting them also rebuilds the interpolator.
        /// </summary>
        private List<PointD> _points;

        private List<PointD> Points
        {
            get { return _points; }
            set
            {
                _points = value;
                var sortedPoints = new List<PointD>(_points);
                // List is sorted by ascending vertical value
                sortedPoints.Sort(PointReverseComparison.Create());

                // Create interpolator
                if (sortedPoints.Count >= 2)
                {
                    // Y values serve as the interpolation abscissae and X values as results, so
                    // the interpolator turns a head into a discharge. With fewer than two points
                    // none is built.
                    _interpolator = LinearSpline.Interpolate(sortedPoints.Select(pt => pt.Y), sortedPoints.Select(pt => pt.X));
                }
            }
        }

        private IInterpolation _interpolator;

        #endregion

        #region public constructors

        public PumpCurve()
            :this(new List<PointD>())
        {
        }

        public PumpCurve(List<PointD> pts)
        {
            Points = new List<PointD>(pts);
            Points.Sort((kv1, kv2) => kv1.X.CompareTo(kv2.X));

            try
            {
                // Example: (0,40), (10,30), (20,0) passes because the X values differ and the Y
                // sequence 40, 30, 0 equals its distinct values sorted descending. A repeated or
                // rising Y fails.
                IsValid = Points.Select(p => p.X).Distinct().Count() == Points.Count && Points.Select(p => p.Y).SequenceEqual(Points.Select(p => p.Y).Distinct().OrderByDescending(p => p));

                if (IsValid)
                {
                    if (Points.Count == 1)
                    {
                        // Derive two more points from the single one provided
                        var pt1 = Points.Single();
                        // A single point (10,30) becomes (0,40), (10,30), (20,0): the
                        // zero-discharge head is four thirds of the given head, and the zero-head
                        // discharge is twice the given one.
                        var pt2 = new PointD(0, pt1.Y * 4 / 3d);
                        var pt3 = new PointD(2 * pt1.X, 0);
                        ComputeGraph(pt2, pt1, pt3);
                    }
                    else if (!IsInterpolated)
                    {
                        ComputeGraph(Points[0], Points[1], Points[2]);
                    }
                }
            }
            catch
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// The source's points go through the main constructor, which copies the list, so the two
        /// curves do not share it.
        /// </summary>
        public PumpCurve(PumpCurve pumpCurve)
            : this(pumpCurve.Points)
        {
        }

        private void ComputeGraph(PointD zero, PointD one, PointD two)
        {
            var ptZero = zero.Y;
            var ptOne = one.Y;
            var ptTwo = two.Y;

            var x0 = zero.X;
            var x1 = one.X;
            var x2 = two.X;

            // Requires a positive first head, strictly falling heads, a positive x1 and an x2
            // above x1; otherwise it throws for the constructor to catch.
            if (ptZero < 0.000001 || ptZero - ptOne < 0.000001 || ptOne - ptTwo < 0.000001 || x1 < 0.000001 || x2 - x1 < 0.000001)
                throw new Exception();

            A = ptZero;

            // Repeats until A changes by less than 1% relative; with x0 = 0 the term B·x0^C is
            // zero, so the first pass already ends. Tracing (0,40), (10,30), (20,0): d10 = 10, d20
            // = 40, C = ln4/ln2 = 2, B = -10/100 = -0.1, A = 40.
            while (true)
            {
                var d10 = A - ptOne;
                var d20 = A - ptTwo;

                C = Math.Log(d20 / d10) / Math.Log(x2 / x1);

                if (C <= 0 || C > 20d)
                    throw new Exception();

                B = -d10 / Math.Pow(x1, C);

                if (B > 0)
                    throw new Exception();

                var a = ptZero - B * Math.Pow(x0, C);

                if (Math.Abs(a - A) < Math.Abs(a) * 0.01)
                    break;

                A = a;
            }
        }

        #endregion

        /// <summary>
        /// Compute discharge according to to this pump-elevation graph and head difference.
        /// Graphs with one or three points use the fitted curve, others are interpolated.
        /// </summary>
        /// <param name="y">Height difference in 'm'.</param>
        /// <returns>Computed discharge rate in 'l\s'.</returns>
        public double ComputeDischarge(double y)
        {
            if (!IsValid || IsEmpty)
                throw new InvalidOperationException();
            if (IsInterpolated)
            {
                return _interpolator.Interpolate(y);
            }
            else
            {
                // Inverts y = A + B·x^C; for the traced curve, y = 30 gives ((30-40)/-0.1)^(1/2) =
                // 10.
                return Math.Pow((y - A) / B, 1d / C);
            }
        }

        #region public properties

        /// <summary>
        /// If returned value is false, discharge can't be computed.
        /// </summary>
        public bool IsValid { get; private set; }

        public bool IsEmpty
        {
            get
            {
                return !Points.Any();
            }
        }

        public bool IsInterpolated
        {
            // Zero, two, or four or more points count as interpolated; an empty curve is rejected
            // earlier by IsEmpty.
            get { return Points.Count != 1 && Points.Count != 3; }
        }

        public double A { get; private set; }

        public double B { get; private set; }

        public double C { get; private set; }

        #endregion

        #region interface implementation

        /// <summary>
        /// Stores the fitted coefficients and validity, so loading does not refit them.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            writer.Write(Points.Count);
            foreach (var pt in Points)
            {
                writer.Write(pt.X);
                writer.Write(pt.Y);
            }
            writer.Write(A);
            writer.Write(B);
            writer.Write(C);
            writer.Write(IsValid);
        }

        public void Deserialize(BinaryReader reader)
        {
            var readVer = reader.ReadInt32();
            if (readVer == Version1)
                Deserialize1(reader);
            else
                throw new FormatException("Unable to detect serialized version");
        }

        private void Deserialize1(BinaryReader reader)
        {
            var numPoints = reader.ReadInt32();
            var pts = new List<PointD>();
            for (var i = 0; i < numPoints; i++)
            {
                var pt = new PointD(reader.ReadDouble(), reader.ReadDouble());
                pts.Add(pt);
            }
            // Assigning Points rebuilds the interpolator; the points keep the stored order, which
            // is ascending X when they were written by a constructed curve.
            Points = pts;

            A = reader.ReadDouble();
            B = reader.ReadDouble();
            C = reader.ReadDouble();

            IsValid = reader.ReadBoolean();
        }

        #endregion

        /// <summary>
        /// Yields points in their stored order, which is ascending X after construction.
        /// </summary>
        public IEnumerator<PointD> GetEnumerator()
        {
            return Points.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Points.GetEnumerator();
        }
    }
}
