/*
 * Holds a pipe line's two end nodes as a directed pair with value equality, so it can key
 * dictionaries; Ordered gives a direction-free copy.
 */
using System;

namespace DALSARIO.LoopWin.Engine.BasicCal
{
    internal class LineNodes
    {
        public int Node1
        {
            get;
            set;
        }

        public int Node2
        {
            get;
            set;
        }

        #region Constructors

        public LineNodes(int node1, int node2)
        {
            Node1 = node1;
            Node2 = node2;
        }

        #endregion

        #region Ordering

        /// <summary>
        /// Returns a new object with the smaller node first, so (5,2) becomes (2,5). A key built
        /// this way is unaffected by later edits to a line's Nodes.
        /// </summary>
        public LineNodes Ordered()
        {
            if (Node1 > Node2)
            {
                return new LineNodes(Node2, Node1);
            }
            else
            {
                return new LineNodes(Node1, Node2);
            }
        }
        #endregion

        #region Equality testing

        /// <summary>
        /// Compares both fields in order, so (2,5) does not equal (5,2); both operands are
        /// dereferenced, so neither may be null.
        /// </summary>
        public static Boolean operator == (LineNodes ln1, LineNodes ln2)
        {
            if (ln1.Node1 == ln2.Node1 && ln1.Node2 == ln2.Node2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator != (LineNodes ln1, LineNodes ln2)
        {
            if (ln1.Node1 == ln2.Node1 && ln1.Node2 == ln2.Node2)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool Equals(object obj)
        {
            LineNodes ln2 = obj as LineNodes;

            // Casting to Object makes this a reference null test instead of a call to the
            // overloaded ==, which would dereference null.
            if ((Object) ln2 == null)
            {
                return false;
            }
            else
            {
                return (Node1 == ln2.Node1) && (Node2 == ln2.Node2);
            }
        }

        #endregion

        public override  int GetHashCode()
        {
            // XOR gives (2,5) and (5,2) the same hash while Equals still tells them apart.
            return Node1 ^ Node2;
        }
        
    }
}
