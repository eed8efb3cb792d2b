/*
 * Finds where the plan outlines of an upper and a lower pipe cross and grades the vertical gap at
 * each crossing. Analyse splits both outlines into segments and tracks the running length along
 * each pipe to reach every crossing. It asks each pipe for its invert level there and passes the
 * top and bottom levels to CheckClash. Clashes stays null until Analyse runs, then holds every
 * crossing found, including those with enough clearance.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class PipeVerticalClash
    {
        private readonly double _minClearance;

        public IPipeClash Upper { get; }
        public IPipeClash Lower { get; }
        public EntityMarker ClashEntity1 => new EntityMarker(Upper.EntityType, Upper.Mark);
        public EntityMarker ClashEntity2 => new EntityMarker(Lower.EntityType, Lower.Mark);
        public IEnumerable<PipeClash> Clashes { get; private set; }
        public bool IsAnalysed => Clashes != null;

        public PipeVerticalClash(IPipeClash upper, IPipeClash lower, double minClearance)
        {
            Upper = upper;
            Lower = lower;
            _minClearance = minClearance;
        }

        public void Analyse()
        {
            var clashes = new List<PipeClash>();

            // The running lengths give the chainage of a crossing as the sum of the segments
            // already passed plus its distance from the current segment's start. For example,
            // segments of 10 and 8 with a crossing 3 into the second give 13.
            double upperLen = 0;

            foreach (var upperLine in Upper.Shape.Pairwise((p1, p2) => new LineD(p1, p2)))
            {
                // Reset for each upper segment because the lower outline is walked again from its
                // start.
                double lowerLen = 0;

                foreach (var lowerLine in Lower.Shape.Pairwise((p1, p2) => new LineD(p1, p2)))
                {
                    // Pairs that IsLineOverlap reports as overlapping are skipped; only a crossing
                    // found with zero tolerance makes a record.
                    if (!upperLine.IsLineOverlap(lowerLine))
                    {
                        PointD ip = default;
                        if (upperLine.Intersect(lowerLine, out ip, 0))
                        {
                            double toIp = upperLen + ip.Distance(upperLine.StartPoint);
                            double uInvert = this.Upper.InvertLevelAt(toIp);

                            double toIpLower = lowerLen + ip.Distance(lowerLine.StartPoint);
                            double lInvert = this.Lower.InvertLevelAt(toIpLower);

                            // Each pipe spans from its invert up to invert + Height.
                            var state = CheckClash(new ClashInput(uInvert + Upper.Height, uInvert),
                                                  new ClashInput(lInvert + Lower.Height, lInvert));

                            var clash = new PipeClash
                            {
                                Location = new Point3D(ip.X, ip.Y, (uInvert + lInvert) / 2),
                                VerticalClearance = state.Clearance,
                                State = state.State,
                                Parent = this
                            };

                            clashes.Add(clash);
                        }
                    }

                    lowerLen += lowerLine.Length;
                }

                upperLen += upperLine.Length;
            }

            Clashes = clashes;
        }

        /// <summary>
        /// There are three cases: upper wholly above lower, lower wholly above upper, or
        /// overlapping. Lower above upper is a SlopeWarning, plus Clash when the gap is under the
        /// minimum. For example, upper 2.0–2.3 over lower 1.4–1.8 gives clearance 0.2, which with a
        /// minimum of 0.3 is Clash.
        /// </summary>
        private ClashState CheckClash(ClashInput upper, ClashInput lower)
        {
            var clashInfo = new ClashState();

            if (upper.Bottom >= lower.Top)
            {
                clashInfo.Clearance = upper.Bottom - lower.Top;

                if (clashInfo.Clearance >= _minClearance)
                    clashInfo.State = VerticalClashStatus.NoClash;
                else
                    clashInfo.State = VerticalClashStatus.Clash;
            }

            else if (lower.Bottom >= upper.Top)
            {
                clashInfo.Clearance = lower.Bottom - upper.Top;
                clashInfo.State = VerticalClashStatus.SlopeWarning;
                if (clashInfo.Clearance < _minClearance)
                {
                    clashInfo.State |= VerticalClashStatus.Clash;
                }
            }

            //Intersect
            else
            {
                // When the pipes overlap, Clearance comes out negative and its size is the overlap
                // depth. For example, upper 1.0–2.0 and lower 0.5–1.5 give min(−0.5, 1.5) = −0.5.
                if (lower.Top < upper.Top)
                {
                    clashInfo.Clearance = Math.Min(upper.Bottom - lower.Top,upper.Top-lower.Bottom);
                }
                else
                {
                    clashInfo.Clearance = Math.Min(lower.Bottom - upper.Top, lower.Top - upper.Bottom);
                }

                clashInfo.State = VerticalClashStatus.Intersect;
            }

            return clashInfo;
        }

        #region Helper classes

        private class ClashState
        {
            public double Clearance { get; set; }
            public VerticalClashStatus State { get; set; }
        }

        private readonly struct ClashInput
        {
            public double Top { get; }
            public double Bottom { get; }

            public ClashInput(double top, double bottom)
            {
                Top = top;
                Bottom = bottom;
            }
        }

        #endregion
    }
}
