using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.RenviTra.Report.VerticalDetailing;

namespace DALSARIO.RenviTra.Report.Tests
{
    /// <summary>
    /// A 200 m road for the long section, as the road data hands it to the report: VIPs at 0, 100
    /// and 200 (100, 104, 102), grades of +4% and -2% joined by a 40 m crest curve, one horizontal
    /// curve, ground sampled every 20 m and a left crossfall going from -2.5% to +2.5%.
    /// </summary>
    internal class TestRoad : IRoadString
    {
        /// <summary>
        /// Elevations at the VIPs give the +4% and -2% legs: (104 - 100) / 100 and (102 - 104) /
        /// 100.
        /// </summary>
        private readonly VertPoint[] _vips = { new VertPoint("P1", 0, 100), new VertPoint("P2", 100, 104), new VertPoint("P3", 200, 102) };

        public string Mark => "R1";
        public bool IsClosed => false;
        public bool CanDoVerticalDetailing => true;
        public double Length => 200;
        public int GroundValueInterval => 20;
        /// <summary>
        /// Ground rises 0.01 m per metre, from 99.0 at the start to 101.0 at the end.
        /// </summary>
        public double GetGroundLevel(double chainage) => 99 + chainage / 100;
        public double GetElevation(double chainage) => ProfileAt(chainage);
        /// <summary>
        /// Earthworks sit 0.5 m below the finished level.
        /// </summary>
        public double GetEarthWorksLevel(double chainage) => ProfileAt(chainage) - 0.5;
        public double GetOffsetChainage(double chainage) => chainage;
        public int? GetDesignSpeed(double chainage) => 60;

        public ISuperElevation SuperElevations { get; } = new SuperElevation();
        public IEnumerable<IHorzCurve> HorzCurves => new[] { new HorzCurve() };
        public IEnumerable<IHorzLine> HorzLines => new[] { new HorzLine(100), new HorzLine(100) };
        /// <summary>
        /// The VPC at 80 and the VPT at 120 centre the 40 m curve on the VIP at 100. Its grades
        /// match the legs.
        /// </summary>
        public IEnumerable<IVertCurve> VertCurves => new[] { new VertCurve(_vips[1], 80, 120, 4, -2) };
        public IEnumerable<IVertLine> VertLines => new[] { new VertLine(_vips[0], _vips[1]), new VertLine(_vips[1], _vips[2]) };
        public IEnumerable<IVertPoint> VertPoints => _vips;

        public IEnumerable<double> GetChainages() => new[] { 0.0, 200.0 };
        /// <summary>
        /// 11 samples from 0 to 200 in steps of 20, matching GroundValueInterval.
        /// </summary>
        public IEnumerable<double> GetGroundLevels() => Enumerable.Range(0, 11).Select(i => GetGroundLevel(i * 20.0));
        /// <summary>
        /// The design profile is sampled every 10 m, which gives 21 points.
        /// </summary>
        public List<PointD> GetGeometryVert() => Enumerable.Range(0, 21).Select(i => new PointD(i * 10.0, ProfileAt(i * 10.0))).ToList();
        public List<PointD> GetLeftCWGeometry() => null;
        public List<PointD> GetRightCWGeometry() => null;

        /// <summary>
        /// Straight grades apply outside 80–120 and the parabola inside. Both give 103.2 at 80 and
        /// 103.6 at 120, so the profile has no step.
        /// </summary>
        private double ProfileAt(double ch) => ch <= 80 || ch >= 120
            ? (ch <= 100 ? 100 + 0.04 * ch : 104 - 0.02 * (ch - 100))
            : VertCurves.First().GetElevationOnCurve(ch);

        internal class VertPoint : IVertPoint
        {
            public VertPoint(string mark, double ch, double elev) { Mark = mark; Chainage = ch; Elevation = elev; }
            public string Mark { get; }
            public double Chainage { get; }
            public double Elevation { get; }
            public PointD ToPointD() => new PointD(Chainage, Elevation);
        }

