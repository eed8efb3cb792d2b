/*
 * Checks that a set of boundary polygons do not overlap one another, and reports any overlapping
 * pairs through VerifyResult and VerifyStatus. Verify calls GetOverlappingBoundaries, which turns
 * each polygon counterclockwise and hands the list to CGAPIInteropWrapper.OverlappedPolygons.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine
{
    internal class AsBuiltVerificationSet : IVerificationSet
    {
        private readonly List<PolygonD> boundaries;

        public AsBuiltVerificationSet(List<PolygonD> boundaries)
        {
            this.boundaries = boundaries;
            // Starts as OK with an empty status, so only a failing Verify changes these values.
            VerifyResult = VerificationEnum.OK;
            VerifyStatus = string.Empty;
        }

        public VerificationEnum VerifyResult { get; private set; }
        public string VerifyStatus { get; private set; }

        public void Verify()
        {
            var overlappedBoundaries = GetOverlappingBoundaries(boundaries);
            if (overlappedBoundaries.Count != 0)
            {
                // Pairs come back zero-based and are shown one-based, e.g. (0, 2) becomes "(index
                // 1, index 3)".
                var errorBoundaries = string.Join(",",
                    overlappedBoundaries.Select(p => $"(index {p.Key + 1}, index {p.Value + 1})"));
                VerifyResult = VerificationEnum.BoundaryOverlapOneAnother;
                VerifyStatus = $"The boundaries {errorBoundaries} are overlapping each other. Please make sure boundaries won't overlap each other.";
                return;
            }
        }

        private static List<KeyValuePair<int, int>> GetOverlappingBoundaries(IEnumerable<PolygonD> boundaries)
        {
            // Each returned index matches a position in the boundaries sequence.
            var counterBoundaries = boundaries.Select(p => p.ReturnCounterClockWise()).ToList();
            return CGAPIInteropWrapper.OverlappedPolygons(counterBoundaries);
        }
    }
}
