/*
 * Groups the edges of a set of cycles into maximal chains that pass through degree-2 vertices, and
 * links each chain to the cycles that contain all of its edges. Init must run before Trim. It
 * gathers the distinct edges and builds the vertex-to-edges map. It then walks the graph from
 * chain ends, or around closed rings, and fills EdgeCycles and its inverse, CycleEdges. Trim reads
 * those maps to find a chain shared by three or more cycles. It gives the rework to
 * CycleBreakWorker and returns a new cycle list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm.CycleCombine
{
    internal class CycleWorker
    {
        /// <summary>
        /// Maps each chain to every cycle whose edge list holds all of the chain's edges; this is
        /// filled only by Init.
        /// </summary>
        public Dictionary<ContinuousEdge, List<Cycle>> EdgeCycles { get; private set; }
        public Dictionary<Cycle, List<ContinuousEdge>> CycleEdges { get; private set; }

        public List<Edge> EdgeList { get; private set; }
        public List<Cycle> Cycles { get; set; }
        /// <summary>
        /// Maps each vertex to its incident edges; the list count is the vertex degree, which the
        /// walks use to tell chain interiors from chain ends.
        /// </summary>
        public Dictionary<Vertex, List<Edge>> VertEdgeDict { get; private set; }

        public CycleWorker(List<Cycle> cycles)
        {
            Cycles = cycles;
            EdgeCycles = new Dictionary<ContinuousEdge, List<Cycle>>();
            CycleEdges = new Dictionary<Cycle, List<ContinuousEdge>>();
        }

        /// <summary>
        /// Extends currEdge through a degree-2 vertex in both directions over unvisited edges. At
        /// any other degree the current chain stops and a new chain starts for each unvisited
        /// incident edge, so every edge lands in exactly one chain.
        /// </summary>
        private void SearchForContinuousEdge(Vertex currVert, List<Edge> alreadyConsideredEdge, List<ContinuousEdge> continuousEdges, ContinuousEdge currEdge)
        {
            var edges = VertEdgeDict[currVert];
            if (edges.Count == 2)
            {
                var v1 = edges[0].GetNextNode(currVert);
                var v2 = edges[1].GetNextNode(currVert);

                if (!alreadyConsideredEdge.Contains(edges[0]))
                {
                    // A closed ring leads back to a vertex already in the chain, so it is not
                    // added a second time.
                    if (!currEdge.Vertexes.Contains(v1))
                    {
                        currEdge.Vertexes.Add(v1);
                    }
                    alreadyConsideredEdge.Add(edges[0]);
                    SearchForContinuousEdge(v1, alreadyConsideredEdge, continuousEdges, currEdge);
                }

                if (!alreadyConsideredEdge.Contains(edges[1]))
                {
                    if (!currEdge.Vertexes.Contains(v2))
                    {
                        currEdge.Vertexes.Add(v2);
                    }
                    alreadyConsideredEdge.Add(edges[1]);
                    SearchForContinuousEdge(v2, alreadyConsideredEdge, continuousEdges, currEdge);
                }
            }
            else
            {
                foreach (var edge in edges)
                {
                    var vNext = edge.GetNextNode(currVert);
                    if (!alreadyConsideredEdge.Contains(edge))
                    {
                        var newEdge = new ContinuousEdge(currVert, vNext);

                        alreadyConsideredEdge.Add(edge);
                        continuousEdges.Add(newEdge);

                        SearchForContinuousEdge(vNext, alreadyConsideredEdge, continuousEdges, newEdge);
                    }
                }
            }
        }

        public void Init()
        {
            // Takes the union of edges over all cycles, so an edge shared by two cycles appears
            // once; this depends on Edge equality.
            EdgeList = Cycles.SelectMany(cy => cy.EdgeList).Distinct().ToList();
            VertEdgeDict = Graph.GenerateLinks(EdgeList);
            var continuousEdges = ComputeContinuousEdges();
            ComputeEdgeCycleDict(continuousEdges);
        }

        /// <summary>
        /// Returns false with the unchanged Cycles when no chain lies on three or more cycles.
        /// Otherwise it returns true and a new list with CycleBreakWorker's removals and additions
        /// applied.
        /// </summary>
        public KeyValuePair<bool, List<Cycle>> Trim(int currCount)
        {
            var tmpItems = EdgeCycles.Where(edgeCycle => edgeCycle.Value.Count >= 3).ToList();
            if (tmpItems.Count == 0)
            {
                return new KeyValuePair<bool, List<Cycle>>(false, Cycles);
            }
            //Hole den größten
            var aggregatedEdgeCycles = tmpItems.Aggregate((edgeCy1, edgeCy2) => edgeCy1.Value.Count > edgeCy2.Value.Count ? edgeCy1 : edgeCy2);

            // Aggregate keeps the second item on equal counts, so among chains with the same top
            // count the last one wins; counts 3, 4, 4 pick the final 4.
            var allFirstCycles = aggregatedEdgeCycles.Value;
            // Only the chain lists of cycles on that top chain go to the breaker, while tmpItems
            // passes every chain with three or more cycles.
            var cycleEdgesTmp = CycleEdges.Where(cycEdge => allFirstCycles.Contains(cycEdge.Key)).ToList();

            var cycleBreaker = new CycleBreakWorker(tmpItems.Select(keyValue => keyValue.Key).ToList(), Cycles, cycleEdgesTmp);
            cycleBreaker.GenList(currCount);

            // A copy is edited so that Cycles itself stays unchanged.
            var newCycles = new List<Cycle>(Cycles);
            foreach (var cycle in cycleBreaker.RemovalList)
            {
                newCycles.Remove(cycle);
            }
            newCycles.AddRange(cycleBreaker.AddList);
            return new KeyValuePair<bool, List<Cycle>>(true, newCycles);
        }

        private List<ContinuousEdge> ComputeContinuousEdges()
        {
            List<Edge> alreadyConsiderd = new List<Edge>();
            List<ContinuousEdge> continuousEdges = new List<ContinuousEdge>();

            do
            {
                // Each pass starts at the first edge not yet visited. An empty EdgeList makes
                // First throw, so Init needs at least one edge.
                var startNode = EdgeList.Except(alreadyConsiderd).First().StartNode;
                InitContinousEdges(startNode, alreadyConsiderd, continuousEdges);

            } while (alreadyConsiderd.Count < EdgeList.Count);

            return continuousEdges;
        }

        private void ComputeEdgeCycleDict(List<ContinuousEdge> continuousEdges)
        {
            foreach (var continuousEdge in continuousEdges)
            {
                // Intersect removes duplicates, so a cycle matches when it contains every distinct
                // edge of the chain in any order.
                var cyclesForEdge = Cycles.FindAll(cy => cy.EdgeList.Intersect(continuousEdge.Edges).Count() == continuousEdge.Edges.Count);
                EdgeCycles.Add(continuousEdge, cyclesForEdge);
            }

            // Inverts EdgeCycles so that each cycle lists the chains it is made of.
            foreach (var edgeCycle in EdgeCycles)
            {
                foreach (var cycle in edgeCycle.Value)
                {
                    if (!CycleEdges.ContainsKey(cycle))
                    {
                        CycleEdges[cycle] = new List<ContinuousEdge>();
                    }
                    CycleEdges[cycle].Add(edgeCycle.Key);
                }
            }
        }

        /// <summary>
        /// A start vertex of degree 2 lies inside a chain, so the walk restarts at the chain's end
        /// when it has one. Only a closed ring is seeded with both neighbours and extended from v2.
        /// </summary>
        private void InitContinousEdges(Vertex currVert, List<Edge> alreadyConsidered, List<ContinuousEdge> continuousEdges)
        {
            var edges = VertEdgeDict[currVert];
            if (edges.Count == 2)
            {
                var v1 = edges[0].GetNextNode(currVert);
                var v2 = edges[1].GetNextNode(currVert);

                var chainEnd = FindChainEnd(currVert);
                if (!Equals(chainEnd, currVert))
                {
                    InitContinousEdges(chainEnd, alreadyConsidered, continuousEdges);
                    return;
                }

                var contEdge = new ContinuousEdge(v1, currVert, v2);
                alreadyConsidered.Add(edges[0]);
                alreadyConsidered.Add(edges[1]);
                continuousEdges.Add(contEdge);

                SearchForContinuousEdge(v2, alreadyConsidered, continuousEdges, contEdge);
            }
            else
            {
                foreach (var edge in edges)
                {
                    if (!alreadyConsidered.Contains(edge))
                    {
                        var vNext = edge.GetNextNode(currVert);
                        var contEdge = new ContinuousEdge(currVert, vNext);
                        alreadyConsidered.Add(edge);
                        continuousEdges.Add(contEdge);

                        SearchForContinuousEdge(vNext, alreadyConsidered, continuousEdges, contEdge);
                    }
                }
            }

        }

        /// <summary>
        /// Walks from a degree-2 vertex through degree-2 vertices and returns the first vertex of
        /// another degree, or the start itself for a closed ring.
        /// </summary>
        private Vertex FindChainEnd(Vertex start)
        {
            var prevEdge = VertEdgeDict[start][0];
            var curr = prevEdge.GetNextNode(start);
            while (!Equals(curr, start) && VertEdgeDict[curr].Count == 2)
            {
                var currEdges = VertEdgeDict[curr];
                // prevEdge tracks the edge just crossed, so the walk takes the other edge and
                // never turns back. In ring a-b-c-a started at a, it visits b and then c, and
                // returns a.
                prevEdge = Equals(currEdges[0], prevEdge) ? currEdges[1] : currEdges[0];
                curr = prevEdge.GetNextNode(curr);
            }
            return curr;
        }
    }
}