        internal class VertLine : IVertLine
        {
            public VertLine(IVertPoint first, IVertPoint second) { FirstPoint = first; SecondPoint = second; }
            public IVertPoint FirstPoint { get; }
            public IVertPoint SecondPoint { get; }
            public double Length => SecondPoint.Chainage - FirstPoint.Chainage;
            /// <summary>
            /// Grade in percent: (104 - 100) / 100 × 100 = 4.
            /// </summary>
            public double Grade => (SecondPoint.Elevation - FirstPoint.Elevation) / Length * 100;
            public LineD ToLineD() => new LineD(FirstPoint.ToPointD(), SecondPoint.ToPointD());
        }

        internal class VertCurve : IVertCurve
        {
            public VertCurve(IVertPoint pvi, double vpc, double vpt, double gIn, double gOut)
            { PVI2 = pvi; VPC = vpc; VPT = vpt; InitialGrade = gIn; FinalGrade = gOut; }
            public double VPC { get; }
            public double VPT { get; }
            public double InitialGrade { get; }
            public double FinalGrade { get; }
            public IVertPoint PVI2 { get; }
            /// <summary>
            /// The grade falls from 4 to -2, so this curve is a crest.
            /// </summary>
            public bool IsSag => FinalGrade > InitialGrade;
            public double VCL => VPT - VPC;
            /// <summary>
            /// Length per percent of grade change: 40 / 6 ≈ 6.67. Equal grades would give infinity.
            /// </summary>
            public double K => VCL / Math.Abs(FinalGrade - InitialGrade);
            /// <summary>
            /// 6 × 40 / 800 = 0.3 m, the drop of the curve below the VIP.
            /// </summary>
            public double MidOrdinate => Math.Abs(FinalGrade - InitialGrade) * VCL / 800;

            public double GetElevationOnCurve(double chainage)
            {
                double x = chainage - VPC;
                // Back-projects from the VIP along the incoming grade: 104 - 0.04 × 20 = 103.2.
                double startElev = PVI2.Elevation - InitialGrade / 100 * (PVI2.Chainage - VPC);
                // Parabola with its slope going from gIn to gOut over VCL. At x = 20: 103.2 + 0.8
                // - 0.3 = 103.7.
                return startElev + InitialGrade / 100 * x + (FinalGrade - InitialGrade) / 100 / (2 * VCL) * x * x;
            }
        }

        private class HorzCurve : IHorzCurve
        {
            public double IPLengthIn => 100;
            public double TangentLengthIn => 30;
            public double TangentLengthOut => 30;
            public bool IsLeftTurning => false;
            public double SpiralLengthIn => 10;
            public double SpiralLengthOut => 10;
            public double ArcLength => 40;
            public double Radius => 150;
        }

        private class HorzLine : IHorzLine
        {
            public HorzLine(double length) { Length = length; }
            public double Length { get; }
        }

        private class SuperElevation : ISuperElevation
        {
            public IList<ISuperElevationItem> GetData(RoadOffsetDir dir, SuperElevationEntry type, bool trim = true)
            {
                // Only the left carriageway has crossfall. Right and shoulder requests return
                // empty lists, not null.
                if (dir == RoadOffsetDir.Right || type == SuperElevationEntry.Shoulder) return new List<ISuperElevationItem>();
                // Held at -2.5% to CH 70, then turns to +2.5% by CH 80.
                return new List<ISuperElevationItem> { new Item(0, -0.025), new Item(70, -0.025), new Item(80, 0.025), new Item(200, 0.025) };
            }
        }

        private class Item : ISuperElevationItem
        {
            public Item(double ch, double superE) { Chainage = ch; SuperE = superE; }
            public double SuperE { get; }
            public double Chainage { get; }
            public SuperEType Type => SuperEType.NC;
        }
    }

    internal class Formatter : IChainageFormatter
    {
        /// <summary>
        /// Three decimals, so 100 formats as "CH 100.000".
        /// </summary>
        public string Format(double chainage) => "CH " + chainage.ToString("0.000");
    }
}
