/*
 * Finds paths and short cycles in an undirected edge list. The two instance methods use the
 * adjacency map from Graph.GenerateLinks for a depth-first search from the start to the end of
 * startEndPath that never uses startEndPath itself. The current path is kept on one stack, and the
 * search either must or must not cross a chosen edge. The recursion pushes the route onto a second
 * stack as it unwinds, and the caller turns that stack into edges. BreadthFirstSearch instead
 * forces each edge at the start vertex, then at the end vertex, into an index-based breadth-first
 * search, wraps each found path as a Cycle and keeps the shorter of overlapping cycles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    internal class BFS
    {
        public List<Edge> FindPathMustNotVisit(List<Edge> edges , Edge mustNotVisitPath ,  Edge startEndPath)
        {
            // Clears IsVisited flags left on these edge objects by an earlier search; the
            // recursion sets the flag on each edge it steps along.
            edges.ForEach(Edge => Edge.IsVisited = false);
            var vertexDic = Graph.GenerateLinks(edges);
            Stack<Vertex> queus = new Stack<Vertex>();
            Stack<Vertex> visitedStack = new Stack<Vertex>();
            bool criticalPathVisited = false;
            // The start is not put on visitedStack here, so coming back to it is handled by the
            // startVertex branch in the recursion. Passing startEndPath as the arriving edge keeps
            // the search off the direct start-end edge.
            MustNotVisitPathBFD(vertexDic, mustNotVisitPath, startEndPath, ref criticalPathVisited, startEndPath.StartNode, startEndPath.StartNode, startEndPath.EndNode, queus, visitedStack);
            // On success the recursion pushed the end first and the start's neighbour last, so
            // pushing the start leaves the route in order from the top. On failure only the start
            // is on the stack, and the result is empty.
            queus.Push(startEndPath.StartNode);
            List<Edge> res = new List<Edge>();
            Vertex vout = queus.Pop();
            while (queus.Count != 0)
            {
                Vertex v = queus.Pop();
                // Each edge runs from the later vertex back to the earlier one: route 1, 2, 3
                // yields Edge(2,1) then Edge(3,2).
                res.Add(new Edge(v, vout));

                vout = v;
            }
            return res;
        }

        public List<Edge> FindPathMustVisited(List<Edge> edges, Edge mustVisitPath , Edge startEndPath)
        {
            edges.ForEach(Edge => Edge.IsVisited = false);
            var vertexDic = Graph.GenerateLinks(edges);
            Stack<Vertex> queus = new Stack<Vertex>();
            Stack<Vertex> visitedStack = new Stack<Vertex>();
            bool criticalPathVisited = false;
            // Putting the start on the path up front stops the search from stepping back into it.
            visitedStack.Push(startEndPath.StartNode);
            MustVisitPathBFD(vertexDic, mustVisitPath, startEndPath, ref criticalPathVisited, startEndPath.StartNode, startEndPath.StartNode, startEndPath.EndNode, queus, visitedStack);
            queus.Push(startEndPath.StartNode);

            List<Edge> res = new List<Edge>();
            Vertex vout = queus.Pop();
            while (queus.Count != 0)
            {
                Vertex v = queus.Pop();
                res.Add(new Edge(v, vout));

                vout = v;
            }
            return res;
        }

        /// <summary>
        /// Depth-first step from v1. It tries each edge at v1 whose far vertex is not already on
        /// the current path (visitedStack) and returns true once it reaches v2 having crossed
        /// mustVisitedPath. criticalPathVisited is shared through the recursion by ref and records
        /// whether the current path holds that edge. oldPath is the edge used to reach v1 and is
        /// not taken back. Vertices go onto queus only on success, deepest first.
        /// </summary>
        private bool MustVisitPathBFD(Dictionary<Vertex, List<Edge>> vertexDic, Edge mustVisitedPath, Edge oldPath, ref bool criticalPathVisited, Vertex startVertex, Vertex v1, Vertex v2, Stack<Vertex> queus, Stack<Vertex> visitedStack)
        {
            List<Edge> nextNodeEdgeList = vertexDic[v1];

            if (nextNodeEdgeList.Count == 0)
            {
                return false;
            }

            foreach (var edge in nextNodeEdgeList)
            {
                var retrun = edge.GetNextNode(v1);
                if (!visitedStack.Contains(retrun))
                {
                    if (mustVisitedPath == edge)
                    {
                        criticalPathVisited = true;
                    }
                    if (edge == oldPath)
                    {
                        continue;
                    }

                    edge.IsVisited = true;
                    visitedStack.Push(retrun);

                    // Reaching v2 without the required edge ends only this branch: the vertex
                    // comes off the path and the next edge at v1 is tried.
                    if (retrun == v2)
                    {
                        if (criticalPathVisited)
                        {
                            queus.Push(retrun);
                            return true;
                        }
                        else
                        {
                            visitedStack.Pop();
                            continue;
                        }


                    }

                    if (retrun == startVertex)
                    {
                        if(edge == mustVisitedPath)
                        {
                            criticalPathVisited = false;
                        }
                        return false;
                    }
                    // After a deeper success this vertex is pushed above those below it, so the
                    // route builds up from the end backwards.
                    if (MustVisitPathBFD(vertexDic, mustVisitedPath, edge, ref criticalPathVisited, startVertex, retrun, v2, queus, visitedStack) == true)
                    {
                        queus.Push(retrun);
                        return true;
                    }
                    // Backtracking: the vertex leaves the path, and if the edge being undone was
                    // the required one, the path no longer contains it.
                    visitedStack.Pop();
                    if (edge == mustVisitedPath)
                    {
                        criticalPathVisited = false;
                    }

                }

            }
            return false;


        }

        /// <summary>
        /// Same walk as MustVisitPathBFD with the test reversed: mustVisitedPath is the edge to
        /// avoid, and v2 counts as reached only while criticalPathVisited is false. A path that
        /// crosses the edge is still extended and is rejected only on arriving at v2.
        /// </summary>
        private bool MustNotVisitPathBFD(Dictionary<Vertex, List<Edge>> vertexDic, Edge mustVisitedPath, Edge oldPath, ref bool criticalPathVisited, Vertex startVertex, Vertex v1, Vertex v2, Stack<Vertex> queus, Stack<Vertex> visitedStack)
        {
            List<Edge> nextNodeEdgeList = vertexDic[v1];

            if (nextNodeEdgeList.Count == 0)
            {
                return false;
            }

            foreach (var edge in nextNodeEdgeList)
            {
                var retrun = edge.GetNextNode(v1);
                if (!visitedStack.Contains(retrun))
                {
                    if (mustVisitedPath == edge)
                    {
                        criticalPathVisited = true;
                    }
                    if (edge == oldPath)
                    {
                        continue;
                    }

                    edge.IsVisited = true;
                    visitedStack.Push(retrun);

                    if (retrun == v2)
                    {
                        // A path to v2 that holds the avoided edge is undone, and the flag is
                        // cleared if this very step crossed it.
                        if (criticalPathVisited)
                        {
                            visitedStack.Pop();
                            if (edge == mustVisitedPath)
                            {
                                criticalPathVisited = false;
                            }
                            continue;
                        }
                        else
                        {
                            queus.Push(retrun);
                            return true;
                        }
                    }

                    // Coming back to the start closes a loop instead of making progress, so the
                    // step is undone and the next edge tried.
                    if (retrun == startVertex)
                    {
                        if (edge == mustVisitedPath)
                        {
                            criticalPathVisited = false;
                        }
                        visitedStack.Pop();
                        continue;
                    }
                    if (MustNotVisitPathBFD(vertexDic, mustVisitedPath, edge, ref criticalPathVisited, startVertex, retrun, v2, queus, visitedStack) == true)
                    {
                        queus.Push(retrun);
                        return true;
                    }
                    if (edge == mustVisitedPath)
                    {
                        criticalPathVisited = false;
                    }
                    visitedStack.Pop();
                    

                }

            }
            return false;


        }

        /// <summary>
        /// Collects cycles through start and end by running one search per edge at start and one
        /// per edge at end. Each start-to-end path becomes a cycle through Cycle's wrap-around edge
        /// from the last vertex to the first. Duplicates and longer overlapping cycles are then
        /// pruned.
        /// </summary>
        public static List<Cycle> BreadthFirstSearch(List<Edge> edges, Vertex start, Vertex end)
        {
            var list = Graph.GenerateLinks(edges);
            var resPath = BreathFirstSearchRunEdges(edges, start, end, list[start]);
            var resPath2 = BreathFirstSearchRunEdges(edges, start, end, list[end]);
            var resPathList = new List<Cycle>(resPath);
            resPathList.AddRange(resPath2);
            resPathList = FormMinimalCycle(resPathList);
            return resPathList;
        }
        /// <summary>
        /// Each incoming cycle is added if no equal one is present, and every earlier entry that
        /// shares more than two vertices with it and has more vertices is replaced by it. Example:
        /// res holds a 6-vertex cycle A, and an incoming 4-vertex B shares three vertices with A; B
        /// is appended, then A's slot is overwritten with B.
        /// </summary>
        internal static List<Cycle> FormMinimalCycle(List<Cycle> cycleList)
        {
            List<Cycle> res = new List<Cycle>();
            for (int i = 0; i < cycleList.Count; i++)
            {
                if (!res.Contains(cycleList[i]))
                {
                    res.Add(cycleList[i]);
                }
                for (int j = 0; j < res.Count; j++)
                {
                    // Cycle has no == overload, so this is reference equality and stops at the
                    // slot holding this exact object.
                    if (res[j] == cycleList[i])
                        break;
                    if (IsTwoCycleOverlap(res[j], cycleList[i]))
                    {
                        if (res[j].NodeList.Count > cycleList[i].NodeList.Count)
                            res[j] = cycleList[i];

                    }
                }
            }
            // Replacement can put one cycle in several slots; Distinct collapses them through
            // Equals and GetHashCode.
            return res.Distinct().ToList();
        }


        /// <summary>
        /// Takes every edge in EdgeEndList out of a copy of the graph, then puts them back one at a
        /// time, so each search must use that single edge among them. Example: with edges (1,2) and
        /// (1,3) at vertex 1, one search sees only (1,2) of the pair and the other only (1,3).
        /// Searches finding no path add nothing.
        /// </summary>
        private static List<Cycle> BreathFirstSearchRunEdges(List<Edge> edges, Vertex start, Vertex end, List<Edge> EdgeEndList)
        {
            List<Edge> edgeCopyList = new List<Edge>(edges);
            edgeCopyList.RemoveAll((Edge row) => EdgeEndList.Contains(row));
            List<Cycle> resPathList = new List<Cycle>();
            for (int i = 0; i < EdgeEndList.Count; i++)
            {
                edgeCopyList.Add(EdgeEndList[i]);
                List<Vertex> resPath = BreadthFirstSearch2(Graph.GenerateLinks(edgeCopyList), start.Index, end.Index);
                edgeCopyList.Remove(EdgeEndList[i]);
                if (resPath.Count == 0)
                    continue;
                Cycle cyclePath = new Cycle(resPath);
                resPathList.Add(cyclePath);

            }
            return resPathList;
        }

        /// <summary>
        /// Cycles sharing at most two vertices are treated as not overlapping.
        /// </summary>
        private static bool IsTwoCycleOverlap(Cycle c1, Cycle c2)
        {
            if (c1.NodeList.Intersect(c2.NodeList).Count() > 2)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Breadth-first tree entry: curr is the vertex index, and prev is the track slot of the
        /// vertex it was reached from.
        /// </summary>
        private struct TrackEntry
        {
            public int curr;
            public int prev;
        }
        /// <summary>
        /// Breadth-first search by vertex index that returns the shortest start-to-end path as new
        /// Vertex objects, or an empty list if end is not reached. A dictionary key counts as a
        /// neighbour of v when its edge list contains Edge(keyIndex, v), so each dequeue scans the
        /// whole dictionary.
        /// </summary>
        private static List<Vertex> BreadthFirstSearch2(Dictionary<Vertex, List<Edge>> dict, int start, int end)
        {
            List<int> visited = new List<int>();
            var queus = new Queue<int>();
            queus.Enqueue(start);
            visited.Add(start);
            bool find = false;

            TrackEntry[] track = new TrackEntry[dict.Count + 1];
            int[] res = new int[dict.Count + 1];

            track[0].curr = start;
            track[0].prev = 0;

            // j is the last filled track slot, and k is the slot of the vertex being expanded.
            // Vertices are dequeued in the order they were written to track, so the k-th dequeue
            // is track[k].
            int j = 0;
            int k = 0;
            while (queus.Count != 0 && find == false)
            {
                var v = queus.Dequeue();
                foreach (var endList in dict)
                {
                    if (find == true)
                        break;

                    if (!visited.Contains(endList.Key.Index) && endList.Value.Contains(new Edge(endList.Key.Index, v)))
                    {
                        queus.Enqueue(endList.Key.Index);
                        visited.Add(endList.Key.Index);
                        j++;
                        track[j].curr = endList.Key.Index;
                        track[j].prev = k;
                        if (endList.Key.Index == end)
                        {
                            find = true;
                            break;
                        }
                    }
                }
                k++;
            }
            k = 0;
            // Follows prev links from the last discovered vertex back to slot 0, writing the path
            // reversed. Example: start 1, edges 1-2 and 2-3, end 3 give track {1,0}, {2,0}, {3,1},
            // so res becomes 3, 2, 1 with k = 2.
            while (j != 0)
            {
                res[k] = track[j].curr;
                j = track[j].prev;
                k++;
            }
            res[k] = track[0].curr;

            j = 0;
            // Reverses res[0..k] in place; for k = 2 it swaps res[0] with res[2] and res[1] with
            // itself, giving 1, 2, 3.
            while (j <= k / 2)
            {
                int temp = res[j];
                res[j] = res[k - j];
                res[k - j] = temp;
                j++;
            }
            List<Vertex> resultW = new List<Vertex>();
            for (j = 0; j <= k; j++)
            {
                resultW.Add(new Vertex(res[j]));

            }
            // The rebuilt list is dropped when end was never found.
            return find ? resultW : new List<Vertex>();
        }

        private static List<Vertex> BreadthFirstSearch(Dictionary<Vertex, List<Edge>> dict, Vertex start, Vertex end)
        {
            List<Vertex> visited = new List<Vertex>();
            var queus = new Queue<Vertex>();
            queus.Enqueue(start);
            visited.Add(start);
            bool find = false;

            while (queus.Count != 0)
            {
                var v = queus.Dequeue();
                foreach (var endList in dict)
                {
                    if (!visited.Contains(endList.Key) && endList.Value.Contains(new Edge(endList.Key, v)))
                    {
                        queus.Enqueue(endList.Key);
                        visited.Add(endList.Key);
                        if (end == endList.Key)
                        {
                            find = true;
                        }

                    }
                    if (find == true)
                        break;

                }
            }
            return visited;
        }


    }
}
