/*
 * Checks a set of platforms and boundaries before later processing. Verify runs its checks in a
 * fixed order and stops at the first check that finds a problem. It then records the category in
 * VerifyResult and a readable list of the offending items in VerifyStatus. Point-count checks run
 * before the planarity, intersection and duplicate checks, which need at least three points to be
 * meaningful.
 */
using DALSARIO.EW3D.Data.Preprocessor;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data
{
    public class VerificationData
    {
        public Platforms Platforms { get; private set; }
        public Boundaries Boundaries { get; private set; }

        public VerificationData(Platforms platforms, Boundaries boundaries)
        {
            this.Platforms = platforms;
            this.Boundaries = boundaries;
        }


        /// <summary>
        /// Verify sets this to OK at its start, then overwrites it on the first failure it finds.
        /// </summary>
        public DALSARIO.EW3D.EWEngine.VerificationEnum VerifyResult { get; private set; }

        /// <summary>
        /// Only written on failure; a passing Verify leaves the previous text, or null on the first
        /// run.
        /// </summary>
        public string VerifyStatus { get; private set; }

        /// <summary>
        /// Returns zero-based positions of platforms whose ValidPoint3D points fail IsAValidPlane,
        /// called with NaN as its argument.
        /// </summary>
        private List<int> InvalidPlatformList()
        {
            var platList = new List<int>();
            for (int i = 0; i < this.Platforms.Count; i++)
            {
                var poly = new Polygon3D(this.Platforms[i].ValidPoint3D);
                if (!poly.IsAValidPlane(double.NaN))
                { 
                    platList.Add(i);
                }
            }
            return platList;
        }

        public void Verify()
        {
            this.VerifyResult = VerificationEnum.OK;

            var incompleteList = IncompletePlatformList();
            if (incompleteList.Count > 0)
            {
                this.VerifyResult = VerificationEnum.IncompletePlatform;
                // Example: failures at positions 0 and 2 with marks A and C give "The platform
                // index 1 (markA),index 3 (markC), is not properly defined...". The index is
                // one-based and the trailing comma is kept.
                var lst = incompleteList.Aggregate("The platform ", (stat, plat) => stat + "index " + (plat + 1).ToString() + " (mark" + this.Platforms[plat].Mark + "),");
                this.VerifyStatus = lst + " is not properly defined. It has less than 3 points";
                return;
            }

            // Reached only when every platform already has at least three points.
            var incomplete2List = IncompletePlatform2List();

            if (incomplete2List.Count > 0)
            {
                this.VerifyResult = VerificationEnum.IncompletePlatform;
                var lst = incomplete2List.Aggregate("The platform ", (stat, plat) => stat + "index " + (plat + 1).ToString() + " (mark" + this.Platforms[plat].Mark + "),");
                this.VerifyStatus = lst + " is not properly defined. Only two point's Z are defined";
                return;
            }
            var invalidList = InvalidPlatformList();
            if (invalidList.Count > 0)
            {
                this.VerifyResult = VerificationEnum.InvalidPlatform;
                var lst = invalidList.Aggregate("The platform ", (stat, plat) => stat + "index " + (plat + 1).ToString() + " (mark" + this.Platforms[plat].Mark + "),");
                this.VerifyStatus = lst + " is not valid, some of the points are lying outside of the platform plane, you might have inadvertently move the platform corner, Please break the platform into triangles";
                return;
            }

            var selfIntListPlat = SelfIntersectingPlatforms();
            if (selfIntListPlat.Count > 0)
            {
                this.VerifyResult = VerificationEnum.SelfIntersectedPlatform;

                // Uses the platform's own Index property rather than its list position.
                var lst = selfIntListPlat.Aggregate("The platform ", (stat, plat) => stat + "index " + (plat.Index + 1) + " (mark" + plat.Mark + "),");
                this.VerifyStatus = lst + " contains intersecting edges. Please move or remove the platform points causing the intersecting edges";

                return;
            }

            var dupePltList = PlatformDuplicatedCheck();
            if (dupePltList.Count > 0)
            {
                this.VerifyResult = VerificationEnum.PlatformContainsDuplicatedPoint;
                var lst = dupePltList.Aggregate("The platform ", (stat, plat) => stat + "index " + (plat + 1).ToString() + " (mark" + this.Platforms[plat].Mark + "),");
                this.VerifyStatus = lst + " contains duplicated coordinates, please delete and reinput these platforms";
                return;
            }

            var incompleteBoundList = IncompleteBoundaryList();
            if (incompleteBoundList.Count > 0)
            {
                this.VerifyResult = VerificationEnum.IncompleteBoundary;
                // Boundaries are reported by Mark alone, without an index.
                var lst = incompleteBoundList.Aggregate("The boundary ", (stat, plat) => stat + plat.Mark + ",");

                this.VerifyStatus = lst + " is not properly defined. It has less than 3 points";
                return;
            }

            var dupeBndList = BoundaryPtDuplicatedCheck();
            if (dupeBndList.Count > 0)
            {
                this.VerifyResult = VerificationEnum.BoundaryContainsDuplicatedPoint;
                var lst = dupeBndList.Aggregate("The boundary ", (stat, plat) => stat + "(" + plat.Mark + "),");
                this.VerifyStatus = lst + " contains duplicated coordinates, please delete and reinput these boundaries";
                return;
            }

        }

        private List<Platform> SelfIntersectingPlatforms()
        {
            return Platforms.List.Where(p => p.Poly.IsSelfIntersect()).ToList();
        }

        private List<Boundary> IncompleteBoundaryList()
        {
            // Counts the points in each boundary's polygon.
            var boundaryList = Boundaries.List.Where(bound => bound.Poly.Count() < 3).ToList();
            return boundaryList;
        }

        private List<Boundary> BoundaryPtDuplicatedCheck()
        {
            {
                // Distinct relies on the point type's equality. A ring that repeats its first
                // point at the end is therefore flagged.
                var boundaryList = Boundaries.List.FindAll(pl =>
                {
                    var cnt = pl.Poly.Count();
                    return pl.Poly.Distinct().Count() != cnt;
                }
                );
                return boundaryList;
            }

        }

        private List<int> IncompletePlatformList()
        {
            // Pairs each platform with its list position so the result holds zero-based indices,
            // which the messages shift by one.
            var platformList = Platforms.List.
                Select((plt, i) => new { platform = plt, index = i }).
                Where(plt => plt.platform.Points3D.Count < 3).
                Select(plt => plt.index).ToList();
            return platformList;
        }

        private List<int> IncompletePlatform2List()
        {
            var platformList = Platforms.List.
                Select((plt, i) => new { platform = plt, index = i }).
                Where(plt => !plt.platform.IsCompletePlan()).
                Select(plt => plt.index).ToList();

            return platformList;
        }

        private List<int> PlatformDuplicatedCheck()
        {
            var platformList = Platforms.List.
                Select((plt, i) => new { platform = plt, index = i }).
                Where(plt =>
                {
                    // Compares the count of distinct Poly points against the number of Points3D.
                    var p = plt.platform; var cnt = p.Points3D.Count;
                    return p.Poly.Distinct().Count() != cnt;
                }
                ).
                Select(plt => plt.index).ToList();
            return platformList;
        }
    }
}
