/*
 * Wraps a list of cycles as one group that can be enumerated, queried for its distinct vertices
 * and edges, and tested for whether it contains an edge. Equality and hashing are handed to
 * extension methods over CommonCycles.
 */
using DALSARIO.Utilities.Extension;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    public class CycleGroup : IEnumerable<Cycle>
    {
        public List<Cycle> CommonCycles { get; private set; }

        public CycleGroup()
            : this(new List<Cycle>())
        {

        }

        public CycleGroup(params Cycle[] cycle)
            : this(cycle.ToList())
        {

        }

        /// <summary>
        /// Stores the given list itself, so cycles later added to CommonCycles also appear in the
        /// caller's list.
        /// </summary>
        public CycleGroup(List<Cycle> commonCycles)
        {
            this.CommonCycles = commonCycles;
        }

        public List<Vertex> GetDistinctVertex()
        {
            return this.CommonCycles.SelectMany(row => row.NodeList).Distinct().ToList();
        }

        public List<Edge> GetDistinctEdges()
        {
            // Distinct uses Edge equality, which ignores direction, so 1:2 in one cycle and 2:1 in
            // another count once.
            return this.CommonCycles.SelectMany(row => row.EdgeList).Distinct().ToList();
        }

        public override bool Equals(object obj)
        {
            var otherGroup = (CycleGroup)obj;
            return this.CommonCycles.AllItemSameWith(otherGroup.CommonCycles);
        }

        public bool ContainTheEdge(Edge edge)
        {
            // Stops at the first cycle that contains the edge; an empty group gives false.
            foreach (var cycle in this.CommonCycles)
            {
                if (cycle.ContainTheEdge(edge))
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return CommonCycles.GetHashCodeOrderNotImportant();
        }

        public IEnumerator<Cycle> GetEnumerator() => this.CommonCycles.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
