/*
 * Works out, at one end point shared by several connected lines, which neighbouring line pairs
 * with the current line and which slope rays to cast from that point. The constructor fixes the
 * current line through LineIndexRef and picks the second line by angle, and the oriented-line
 * properties make both lines start at the end point. ConstructRays reads the angle between the
 * pair and both lines' cut/fill settings and sets SlantedVector and IncludeNormalVector.
 * IncludeNormalTolerance and SnapToPlatformAngleR must be set before ConstructRays, and
 * SlantedVector and IncludeNormalVector read only after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms {
    /// <summary>
    /// The computation of the vector from a given end point
    /// </summary>
    internal class EndPointComputation {

        /// <summary>
        /// Positions into both ConnectedLines and CutFillInfos, so those two lists must be
        /// parallel.
        /// </summary>
        private readonly int _firstIdx;
        private readonly int _secondIdx;

        public List<ConnectedLine> ConnectedLines { get; private set; }

        /// <summary>
        /// The end point need the vector.
        /// </summary>
        public PointD EndPoint { get; private set; }

        public List<CutFillRatio> CutFillInfos { get; private set; }
        
        /// <summary>
        /// Maps positions to caller line indices; CurrLineIndex must occur in it, otherwise
        /// _firstIdx is -1 and every line lookup throws.
        /// </summary>
        public List<int> LineIndexRef { get; private set; }
        public int CurrLineIndex { get; private set; }

        public CutFillRatio OtherCutFillInfo {
            get {
                return this.CutFillInfos[_secondIdx];
            }
        }

        public CutFillRatio CurrCutFillInfo {
            get {
                return this.CutFillInfos[_firstIdx];
            }
        }

        public int OtherLineIndex {
            get {
                return LineIndexRef[_secondIdx];
            }
        }
        
        /// <summary>
        /// Returns the line unchanged if it is flagged as connected by its start point or already
        /// starts at pt, otherwise reverses it so it starts at pt; the flag wins even when the
        /// start point differs from pt.
        /// </summary>
        private static LineD OrientedLines(ConnectedLine l1, PointD pt) {
            if (l1.IsConnectedByStartPoint == true) {
                return l1.Line;
            }
            else if (l1.Line.StartPoint == pt) {
                return l1.Line;
            }
            else {
                return l1.Line.Reverse();
            }
        }

        public LineD CurrLine {
            get {
                return this.FirstLine;
            }
        }

        public LineD OtherLine {
            get {
                return this.SecondLine;
            }
        }
        
        public LineD FirstLine {
            get {
                return OrientedLines(ConnectedLines[_firstIdx], this.EndPoint);
            }
        }

        public LineD FirstLineNotOriented {
            get {
                return ConnectedLines[_firstIdx].Line;
            }
        }
        public LineD SecondLineNotOriented {
            get {
                return ConnectedLines[_secondIdx].Line;
            }
        }
        public LineD SecondLine {
            get {
                return OrientedLines(ConnectedLines[_secondIdx], this.EndPoint);
            }
        }
        /// <summary>
        /// Uses identity references 0..n-1, so currIndex is directly a position in connectedLines.
        /// </summary>
        public EndPointComputation(PointD endPt, List<ConnectedLine> connectedLines, List<CutFillRatio> cutFillRatios, int currIndex)
            : this(endPt, Enumerable.Range(0, connectedLines.Count).ToList(), connectedLines, cutFillRatios, currIndex) {
        }

        public EndPointComputation(PointD endPt, List<int> lineIndexRef, List<ConnectedLine> connectedLines, List<CutFillRatio> cutFillInfos, int currLineIndex) {
            this.EndPoint = endPt;
            this.ConnectedLines = connectedLines;
            this.CutFillInfos = cutFillInfos;
            this.LineIndexRef = lineIndexRef;
            this.CurrLineIndex = currLineIndex;
            this._firstIdx = LineIndexRef.IndexOf(CurrLineIndex);

            bool flipLine = FirstLineNotOriented.EndPoint != endPt; // If end point is not the end of first line
            var remainingVectors = connectedLines.Except(new ConnectedLine[] { connectedLines[_firstIdx] });
            // Ranks each other line by ExactAngle from it to the current line, both oriented from
            // the end point, in [0, 2π); with flipLine the smallest angle wins, otherwise the
            // largest.
            Func<ConnectedLine, double> metrics = (l) => {
                return ExactAngle(OrientedLines(l, this.EndPoint), OrientedLines(connectedLines[_firstIdx], this.EndPoint));
            };
            ConnectedLine second;
            if (flipLine) {
                second = remainingVectors.MinBy(metrics);
            }
            else {
                second = remainingVectors.MaxBy(metrics);
            }
            // This is a position in connectedLines; OtherLineIndex turns it into a value from
            // LineIndexRef.
            this._secondIdx = connectedLines.IndexOf(second);
            this.IncludeNormalTolerance = 0.0;
        }

        /// <summary>
        /// True when either line has AutoSlope.No or their slope directions differ; ConstructRays
        /// then uses the other line's direction rather than the averaged normal.
        /// </summary>
        public bool IsIndependentCase {
            get {
                if (CurrCutFillInfo.AutoSlope == AutoSlope.No || OtherCutFillInfo.AutoSlope == AutoSlope.No)
                    return true;
                if (CurrCutFillInfo.SlopeDirection != OtherCutFillInfo.SlopeDirection)
                    return true; // must be independent
                return false;
            }
        }

        public double IncludeNormalTolerance { get; set; }

        public double SnapToPlatformAngleR { get; set; }

        public PointD? SlantedVector { get; private set; }

        public bool IncludeNormalVector { get; private set; }

        /// <summary>
        /// Adds the two normals and scales the sum to length 1, giving the direction halfway
        /// between them; the normals must not be opposite, since their sum would then have zero
        /// length.
        /// </summary>
        internal static PointD FindMiddleUnitVector(LineD firstLine, LineD secondLine) {
            var firstNormal = firstLine.NormalVector;
            var secondNormal = secondLine.NormalVector;
            var result = firstNormal + secondNormal;
            return result / PointD.Norm(result); // Unitize
        }

        /// <summary>
        /// With the defaults (IncludeNormalTolerance 0, SnapToPlatformAngleR 0) the middle
        /// independent branch never runs, because no angle is both at least π/2 and below π/2.
        /// </summary>
        public void ConstructRays() {
            var angle = this.AngleBetweenLines;
            if (IsIndependentCase) {
                if (angle < Math.PI / 2.0) {
                    this.SlantedVector = this.OtherLine.UnitVector();
                    this.IncludeNormalVector = false;
                }
                else if (angle < (Math.PI / 2.0 + SnapToPlatformAngleR)) {
                    this.SlantedVector = this.OtherLine.UnitVector();
                    if (angle > (Math.PI * (1 + this.IncludeNormalTolerance) / 2.0)) {
                        this.IncludeNormalVector = true;
                    }
                }
                else {
                    // SlantedVector is left as it was, which is null unless an earlier call set
                    // it.
                    this.IncludeNormalVector = true;
                }
            }
            else {
                var slantedUnit = FindMiddleUnitVector(FirstLineNotOriented, SecondLineNotOriented);
                // For example, with tolerance 0 an angle of 3π/2 is not below π, so the normal is
                // included along with the middle vector.
                if (angle < Math.PI * (1 + this.IncludeNormalTolerance)) {
                    this.SlantedVector = slantedUnit;
                    this.IncludeNormalVector = false;
                }
                else {
                    this.SlantedVector = slantedUnit;
                    this.IncludeNormalVector = true;
                }
            }
        }
        /// <summary>
        /// Angle from the first to the second oriented line, replaced by 2π minus it when the end
        /// point is not the first line's end; for example π/3 becomes 5π/3.
        /// </summary>
        public double AngleBetweenLines {
            get {
                bool flipLine = FirstLineNotOriented.EndPoint != EndPoint; // If end point is not the end of first line
                var angle = ExactAngle(FirstLine, SecondLine);
                if (flipLine){
                    angle = 2 * Math.PI - angle;
                }
                return angle;
            }
        }

        /// <summary>
        /// Measures the angle from one to a line through one's start point in other's direction,
        /// inside Epsilon.WithValue(1e-20); negative results are raised by 2π, so -π/2 becomes
        /// 3π/2.
        /// </summary>
        private double ExactAngle(LineD one, LineD other) {
            double angle = Epsilon.WithValue(1e-20, () => {
                return LineD.Angle(one, new LineD(one.StartPoint, one.StartPoint + other.UnitVector()));
            });
            if (angle < 0) {
                angle = (2 * Math.PI) + angle;
            }
            return angle;
        } 
    }
}
