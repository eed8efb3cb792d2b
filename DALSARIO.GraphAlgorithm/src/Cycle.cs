/*
 * Models a cycle as an ordered vertex list whose edges are derived on demand, each vertex joined
 * to the next and the last back to the first. Cycles can be built from vertex indices, vertices or
 * a chain of edges. They are combined by XOR of their edge sets, and FormCycle splits an edge set
 * back into cycles. Equality and hashing go through NodeList, which Distinct and Contains in the
 * search code rely on.
 */
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    public class Cycle : IComparable<Cycle>, ICycle<Vertex, Edge>
    {
        public List<Vertex> NodeList { get; set; }
        /// <summary>
        /// Rebuilt on every access: nodes 1, 2, 3 give (1,2), (2,3), (3,1), and a single node gives
        /// the self-edge (1,1).
        /// </summary>
        public List<Edge> EdgeList { get
            {
                List<Edge> res = new List<Edge>();
                for (int i = 0; i < NodeList.Count; i++)
                {
                    Edge edge = new Edge(NodeList[i % (NodeList.Count)], NodeList[(i + 1) % (NodeList.Count)]);
                    res.Add(edge);
                }
                return res;
            } }
        public Cycle() : this(new List<int>())
        {
        }
        public Cycle(params int[] nodeList) : this(nodeList.ToList())
        {
        }
        public Cycle(params Vertex[] nodeList) : this(nodeList.ToList())
        {
        }
        public Cycle(List<int> nodeList)
        {
            NodeList = new List<Vertex>();
            for (int i = 0; i < nodeList.Count; i++)
            {
                NodeList.Add(new Vertex(nodeList[i]));
            }
        }
        /// <summary>
        /// Stores the caller's list itself, so changes made through either side are shared.
        /// </summary>
        public Cycle(List<Vertex> nodeList)
        {
            NodeList = nodeList;
        }
        /// <summary>
        /// Each edge must share an endpoint with the running link, else CycleBaseAlgoException. The
        /// shared vertex is recorded, and the edge's other end becomes the next link. Example:
        /// (1,2), (3,2), (3,1) gives nodes 1, 2, 3, and the last edge's far end is left to the
        /// wrap-around edge. An empty list fails on edges[0].
        /// </summary>
        public Cycle(List<Edge> edges)
        {
            NodeList = new List<Vertex>();
            var current = edges[0];
            NodeList.Add(current.StartNode);
            var nextVertex = current.EndNode;
            for (int i = 1; i < edges.Count; i++)
            {
                if (nextVertex != edges[i].StartNode && nextVertex != edges[i].EndNode)
                {
                    throw new CycleBaseAlgoException();
                }

                if (nextVertex == edges[i].StartNode)
                {
                    NodeList.Add(edges[i].StartNode);
                    nextVertex = edges[i].EndNode;
                }
                else
                {
                    NodeList.Add(edges[i].EndNode);
                    nextVertex = edges[i].StartNode;
                }
            }
        }

        public List<Cycle> XOROperation(Cycle cycle)
        {
            return XOROperation(this, cycle);
        }
        /// <summary>
        /// Keeps the edges lying in exactly one of the two cycles and regroups them into cycles.
        /// Example: for [1,2,3] and [1,3,4], when Edge equality matches (3,1) with (1,3), what
        /// remains is (1,2), (2,3), (3,4), (4,1), which forms one four-vertex cycle. Equal edge
        /// sets give an empty list.
        /// </summary>
        public static List<Cycle> XOROperation(Cycle cycle1, Cycle cycle2)
        {
            List<Edge> edgeList = new List<Edge>(cycle1.EdgeList);
            edgeList.AddRange(cycle2.EdgeList);
            edgeList = edgeList.Distinct().ToList().Where((Edge edge) =>
            {
                return CommonToBoth(cycle1, cycle2, edge);
            }).ToList();

            if (edgeList.Count == 0)
            {
                return new List<Cycle>();
            }
            return FormCycle(edgeList);

        }

        /// <summary>
        /// Returns a cycle ordered along the edge from StartNode to EndNode, or null if either
        /// vertex is missing or they are not adjacent. Example: for nodes 1, 2, 3, 4 and edge
        /// (4,1), indexes 3 and 0 give (4+0-3)%4 = 1, so order is kept; edge (2,1) passes the
        /// second test with (4+1-0)%4 = 1.
        /// </summary>
        public Cycle ConstructCycleAccordingToEdge(Edge edge)
        {
            int startIndex = NodeList.IndexOf(edge.StartNode);
            if (startIndex == -1)
            {
                return null;
            }
            int endIndex = NodeList.IndexOf(edge.EndNode);
            if (endIndex == -1)
            {
                return null;
            }
            if ((NodeList.Count + endIndex - startIndex) % (NodeList.Count) == 1)
            {
                return new Cycle(NodeList);
            }
            else if ((NodeList.Count + startIndex - endIndex) % (NodeList.Count) == 1)
            {
                // Reverses this cycle's own NodeList in place, and the returned cycle shares that
                // list.
                NodeList.Reverse();
                return new Cycle(NodeList);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Walks the edges through the adjacency map, taking at each vertex the first of its first
        /// two edges not yet used, so each vertex reached needs at least two edges. edges[0] is
        /// marked used first, so the walk leaves its StartNode the other way round. The walk stops
        /// when no edges remain or the current list holds one vertex per input edge. Example:
        /// (1,2), (2,3), (3,1) gives 1, 3, 2.
        /// </summary>
        public static List<Cycle> FormCycle(List<Edge> edges)
        {
            List<Cycle> resCycleList = new List<Cycle>();
            List<Vertex> vertexList = new List<Vertex>();
            Vertex currentEnd = edges[0].StartNode;
            vertexList.Add(currentEnd);
            var nextStart = currentEnd;
            var vertexdic = Graph.GenerateLinks(edges);
            List<Edge> edgeUsedalready = new List<Edge>()
            {
                edges[0]
            };
            do
            {
                var nextEndList = vertexdic[nextStart];
                if (!edgeUsedalready.Contains(nextEndList[0]))
                {
                    nextStart = nextEndList[0].GetNextNode(nextStart);
                    edgeUsedalready.Add(nextEndList[0]);
                    vertexList.Add(nextStart);
                }
                else if (!edgeUsedalready.Contains(nextEndList[1]))
                {
                    nextStart = nextEndList[1].GetNextNode(nextStart);
                    edgeUsedalready.Add(nextEndList[1]);
                    vertexList.Add(nextStart);
                }
                else
                {
                    var restEdge = edges.Except(edgeUsedalready);
                    if (restEdge.Count() == 0)
                    {
                        break;
                    }
                    else
                    {
                        // Both edges here are used, but edges remain: the vertices so far become
                        // one cycle, and the walk restarts from an unused edge's StartNode.
                        resCycleList.Add(new Cycle(vertexList));
                        vertexList = new List<Vertex>();
                        nextStart = restEdge.First().StartNode;
                        continue;
                    }
                }
            } while (vertexList.Count != edges.Count);
            resCycleList.Add(new Cycle(vertexList));
            return resCycleList;
        }

        /// <summary>
        /// True when exactly one of the two cycles contains the edge.
        /// </summary>
        private static bool CommonToBoth(Cycle c1, Cycle c2, Edge edge)
        {
            bool c1Contains = c1.ContainTheEdge(edge);
            bool c2Contains = c2.ContainTheEdge(edge);
            return c1Contains ^ c2Contains;
        }

        public bool ContainTheEdge(Edge edge)
        {
            return EdgeList.Contains(edge);
        }

        public static bool ContainsCommonEdge(Cycle c1, Cycle c2)
        {
            return CommonEdges(c1, c2).Count != 0;
        }

        /// <summary>
        /// Intersect yields each shared edge once, matched by Edge equality.
        /// </summary>
        public static List<Edge> CommonEdges(Cycle c1, Cycle c2)
        {
            List<Edge> list1 = c1.EdgeList;
            List<Edge> list2 = c2.EdgeList;
            return list1.Intersect(list2).ToList();
        }


        /// <summary>
        /// Counts this cycle's edges that also appear in the given list.
        /// </summary>
        public int TotNumberOfEdges(List<Edge> edges)
        {
            return EdgeList.Count(row => edges.Contains(row));


        }

        /// <summary>
        /// Orders by vertex count, so sorting puts shorter cycles first.
        /// </summary>
        public int CompareTo(Cycle other)
        {
            return NodeList.Count - other.NodeList.Count;

        }
        /// <summary>
        /// Compares node lists through AllItemSameWith, and it must agree with GetHashCode for
        /// Distinct to merge equal cycles.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ccl = (Cycle)obj;
            return NodeList.AllItemSameWith(ccl.NodeList);

        }
        public override int GetHashCode()
        {
            return NodeList.GetHashCodeOrderNotImportant();

        }

    }
}
