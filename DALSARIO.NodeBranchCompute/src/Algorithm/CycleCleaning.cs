using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.Algorithm
{
    /// <summary>
    /// Removes back-and-forth parts from a closed node path, keeping one index per remaining step.
    /// </summary>
    public class CycleCleaning<U> where U : INode
    {
        public List<U> VertexList { get; private set; }

        public CycleCleaning(params U[] vertexList) : this(vertexList.ToList())
        {
        }

        public CycleCleaning(List<U> vertexList)
        {
            VertexList = vertexList;
        }

        public List<int> CleanEdgeListIndex { get; private set; }

        /// <summary>
        /// Indices point to the from-node of each kept step in VertexList.
        /// </summary>
        public List<U> CleanVertexList => CleanEdgeListIndex.Select(
            edgeIndex => VertexList[edgeIndex]
        ).ToList();

        public void Clean()
        {
            // get the clean edge count collections
            Dictionary<DummyEdge, int> getEdgeCount = GetGetEdgeCount();

            // Relies on Dictionary keeping insertion order when no entry was removed before an
            // add; removals can let later adds fill freed slots.
            CleanEdgeListIndex = getEdgeCount.Values.ToList();
        }

        private Dictionary<DummyEdge, int> GetGetEdgeCount()
        {
            // Connection - cyclic index pair
            List<(DummyEdge, int)> allEdges = new List<(DummyEdge, int)>();

            // don't want the last pair combine with the first pair, 
            // which might do the wrong clipping
            for (var i = 0; i < VertexList.Count; i++)
            {
                // The modulo adds a closing step from the last node back to the first.
                var (fromPt, toPt) = (VertexList[i], VertexList[(i + 1) % VertexList.Count]);
                DummyEdge dummyEdge = new DummyEdge(fromPt, toPt);

                // omit the same node
                if (dummyEdge.firstPt.Mark == dummyEdge.secondPt.Mark)
                {
                    continue;
                }

                // store the index, for getting the holding structure out
                allEdges.Add((dummyEdge, i));
            }

            // -------------- start cutting ---------------
            // remove symmetrical side hanger, the algorithm must be (O(n)), or which
            // the matched(symmetrical) peaks  are connected, which results a cyclic graph
            //  \  /
            //   \/ <- this
            //   /\
            //  /  \
            //  _-_-_-_-_-
            ClipSideHanging(allEdges);

            // dictionary automatically clip the same parallel line 
            return ClipMiddleHanging(allEdges);
        }

        private Dictionary<DummyEdge, int> ClipMiddleHanging(List<(DummyEdge, int)> allEdges)
        {
            Dictionary<DummyEdge, int> getEdgeCount = new Dictionary<DummyEdge, int>();

            // do continuous similar connection removal and removal
            //   
            //    \   -> #4
            //     |  -> #3.1
            //     |  -> #3
            //     |  -> #2
            //    /   -> #1
            // would become
            //    / -> #1
            //   /  -> #2
            //  /   -> #3
            //      \
            //       \-> #4
            for (var i = 0; i < allEdges.Count; i++)
            {
                var (dummyEdge, index) = allEdges[i];

                // DummyEdge does not override Equals, so the dictionary compares keys by
                // reference; matching by Mark is done by these helpers instead.
                if (!ContainsSameEdge(getEdgeCount, dummyEdge))
                {
                    // first one always added
                    getEdgeCount.Add(dummyEdge, index);
                    continue;
                }

                if (SameAsLastAdded(getEdgeCount, dummyEdge))
                {
                    // lazy peek
                    var lastAdded = getEdgeCount.Last();
                    // Removes the last enumerated entry, which is the undone step when no removal
                    // left a gap.
                    getEdgeCount.Remove(lastAdded.Key);
                }
                else
                {
                    // if it equals existing one and not last one, then it's the first cut
                    // since it's reverse connection, there must be a symmetrical pair on one direction
                    getEdgeCount.Add(dummyEdge, index);
                }
            }

            return getEdgeCount;
        }

        private void ClipSideHanging(List<(DummyEdge, int)> allEdges)
        {
            // continuous clipping
            while (allEdges.Count > 1)
            {
                // for end pair exist the same route, delete its first encounter
                if (allEdges.First().Item1.Equal(allEdges.Last().Item1))
                {
                    // clip
                    int last = allEdges.Count() - 1;
                    // The last is removed first so index 0 stays valid.
                    allEdges.RemoveAt(last);
                    allEdges.RemoveAt(0);
                }
                else
                {
                    // means clean
                    break;
                }
            }
        }

        private bool SameAsLastAdded(Dictionary<DummyEdge, int> getEdgeCount, DummyEdge dummyEdge)
        {
            return getEdgeCount.Last().Key.Equal(dummyEdge);
        }

        private bool ContainsSameEdge(Dictionary<DummyEdge, int> getEdgeCount, DummyEdge dummyEdge)
        {
            return getEdgeCount.Keys.Any(d => d.Equal(dummyEdge));
        }

        private class DummyEdge
        {
            public U firstPt;
            public U secondPt;

            public DummyEdge(U fPt, U sPt)
            {
                firstPt = fPt;
                secondPt = sPt;
            }

            public bool Equal(object obj)
            {
                DummyEdge edge = (DummyEdge) obj;

                // same 
                if (edge.firstPt.Mark == firstPt.Mark && edge.secondPt.Mark == secondPt.Mark)
                {
                    return true;
                }

                // equivalentven it's in opposite direction
                if (edge.firstPt.Mark == secondPt.Mark && edge.secondPt.Mark == firstPt.Mark)
                {
                    return true;
                }

                return false;
            }

            public override int GetHashCode()
            {
                // XOR makes the hash the same for both directions, matching Equal.
                return firstPt.Mark.GetHashCode() ^ secondPt.Mark.GetHashCode();
            }
        }
    }
}
