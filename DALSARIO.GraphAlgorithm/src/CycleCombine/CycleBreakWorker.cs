/*
 * Given cycles paired with their lists of shared continuous edges, each GenList call picks one
 * pair of cycles, XORs them with Cycle.XOROperation, queues one cycle of the pair for removal and
 * queues the resulting cycle for addition. Pair selection first shuffles the pair list with a
 * seed, so a given seed always visits pairs in the same order. Callers read RemovalList and
 * AddList after the calls. The lists passed to the constructor are held by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal class CycleBreakWorker
    {
        /// <summary>
        /// One cycle to be removed after this comparison
        /// </summary>
        public List<Cycle> RemovalList { get; private set; }

        /// <summary>
        /// On cycle to be added after this comparison
        /// </summary>
        public List<Cycle> AddList { get; private set; }

        /// <summary>
        /// CycleWithSharedEdgeList
        /// </summary>
        public List<KeyValuePair<Cycle, List<ContinuousEdge>>> CycleWithSharedEdgeList { get; private set; }

        /// <summary>
        /// MasterCycleList
        /// </summary>
        public List<Cycle> MasterCycleList { get; private set; }

        /// <summary>
        /// OverConnectedEdges
        /// </summary>
        public List<ContinuousEdge> OverConnectedEdges { get; private set; }

        /// <summary>
        /// The first GenList replaces CycleWithSharedEdgeList with a shuffled copy, and MixList
        /// drains the list it is given, so the caller's original list is left empty.
        /// </summary>
        public CycleBreakWorker(List<ContinuousEdge> overConnectedEdges, List<Cycle> masterCycleList, List<KeyValuePair<Cycle, List<ContinuousEdge>>> cycleWithSharedEdgeList)
        {
            OverConnectedEdges = overConnectedEdges;
            MasterCycleList = masterCycleList;
            CycleWithSharedEdgeList = cycleWithSharedEdgeList;

            RemovalList = new List<Cycle>();
            AddList = new List<Cycle>();
        }

        /// <summary>
        /// Needs at least two entries in CycleWithSharedEdgeList, because GetTwoMostRelatedForXor2
        /// returns an empty list otherwise and maxPair[0] then throws.
        /// </summary>
        public void GenList(int currCount)
        {
            var maxPair = GetTwoMostRelatedForXor2(currCount);
            var newPiece = CycleXor(MasterCycleList, maxPair[0].Key, maxPair[1].Key);
            // Of the pair, the cycle with more shared edges is removed, and on a tie the second
            // one is removed.
            RemovalList.Add(maxPair[0].Value.Count > maxPair[1].Value.Count ? maxPair[0].Key : maxPair[1].Key);
            AddList.Add(newPiece);
        }

        /// <summary>
        /// The XOR of two cycles may yield several cycles. The one kept is the one not wholly made
        /// of edges that belong to the other cycles in currCycleList. Single throws if no result or
        /// more than one result qualifies.
        /// </summary>
        internal static Cycle CycleXor(List<Cycle> currCycleList, Cycle cycleXor1, Cycle cycleXor2)
        {
            var intersections = Cycle.XOROperation(cycleXor1, cycleXor2);
            var otherCycles = currCycleList.Except(new List<Cycle>() { cycleXor1, cycleXor2 });
            var otherEdges = otherCycles.SelectMany(cyc => cyc.EdgeList).Distinct();

            var ret = intersections.Single(cyc => !(cyc.EdgeList.All(edge => otherEdges.Contains(edge))));

            return ret;
        }

        /// <summary>
        /// Returns true only when the edge is in exactly one of the two lists.
        /// </summary>
        private static bool CommonToBothList(List<ContinuousEdge> continuousEdges1, List<ContinuousEdge> continuousEdges2, ContinuousEdge edge)
        {
            var in1 = continuousEdges1.Contains(edge);
            var in2 = continuousEdges2.Contains(edge);
            return in1 ^ in2;
        }

        private static int IntersectCount(List<ContinuousEdge> continuousEdges1, List<ContinuousEdge> continuousEdges2)
        {
            return continuousEdges1.Intersect(continuousEdges2).Count();
        }

        /// <summary>
        /// Symmetric difference of the two lists after removing duplicates, so {a,b} and {b,c} give
        /// {a,c}. Items from the first list come first.
        /// </summary>
        private static List<ContinuousEdge> Xor(List<ContinuousEdge> continuousEdges1, List<ContinuousEdge> continuousEdges2)
        {
            var allEdges = new List<ContinuousEdge>(continuousEdges1);
            allEdges.AddRange(continuousEdges2);
            return allEdges.Distinct().ToList().Where(edge => CommonToBothList(continuousEdges1, continuousEdges2, edge)).ToList();
        }

        /// <summary>
        /// Seeded shuffle: it repeatedly moves a random element of inputList to the output, so the
        /// same seed gives the same order. The input list ends up empty.
        /// </summary>
        private static List<T> MixList<T>(List<T> inputList, int seed)
        {
            var outputList = new List<T>();
            Random random = new Random(seed);
            while (inputList.Count > 0)
            {
                int index = random.Next(0, inputList.Count);
                outputList.Add(inputList[index]);
                inputList.RemoveAt(index);
            }
            return outputList;
        }

        /// <summary>
        /// Get Two Cycles located in different place with minimum shared edges
        /// </summary>
        private List<KeyValuePair<Cycle, List<ContinuousEdge>>> GetTwoMostRelatedForXor2(int currCount)
        {
            // Starts one above int.MinValue, so the first pair's score always beats it and fills
            // valueList.
            int maxNonIntersect = int.MinValue + 1;
            List<KeyValuePair<Cycle, List<ContinuousEdge>>> valueList = new List<KeyValuePair<Cycle, List<ContinuousEdge>>>();

            // Seeding with currCount gives each caller round a different but repeatable pair
            // order.
            CycleWithSharedEdgeList = MixList<KeyValuePair<Cycle, List<ContinuousEdge>>>(CycleWithSharedEdgeList, currCount);

            for (int i = 0; i < CycleWithSharedEdgeList.Count; i++)
            {
                for (int j = i + 1; j < CycleWithSharedEdgeList.Count; j++)
                {

                    // A pair whose XOR splits into more than one cycle is taken at once, without
                    // scoring the remaining pairs.
                    if (Cycle.XOROperation(CycleWithSharedEdgeList[i].Key, CycleWithSharedEdgeList[j].Key).Count > 1)
                    {
                        FillValueList(i, CycleWithSharedEdgeList, j, valueList);
                        return valueList;
                    }

                    var tempList = Xor(CycleWithSharedEdgeList[i].Value, CycleWithSharedEdgeList[j].Value);

                    // Score is the larger shared-list size minus the size of the symmetric
                    // difference. For {a,b,c} and {a,b} the difference is {c}, so the score is
                    // 3-1=2.
                    var nonIntersectCount = Math.Max(CycleWithSharedEdgeList[i].Value.Count, CycleWithSharedEdgeList[j].Value.Count) - tempList.Count;
                    if (nonIntersectCount > maxNonIntersect)
                    {
                        FillValueList(i, CycleWithSharedEdgeList, j, valueList);
                        maxNonIntersect = nonIntersectCount;
                    }
                    else if (nonIntersectCount == maxNonIntersect)
                    {
                        // On a tie, the pair whose symmetric difference holds more over-connected
                        // edges wins. At equal counts the earlier pair stays.
                        var oldXOR = Xor(valueList[0].Value, valueList[1].Value);
                        var newXOR = tempList;
                        var cc1 = oldXOR.Intersect(OverConnectedEdges).Count();
                        var cc2 = newXOR.Intersect(OverConnectedEdges).Count();
                        if (cc2 > cc1)
                        {
                            FillValueList(i, CycleWithSharedEdgeList, j, valueList);
                        }
                    }

                }
            }
            return valueList;
        }

        /// <summary>
        /// Get Two Most Related Items
        /// </summary>
        private List<KeyValuePair<Cycle, List<ContinuousEdge>>> GetTwoMostRelatedForXor()
        {
            // This alternative picks the pair with the smallest symmetric difference and breaks
            // ties by the larger intersection. It does not shuffle.
            int minXor = int.MaxValue;
            List<KeyValuePair<Cycle, List<ContinuousEdge>>> valueList = new List<KeyValuePair<Cycle, List<ContinuousEdge>>>();


            for (int i = 0; i < CycleWithSharedEdgeList.Count; i++)
            {
                for (int j = i + 1; j < CycleWithSharedEdgeList.Count; j++)
                {
                    var xorEdges = Xor(CycleWithSharedEdgeList[i].Value, CycleWithSharedEdgeList[j].Value);
                    if (xorEdges.Count < minXor)
                    {
                        FillValueList(i, CycleWithSharedEdgeList, j, valueList);
                        minXor = xorEdges.Count;
                    }
                    else if (xorEdges.Count == minXor)
                    {
                        var size = IntersectCount(valueList[0].Value, valueList[1].Value);
                        if (IntersectCount(CycleWithSharedEdgeList[i].Value, CycleWithSharedEdgeList[j].Value) > size)
                        {
                            FillValueList(i, CycleWithSharedEdgeList, j, valueList);
                        }
                    }

                }
            }
            return valueList;
        }

        /// <summary>
        /// Replaces valueList's contents with entry i followed by entry j, so index 0 always holds
        /// the earlier entry.
        /// </summary>
        private static void FillValueList(int i, List<KeyValuePair<Cycle, List<ContinuousEdge>>> cycleEdgeRelationship, int j, List<KeyValuePair<Cycle, List<ContinuousEdge>>> valueList)
        {
            valueList.Clear();
            valueList.Add(cycleEdgeRelationship[i]);
            valueList.Add(cycleEdgeRelationship[j]);
        }
    }
}
