/*
 * Models a graph vertex as a value type identified only by Index. Equality, hashing, ordering, the
 * string form and the INode Mark all derive from that one integer.
 */
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.GraphAlgorithm
{
    public struct Vertex : System.IComparable<Vertex>, INode
    {
        public int Index;

        public Vertex(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Mark is the index as text. The setter throws a FormatException for text that is not an
        /// integer.
        /// </summary>
        public string Mark
        {
            get
            {
                return Index.ToString();
            }
            set
            {
                Index = int.Parse(value);
            }
        }

        public int CompareTo(Vertex other)
        {
            // A negative result means this vertex has the smaller index.
            return Index - other.Index;
        }
        public override string ToString()
        {
            return Index.ToString();
        }

        public static bool operator ==(Vertex v1, Vertex v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Vertex v1, Vertex v2)
        {
            return !v1.Equals(v2);
        }

        public bool Equals(Vertex other)
        {
            return other.Index == Index;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Only a boxed Vertex can be equal. Any other type, even one holding the same index,
            // gives false.
            if (obj.GetType() != typeof(Vertex))
            {
                return false;
            }
            return Equals((Vertex)obj);
        }

        public override int GetHashCode()
        {
            return Index.GetHashCode();
        }
    }
}
