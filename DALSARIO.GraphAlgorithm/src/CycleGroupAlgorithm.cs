/*
 * Splits a list of cycles into groups, where each group holds the cycles linked to one another by
 * shared edges, either directly or through other cycles. ComputeConnectedComponents first builds,
 * for every cycle, the list of other cycles that share at least one edge with it. CycleGroupList
 * then walks the cycles in order and, for each one not yet grouped, opens a new group and fills it
 * by recursive traversal in AssignCycleGroup. For example, if A shares an edge with B, B shares
 * one with C, and D shares none, the result is {A, B, C} then {D}.
 */
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    public class CycleGroupAlgorithm
    {
        public List<Cycle> Cycles { get; private set; }

        public CycleGroupAlgorithm(List<Cycle> cycles)
        {
            this.Cycles = cycles;
        }

        public List<CycleGroup> ComputeGroup()
        {
            return CycleGroupList();
        }

        /// <summary>
        /// 또 다른 버전
        /// </summary>
        /// <param name="cycles"></param>
        /// <returns></returns>
        private static Dictionary<Cycle, List<Cycle>> ComputeConnectedComponents(List<Cycle> cycles)
        {
            var min = new Dictionary<Cycle, List<Cycle>>();

            for (var i = 0; i < cycles.Count; i++)
            {
                // Each cycle becomes a dictionary key, so Add throws if the input holds two equal
                // cycles.
                min.Add(cycles[i], new List<Cycle>());

                for (var k = 0; k < cycles.Count; k++)
                {
                    if ((i != k) && (Cycle.ContainsCommonEdge(cycles[i], cycles[k])))
                    {
                        min[cycles[i]].Add(cycles[k]);
                    };

                }
            }
            return min;
        }

        /// <summary>
        /// 도달할 수 있는 사이클에 그룹을 씌움.
        /// </summary>
        /// <param name="currGroup"></param>
        /// <param name="startCycle"></param>
        /// <param name="cycleConnection"></param>
        private static void AssignCycleGroup(CycleGroup currGroup, Cycle startCycle, Dictionary<Cycle, List<Cycle>> cycleConnection)
        {
            foreach (var nextCycle in cycleConnection[startCycle])
            {
                // Skipping cycles already in the group ends the recursion when connections loop
                // back, e.g. A→B→A.
                if (currGroup.Contains(nextCycle))
                {
                    continue;
                }

                currGroup.CommonCycles.Add(nextCycle);
                AssignCycleGroup(currGroup, nextCycle, cycleConnection);
            }
        }


        /// <summary>
        /// 각 사이클 마다 고유한 그룹을 주입함.
        /// </summary>
        /// <returns></returns>
        private List<CycleGroup> CycleGroupList()
        {
            var cycleConnection = ComputeConnectedComponents(Cycles);
            List<CycleGroup> cycleGroups = new List<CycleGroup>();

            foreach (var cycle in Cycles)
            {
                // A cycle reached from an earlier cycle is already in that cycle's group, so it
                // opens no group of its own.
                if (cycleGroups.Any(cycleGroup => cycleGroup.Any(cycleInner => cycleInner == cycle)))
                {
                    continue;
                }

                CycleGroup myGroup = new CycleGroup();
                cycleGroups.Add(myGroup);
                myGroup.CommonCycles.Add(cycle);

                AssignCycleGroup(myGroup, cycle, cycleConnection);
            }

            return cycleGroups;
        }

    }
}
