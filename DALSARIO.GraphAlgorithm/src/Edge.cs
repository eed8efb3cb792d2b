/*
 * Models an undirected graph edge between two vertices. Direction is kept in StartNode and EndNode
 * and can be flipped by Reverse. Equals, == and GetHashCode treat both orders as the same edge, so
 * an edge matches in dictionaries and Except calls whichever way round it is stored.
 */
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Extension;
using System;
using System.Linq;

namespace DALSARIO.GraphAlgorithm
{
    public class Edge : IComparable<Edge>, IBranch<Vertex>
    {
        public bool IsVisited = false;

        public void Reverse()
        {
            // Swapping the ends leaves Equals and GetHashCode unchanged, so a reversed edge still
            // matches its dictionary entries.
            var temp = this.EndNode;
            this.EndNode = this.StartNode;
            this.StartNode = temp;
        }

        public Edge(int firstVertex, int secondVertex) : this(new Vertex(firstVertex), new Vertex(secondVertex))
        {

        }

        /// <summary>
        /// 에지 비용 1 디폴트
        /// </summary>
        /// <param name="firstVertex"></param>
        /// <param name="secondVertex"></param>
        public Edge(Vertex firstVertex, Vertex secondVertex) : this(firstVertex, secondVertex, 1)
        {

        }

        /// <summary>
        /// 그래프에서 엣지를 정의
        /// </summary>
        /// <param name="firstVertex"></param>
        /// <param name="secondVertex"></param>
        private Edge(Vertex firstVertex, Vertex secondVertex, int cost)
        {
            this.StartNode = firstVertex;
            this.EndNode = secondVertex;
        }

        /// <summary>
        /// 주어진 정점으로부터 다른 Vertex가 받아짐.
        /// </summary>
        /// <param name="v1"></param>
        /// <returns></returns>
        public Vertex GetNextNode(Vertex v1)
        {
            // Returns the opposite endpoint, e.g. 3 on edge 3:7 gives 7; a vertex that is neither
            // end throws CycleBaseAlgoException.
            if (v1 == this.StartNode)
            {
                return this.EndNode;
            }

            if (v1 == this.EndNode)
            {
                return this.StartNode;
            }

            throw new CycleBaseAlgoException();
        }
        INode IBranch.EndNode
        {
            get
            {
                return EndNode;
            }
        }

        public string Mark { get; } = "";

        /// <summary>
        /// 에지가 주어진 정점을 가지는 지 유무를 반환.
        /// </summary>
        /// <param name="vertex"></param>
        /// <returns></returns>
        public bool ContainsVertex(Vertex vertex)
        {
            return (this.StartNode == vertex || this.EndNode == vertex);
        }

        public Vertex StartNode { get; private set; }

        public Vertex EndNode { get; private set; }

        public override string ToString()
        {
            return this.StartNode.ToString() + ":" + this.EndNode.ToString();
        }

        public override bool Equals(object obj)
        {
            var edge = (Edge)obj;

            // Matches regardless of direction: 1:2 equals 2:1.
            return ((this.StartNode == edge.StartNode) && (this.EndNode == edge.EndNode)) ||
                   ((this.StartNode == edge.EndNode) && (this.EndNode == edge.StartNode));
        }

        public override int GetHashCode()
        {
            int hashStart = this.StartNode.GetHashCode();
            int hashEnd = this.EndNode.GetHashCode();

            // Combines the two endpoint hashes in a fixed order, larger first, so both directions
            // of one edge hash alike, as Equals requires.
            if (hashStart > hashEnd)
            {
                return (8191 * hashStart) ^ (127 * hashEnd);
            }
            else
            {
                return (8191 * hashEnd) ^ (127 * hashStart);
            }
        }


        public static bool operator ==(Edge e1, Edge e2)
        {
            // object.Equals returns true for two nulls and false when only one is null, before
            // calling Equals.
            return object.Equals(e1, e2);
        }

        public static bool operator !=(Edge e1, Edge e2)
        {
            return !object.Equals(e1, e2);
        }

        public int CompareTo(Edge other)
        {
            // Orders by the sum of endpoint indices: 1:4 against 2:2 gives 5 - 4 = 1, so 1:4 sorts
            // after; different edges with equal sums compare as 0.
            return (this.StartNode.Index + this.EndNode.Index) - (other.StartNode.Index + other.EndNode.Index);
        }

        INode IBranch.StartNode
        {
            get
            {
                return this.StartNode;
            }
        }
    }
}
