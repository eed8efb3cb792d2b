/*
 * Ordered pair of graph vertices, built from an Edge's start and end nodes, from two vertex ids or
 * from two Vertex values. The ==, != and Equals checks are order-sensitive: they match first with
 * first and second with second. IsEqualEdge instead accepts an Edge in either direction.
 */
using DALSARIO.GraphAlgorithm;

namespace DALSARIO.LoopWin.Engine.ConnectionAnalysis
{
    internal struct DirectionEdge
    {
        public Vertex FirstVertex;
        public Vertex SecondVertex;

        public DirectionEdge(Edge edge) : this(edge.StartNode, edge.EndNode)
        {

        }

        public DirectionEdge(int firstVertex, int secondVertex) : this(new Vertex(firstVertex), new Vertex(secondVertex))
        {
        }

        public DirectionEdge(Vertex firstVertex, Vertex secondVertex)
        {
            FirstVertex = firstVertex;
            SecondVertex = secondVertex;
        }

        public bool Contains(Vertex vertex)
        {
            if (this.FirstVertex == vertex)
                return true;
            if (this.SecondVertex == vertex)
                return true;
            return false;
        }

        public override string ToString()
        {
            return FirstVertex.ToString() + "," + SecondVertex.ToString();
        }

        public static bool operator ==(DirectionEdge e1, DirectionEdge e2)
        {
            // Goes through the static object.Equals, which boxes both structs and calls the Equals
            // override below.
            return Equals(e1, e2);
        }

        public static bool operator !=(DirectionEdge e1, DirectionEdge e2)
        {
            return !Equals(e1, e2);
        }

        public bool IsEqualEdge(Edge edge)
        {
            if (this.FirstVertex == edge.StartNode && this.SecondVertex == edge.EndNode)
                return true;

            // This is the reversed match: the pair (B,A) equals an Edge from A to B here, even
            // though it differs from DirectionEdge (A,B) under ==.
            if (this.FirstVertex == edge.EndNode && this.SecondVertex == edge.StartNode)
                return true;

            return false;
        }


        public override bool Equals(object obj)
        {
            DirectionEdge dEdge = (DirectionEdge)obj;
            return Equals(this.FirstVertex, dEdge.FirstVertex) && Equals(this.SecondVertex, dEdge.SecondVertex);
        }

        public override int GetHashCode()
        {
            // XOR is symmetric, so (A,B) and (B,A) share a hash code yet compare unequal; this
            // only costs hash-bucket collisions.
            return FirstVertex.GetHashCode() ^ SecondVertex.GetHashCode();
        }


    }
}
