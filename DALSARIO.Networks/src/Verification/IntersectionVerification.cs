/*
 * Finds every crossing among the network's edges in a background calculation and turns the result
 * into error outputs. IntersectionCalculation pairs each edge with itself and with each later
 * edge, keeping pairs whose point lists cross away from their end points or, for a single edge,
 * away from its own vertices. The base class reruns that calculation on every network change, and
 * UpdateOutput reports each kept pair, a same-edge pair as a self-intersection and any other pair
 * as two edges crossing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Verification
{
    /// <summary>
    /// Reports every pair of edges whose shapes cross, including an edge that crosses itself.
    /// </summary>
    public class IntersectionVerification<E, N> : NetworkAsyncVerification<E, N, List<Tuple<E, E>>>
        where E : class, IEdge<N>
        where N : INode
    {
        /// <summary>
        /// The calculation is created here and handed to the base, whose constructor starts the
        /// first run at once.
        /// </summary>
        public IntersectionVerification(NetworkMonitor<E, N> network, IEntityDisplayFactory<IEnumerable<E>> displayFac, string edgeName, BackgroundTasksManager backgroundTasksManager)
            : base(network, displayFac, edgeName, new IntersectionCalculation(network, edgeName, backgroundTasksManager))
        {
        }

        protected override void UpdateOutput(List<Tuple<E, E>> calcValue)
        {
            foreach (var (p1, p2) in calcValue)
            {
                // Pairs of an edge with itself come from the pairing below and stand for
                // self-intersection.
                if (p1 == p2)
                    AddOutput(new VerificationOutput(
                        UppercaseFirst(EdgeName) + " " + p1.Mark + " self-intersects.",
                        VerificationOutput.Level.Error,
                        DisplayFac.Create(p1.Yield()),
                        "Make sure that " + p1.Mark + " won't self-intersect"));
                else
                    AddOutput(new VerificationOutput(UppercaseFirst(EdgeName) + "s " + p1.Mark + " and " + p2.Mark + " intersect.", VerificationOutput.Level.Error, DisplayFac.Create(new[] { p1, p2 }), "move " + p1.Mark + " and " + p2.Mark + " sufficiently far apart so that they won't intersect"));
            }
        }

        /// <summary>
        /// Capitalises only the first character so the edge name can open a sentence, e.g. "pipe"
        /// becomes "Pipe"; null or empty gives an empty string.
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return char.ToUpper(s[0]) + s.Substring(1);
        }


        private class IntersectionCalculation : AsyncCalculation<List<Tuple<E, E>>>
        {
            private static readonly PointDEqualityComparer _comparer = new PointDEqualityComparer(6);

            private NetworkMonitor<E, N> Network { get; }

            /// <summary>
            /// SkipWhile keeps e and every edge after it, so each unordered pair is tested once
            /// plus each edge with itself; for edges A, B, C this yields (A,A), (A,B), (A,C),
            /// (B,B), (B,C), (C,C). Each test runs inside Epsilon.WithValue(0.01, ...).
            /// </summary>
            private IEnumerable<Tuple<E, E>> IntersectingPairs => Network.AllEntities
                .SelectMany(e => Network.AllEntities.SkipWhile(e2 => e2 != e), (e, ePartner) => Tuple.Create(e, ePartner))
                .Where(t => Epsilon.WithValue(0.01, () => ShapesIntersect(t.Item1, t.Item2)));

            public IntersectionCalculation(NetworkMonitor<E, N> network, string utilityType, BackgroundTasksManager manager)
                : base($"Computing intersecting pairs for {utilityType}", manager)
            {
                Network = network;
            }

            private static bool ShapesIntersect(E a, E b)
            {
                var pointsIntersect = new List<PointD>();
                var lineA = a.Points.ToList();
                var lineB = b.Points.ToList();

                // Fills pointsIntersect with the crossing points of the two polylines; the two
                // extra lists are new and dropped after the call.
                PointDExtension.IntersectsMany(lineA.ToList(), lineB.ToList(), pointsIntersect, new List<double>(), new List<double>());

                if (a != b)
                {
                    // Touching at endpoints is a normal joint, so hits at either edge's end points
                    // are ignored, compared to 6 digits.
                    pointsIntersect = pointsIntersect.Except(new[] { lineA[0], lineA[lineA.Count - 1], lineB[0], lineB[lineB.Count - 1] }, _comparer).ToList();
                }
                else
                {
                    // For a single edge, its own vertices are where its segments meet, so only
                    // hits away from every vertex count.
                    pointsIntersect = pointsIntersect.Except(a.Points, _comparer).ToList();
                }

                return pointsIntersect.Any();
            }

            /// <summary>
            /// ToList runs the lazy pair query to completion here, so the whole quadratic scan
            /// happens inside Calculate and the result is a fixed list.
            /// </summary>
            protected override List<Tuple<E, E>> Calculate(CalculationContext context)
            {
                return IntersectingPairs.ToList();
            }
        }
    }
}
