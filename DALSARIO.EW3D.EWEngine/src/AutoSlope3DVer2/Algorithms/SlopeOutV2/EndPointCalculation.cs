/*
 * Computes the slope pointer directions for the start and end corners of one platform edge, and
 * can later swap them or re-project them onto a plane. Calculate builds a short 3D segment at each
 * end of the edge from the first and last cut/fill ranges, then hands each segment to
 * ComputeForEndPtDirection. Slope-out edges take their heights from the retaining-wall Z provider,
 * and other edges take them from the Z finder. ComputeForEndPtDirection reads the point-to-line
 * map, line index table and cut/fill dictionary given to the constructor, lets EndPointComputation
 * build the corner rays, and scales the resulting pointers by corner-angle factors. The results
 * are stored in StartDirection and EndDirection, which Reverse and AdjustToTargetPlane only change
 * meaningfully after Calculate has filled them.
 */
using DALSARIO.Utilities.DataStructures;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
	internal class EndPointCalculation
	{

		/// <summary>
		/// Cut/fill ratio per edge line; a connected line missing from it falls back to the ratio
		/// of the edge being processed.
		/// </summary>
		public Dictionary<LineD, CutFillRatio> LineCutFillDictionary { get; private set; }
        /// <summary>
        /// Lines meeting at each corner point; every edge end passed to ComputeForEndPtDirection
        /// must be a key here, since the indexer throws KeyNotFoundException otherwise.
        /// </summary>
        public Dictionary<PointD, List<ConnectedLine>> PointLineMap { get; private set; }
        public BiDictionary<int, LineD> LineIndexReference { get; private set; }
		public double SnapToPlatformAngleR { get; private set; }
		/// <summary>
		/// Handed to RayPointerDirection for every pointer set, separately from the slope direction
		/// stored in each CutFillRatio.
		/// </summary>
		public DALSARIO.EW3D.EWData.Direction Direction { get; private set; }

        public EndPointCalculation(Dictionary<LineD, CutFillRatio> cutFillDic, 
            Dictionary<PointD, List<ConnectedLine>> pointLineMap, BiDictionary<int, LineD> indexRef,
			double snapAngle, DALSARIO.EW3D.EWData.Direction direction, bool sameSlopePlaneAtPtEnd)
		{
			LineCutFillDictionary = cutFillDic;
            PointLineMap = pointLineMap;
            LineIndexReference = indexRef;
			this.SnapToPlatformAngleR = snapAngle;
			this.Direction = direction;
			this.SlopeSamePlaneAtCornerEnd = sameSlopePlaneAtPtEnd;
		}

        /// <summary>
        /// Key holds the pointers at the edge start and is null when no slanted vector was found;
        /// Value tells whether the corner included the normal vector.
        /// </summary>
        public KeyValuePair<PointersDirection, bool> StartDirection { get; private set; }
        public PointD StartPoint { get; private set; }

        public KeyValuePair<PointersDirection, bool> EndDirection { get; private set; }
        public PointD EndPoint { get; private set; }

        /// <summary>
        /// Swaps the two ends so the edge can be walked the other way; each pointer set is reversed
        /// to match, and a null set stays null.
        /// </summary>
        public void Reverse()
        {
            var theStartDir = this.StartDirection;
            var theStartPt = this.StartPoint;
            this.StartDirection = new KeyValuePair<PointersDirection, bool>(this.EndDirection.Key?.Reverse(), this.EndDirection.Value);
            this.StartPoint = this.EndPoint;
            this.EndDirection = new KeyValuePair<PointersDirection, bool>(theStartDir.Key?.Reverse(), theStartDir.Value);
            this.EndPoint = theStartPt;
        }

        public void Calculate(LineD platformEdge, PointD normal, CutFillRatio platformEdgeCutFill, ILineZValueProvider platformEdgeZValues, 
            int lineIndex, List<CompositePlaneRange> cutFillRanges, AutoSlopeLimitingInfo slopeDesign, IZValueFinder zValueFinder)
        {
            Line3D line3D;
            // The start segment runs from parameter 0 to the end of the first range, e.g. tEnd
            // 0.25 on an edge of length 40 covers its first 10; First throws on an empty range
            // list.
            var t = cutFillRanges.First().tEnd;
            var lastPt = platformEdge.Interpolate(t);
            // Checked before any Z lookup, so a slope-in edge without a Z finder fails here rather
            // than at the FindZ calls below.
            if (zValueFinder == null && platformEdgeCutFill.SlopeDirection == Direction.In)
            {
                throw new NotSupportedException("zValueFinder cannot be null while platform is slope in");
            }
            // Slope-out edges sample the retaining-wall profile at parameters 0 and tEnd; slope-in
            // edges sample the Z finder at the same plan points.
            if (platformEdgeCutFill.SlopeDirection == Direction.Out)
            {
                line3D = new Line3D(new Point3D(platformEdge.StartPoint, platformEdgeZValues.GetZRetainingWall(0)),
                    new Point3D(lastPt, platformEdgeZValues.GetZRetainingWall(cutFillRanges.First().tEnd)));
            }
            else
            {
                line3D = new Line3D(new Point3D(platformEdge.StartPoint, zValueFinder.FindZ(platformEdge.StartPoint)),
                    new Point3D(lastPt, zValueFinder.FindZ(lastPt)));
            }
            this.StartDirection = this.ComputeForEndPtDirection(platformEdge.StartPoint, line3D, normal,
                platformEdgeCutFill, lineIndex, cutFillRanges.First().IsCut, slopeDesign);
            this.StartPoint = platformEdge.StartPoint;

            // The end segment mirrors the start, running from the start of the last range to
            // parameter 1; with a single range both segments span the whole edge.
            t = cutFillRanges.Last().tStart;
			var firstPt = platformEdge.Interpolate(t);
            if (platformEdgeCutFill.SlopeDirection == Direction.Out)
            {
                line3D = new Line3D(new Point3D(firstPt,
                    platformEdgeZValues.GetZRetainingWall(cutFillRanges.Last().tStart)),
                    new Point3D(platformEdge.EndPoint, platformEdgeZValues.GetZRetainingWall(1)));
            }
            else
            {
                line3D = new Line3D(new Point3D(firstPt,
                    zValueFinder.FindZ(firstPt)),
                    new Point3D(platformEdge.EndPoint, zValueFinder.FindZ(platformEdge.EndPoint)));
            }
            this.EndDirection = this.ComputeForEndPtDirection(platformEdge.EndPoint, line3D, normal, 
                platformEdgeCutFill, lineIndex, cutFillRanges.Last().IsCut, slopeDesign);
			this.EndPoint = platformEdge.EndPoint;
		}

		public bool SlopeSamePlaneAtCornerEnd { get; set; }

        /// <summary>
        /// Returns 1 unless same-plane corners are enabled and the angle is at least π; otherwise
        /// cos(angle/2 − π/2), e.g. 3π/2 gives cos(π/4) ≈ 0.707 and exactly π gives 1.
        /// </summary>
        private double ModifyingAngleFactorAtPtEnd(double angleBetweenLines)
        {
            if (!SlopeSamePlaneAtCornerEnd || angleBetweenLines < Math.PI)
                return 1;
            return Math.Cos(angleBetweenLines / 2 - Math.PI / 2);
        }
        private KeyValuePair<PointersDirection, bool> ComputeForEndPtDirection(PointD pt, Line3D platformEdge, 
            PointD normalVector, 
			CutFillRatio platformEdgeCutFill, int lineIndex, bool isCut, AutoSlopeLimitingInfo slopeDesign)
        {
            // Stays 1 unless the corner excludes the normal vector, in which case it stretches
            // pointer lengths according to the corner angle.
            var endPtFactor = 1d;
            var conLines = PointLineMap[pt];
            // Built in the order of conLines, so the index and ratio lists line up entry by entry
            // with PointLineMap[pt].
            var lineIndexList = conLines.Select(line => LineIndexReference.GetBySecond(line.Line)).ToList();
            var cutFillRatios = conLines.Select(line => 
            LineCutFillDictionary.ContainsKey(line.Line) ? LineCutFillDictionary[line.Line] : platformEdgeCutFill).ToList();

            EndPointComputation endptComp = new EndPointComputation(pt, lineIndexList, 
                    PointLineMap[pt]
                    , cutFillRatios, lineIndex)
            { IncludeNormalTolerance = 0.1d, SnapToPlatformAngleR = SnapToPlatformAngleR };
            endptComp.ConstructRays();

            PointersDirection dir = null;
            if (endptComp.SlantedVector.HasValue)
            {
                // Without the normal, lengths are divided by a sine of the corner angle: an
                // independent corner uses the full angle, others half of it, e.g. a π/2 corner
                // gives 1 or 1/sin(π/4) ≈ 1.414.
                if (!endptComp.IncludeNormalVector)
                {
                    if (endptComp.IsIndependentCase)
                        endPtFactor = 1 / Math.Sin(endptComp.AngleBetweenLines);
                    else
                        endPtFactor = 1 / Math.Sin(endptComp.AngleBetweenLines / 2);
                }
                var modifyingFactor = this.ModifyingAngleFactorAtPtEnd(endptComp.AngleBetweenLines);
                dir = this.GetPointersDirection(endptComp.SlantedVector.Value, isCut, platformEdgeCutFill, slopeDesign,
                    modifyingFactor);
                // Unmodified pointers along the edge normal, used only to build the height plane
                // for each slanted pointer.
                var normalVec = this.GetPointersDirection(normalVector, isCut, platformEdgeCutFill, slopeDesign, 1);
                foreach (var slopeDir in dir)
                {
                    var modifiedLen = slopeDir.Length * endPtFactor;
                    if (endptComp.IncludeNormalVector)
                    {
                        slopeDir.Direction = new Point3D(slopeDir.Direction.X, slopeDir.Direction.Y, slopeDir.Direction.Z / endPtFactor)
                            .Normalize();
                        slopeDir.Length = modifiedLen;
                    }
                    else
                    {
                        // The slanted pointer is scaled to its stretched length, and its Z is
                        // replaced by the height of a plane through the origin spanned by the edge
                        // direction and the matching normal pointer, so the result lies on that
                        // plane.
                        var product = slopeDir.Direction * modifiedLen;
                        var planeWithModifiedHeight = new Plane3D(new Point3D(),
                        platformEdge.Direction,
                        normalVec.Current.Direction * normalVec.Current.Length);
                        // Reads Current and then advances, so successive slanted pointers pair
                        // with successive normal pointers built from the same ratio and design.
                        normalVec.MoveNext();
                        var modifiedDir = new Point3D(product.ToPointD(), planeWithModifiedHeight.GetZ(product.ToPointD()));
                        slopeDir.Length = modifiedDir.Norm();
                        slopeDir.Direction = modifiedDir.Normalize();
                    }
                }
            }
            // Key is null when EndPointComputation found no slanted vector.
            return new KeyValuePair<PointersDirection, bool>(dir, endptComp.IncludeNormalVector);
        }

        /// <summary>
        /// The array holds copies of the pairs, but the pointer sets are shared objects, so the
        /// stored directions are changed in place.
        /// </summary>
        public void AdjustToTargetPlane(Plane3D target)
        {
            foreach(var endInfo in new[] { this.StartDirection, this.EndDirection })
            {
                if (endInfo.Key == null) continue;
                foreach (var dir in endInfo.Key)
                {
                    this.AdjustToTargetPlane(dir, target);
                }
            }
        }
        private void AdjustToTargetPlane(PointerDirection dir, Plane3D targetPlane)
        {
            AdjustToTargetPlane(dir, dir.Length, targetPlane);
        }
        /// <summary>
        /// Keeps the plan offset direction*length and lifts it to the plane's Z at that offset, so
        /// e.g. plan offset (3,4) lifted to Z 12 gives length 13.
        /// </summary>
        private void AdjustToTargetPlane(PointerDirection dir, double length, Plane3D targetPlane)
        {
            var product = dir.Direction * length;
            var modifiedDir = new Point3D(product.ToPointD(), targetPlane.GetZ(product.ToPointD()));
            dir.Length = modifiedDir.Norm();
            dir.Direction = modifiedDir.Normalize();
        }
        private PointersDirection GetPointersDirection(PointD normal, bool isCut, CutFillRatio ratio, AutoSlopeLimitingInfo slopeDesign, double modifyingFactor)
        {
            var upLength = 0d;
            // Down length is +1 when exactly one of slope-in and cut holds, else −1: slope-out cut
            // gives +1, slope-in cut −1, slope-in fill +1, slope-out fill −1.
            var downlength = upLength + ((ratio.SlopeDirection == Direction.In) ^ isCut ? 1 : -1);
            return RayPointerDirection.GetPointersDirection(new CutFillInfo(ratio.CutRatio, ratio.FillRatio, ratio.SlopeInRatio)
                , slopeDesign
                , normal
                , upLength, downlength, Direction, modifyingFactor);
        }
    }
}
