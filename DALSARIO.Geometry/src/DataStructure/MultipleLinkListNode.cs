/*
 * Graph node that holds a value and a list of neighbours, and walks depth-first to collect every
 * value reachable from it. The visited flag is state shared across walks: the walk sets it, and
 * nothing here resets it, so a later walk from any node already reached returns an empty list.
 */
using System.Collections.Generic;

namespace DALSARIO.Geometry.DataStructure
{
    public class MultipleLinkListNode<T>
    {
        public T Node { get; private set; }
        public bool IsVisited { get; set; }
        public List<MultipleLinkListNode<T>> ConnectedList { get; private set; }

        public MultipleLinkListNode(T node)
        {
            this.Node = node;
            this.IsVisited = false;
            this.ConnectedList = new List<MultipleLinkListNode<T>>();
        }

        public List<T> FindAllConnectedElement()
        {
            // Stopping at visited nodes keeps cycles from recursing forever, since neighbours can
            // link back to each other in both directions.
            if(this.IsVisited) return new List<T>();
            this.IsVisited = true;

            var list = new List<T>();
            list.Add(this.Node);
            for (var i = 0; i < this.ConnectedList.Count; i++)
            {
                var returnList = this.ConnectedList[i].FindAllConnectedElement();
                list.AddRange(returnList);
            }

            return list;
        }
    }
}
