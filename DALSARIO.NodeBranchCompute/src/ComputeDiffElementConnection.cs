/*
 * Finds, for each main branch, which side branches cross it or run along it, and where, as
 * positions from 0 to 1 along each branch's whole polyline. The public ComputeIntersection walks
 * MainBranchList, and for each main branch the private overload walks SideBranchList. For each
 * pair the overlap test runs first, and the crossing test runs only if no overlap is found. Both
 * tests scan every segment pair from SkeletonLine and turn the first hit into whole-length
 * fractions through FindSumLength. The two lists are the shared state, set once by the
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute
{
    public class ComputeDiffElementConnection<T, U> 
        where T : IBranchLine 
        where U : IBranchLine
    {
        public List<T> MainBranchList { get; private set; }
        public List<U> SideBranchList { get; private set; }

        /// <summary>
        /// The lists are kept by reference, not copied, so later changes to them show up in the
        /// next ComputeIntersection call.
        /// </summary>
        public ComputeDiffElementConnection(List<T> mainBranchList, List<U> sideBranchList)
        {
            MainBranchList = mainBranchList;
            SideBranchList = sideBranchList;
        }

        /// <summary>
        /// Every main branch gets an entry, even if its list is empty because no side branch
        /// touches it. Dictionary.Add throws if MainBranchList holds the same branch twice.
        /// </summary>
        public Dictionary<T, List<KeyValuePair<U, IIntersectionInfo>>> ComputeIntersection()
        {
            var result = new Dictionary<T, List<KeyValuePair<U, IIntersectionInfo>>>();
            foreach (var branchLine in MainBranchList)
            {
                var kvp = ComputeIntersection(branchLine);
                result.Add(branchLine, kvp);
            }
            return result;
        }

        /// <summary>
        /// The range is inclusive at both ends, so 0 and 1, the very start and end of a branch,
        /// both count as within range.
        /// </summary>
        private static bool IsWithinRange(double ptPos)
        {
            if (ptPos >= 0 && ptPos <= 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the first segment crossing found, scanning main segments in order and the side
        /// segments within each. pt1 and pt2 are the crossing's fractions along the whole main and
        /// side polylines. Example: main segments of lengths 3 and 5, crossed at 0.5 of segment 1,
        /// give pt1 = (3 + 0.5 × 5) / 8 = 0.6875.
        /// </summary>
        private static bool Intersection(T thisBranches, U thatBranches, IntersectionType intersectionType, out double pt1, out double pt2)
        {
            pt1 = 0;
            pt2 = 0;
            for (int i = 0; i < thisBranches.SkeletonLine().Count; i++)
            {
                for (int j = 0; j < thatBranches.SkeletonLine().Count; j++)
                {
                    if (
                        thisBranches.SkeletonLine()[i].Intersection(IntersectionType.OnBoth, thatBranches.SkeletonLine()[j], out double lineInters1Pos, out double lineInters2Pos))
                    {
                        pt1 = FindSumLength(thisBranches.SkeletonLine(), i) + lineInters1Pos * thisBranches.SkeletonLine()[i].Length;
                        // Summing up to Count gives the full polyline length, so this division
                        // turns the distance from the start into a 0..1 fraction.
                        pt1 /= FindSumLength(thisBranches.SkeletonLine(), thisBranches.SkeletonLine().Count);

                        pt2 = FindSumLength(thatBranches.SkeletonLine(), j) + lineInters2Pos * thatBranches.SkeletonLine()[j].Length;
                        pt2 /= FindSumLength(thatBranches.SkeletonLine(), thatBranches.SkeletonLine().Count);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Works like Intersection but for overlap within epsilon, and the first overlapping
        /// segment pair wins. pt1 is built from the overlap's start fraction on the main segment
        /// and pt2 from its end fraction on the side segment. Both are rescaled to whole-polyline
        /// fractions in the same way.
        /// </summary>
        private static bool IsLineOverlapEx( T thisBranches, U thatBranches, double epsilon, out double pt1, out double pt2)
        {
            pt2 = 0;
            pt1 = 0;
            for (int i = 0; i < thisBranches.SkeletonLine().Count; i++)
            {
                for (int j = 0; j < thatBranches.SkeletonLine().Count; j++)
                {
                    if(
                        thisBranches.SkeletonLine()[i].IsLineOverlapEx(thatBranches.SkeletonLine()[j], epsilon,
                            out double lineOverlapStartPos, out double lineOverlapEndPos))
                    {
                        if (IsWithinRange(pt1) || IsWithinRange(pt2))
                        { 
                            pt1 = FindSumLength(thisBranches.SkeletonLine(), i) + lineOverlapStartPos * thisBranches
                                      .SkeletonLine()[i].Length;
                            pt1 /= FindSumLength(thisBranches.SkeletonLine(), thisBranches.SkeletonLine().Count);

                            pt2 = FindSumLength(thatBranches.SkeletonLine(), j) + lineOverlapEndPos * thatBranches
                                      .SkeletonLine()[j].Length;
                            pt2 /= FindSumLength(thatBranches.SkeletonLine(), thatBranches.SkeletonLine().Count);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// This function requires List of Lines (UserPath) to be added sequentially,
        /// this function is specific algorithm to find total length of the elementconnection
        /// up to the lastIndex (startingIndex ==0 for whole chunks of elementconnection)
        /// </summary>
        private static double FindSumLength(List<LineD> lineDs, int lastIndex)
        {
            // Sums the lengths of segments 0 through lastIndex − 1. lastIndex 0 gives 0, and
            // lastIndex equal to Count gives the whole length. Example: lengths 3, 5 and 2 with
            // lastIndex 2 give 8.
            var dist = 0.0;
            for (int i = 0; i < lastIndex; i++)
            {
                dist += lineDs[i].Length;
            }
            return dist;
        }
     
        /// <summary>
        /// Because overlap is tested before crossing, a side branch that overlaps is recorded once
        /// as IntersectOverlay and never also as IntersectPoint. Side branches with neither are
        /// left out, so the list keeps SideBranchList order but may be shorter.
        /// </summary>
        List<KeyValuePair<U, IIntersectionInfo>> ComputeIntersection(T branchLines)
        {
            var result = new List<KeyValuePair<U, IIntersectionInfo>>();
            foreach (var thisBranchLine in SideBranchList)
            {
                IIntersectionInfo intersectInfo;
                // 0.01 is the fixed tolerance passed to each segment pair's overlap test.
                if(IsLineOverlapEx(branchLines, thisBranchLine, epsilon: 0.01, out double pt1, out double pt2))
                {
                    intersectInfo = new IntersectOverlay(pt1,pt2);
                    result.Add(new KeyValuePair<U, IIntersectionInfo>(thisBranchLine, intersectInfo));
                }
                else if (Intersection(branchLines, thisBranchLine, IntersectionType.OnBoth, out double bpPt1,
                    out double bpPt2))
                {
                    intersectInfo = new IntersectPoint(bpPt1,bpPt2);
                    result.Add(new KeyValuePair<U, IIntersectionInfo>(thisBranchLine,intersectInfo));
                }
            }
            return result;
        }
    }
}
