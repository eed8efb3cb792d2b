/*
 * Computes invert-level figures at a node from the edges joined to it. CreateNodeConnection builds
 * the node-to-edges lookup. MaxIL, MinIL and MaxDepth pass that lookup to ILFunc, which gathers
 * one value per matching edge end and reduces the list with max or min.
 */
using DALSARIO.Networks.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Networks.Data.Algorithms
{
    public static class NetworkAnalysis<U, T> where U:INode where T:IEdge<U>
    {
        /// <summary>
        /// Edge ends are matched to the node by Mark, not by reference. A node missing from the
        /// map, or with no matching end, gives 0.
        /// </summary>
        static double ILFunc(Dictionary<U, List<T>> nodeConnection, U mh, Func<U, double, double> variables, Func<List<double>, double> listFunc)
        {
            if (!nodeConnection.ContainsKey(mh))
            {
                return 0;
            }
            else
            {
                List<double> ilList = new();

                // Edges whose To end matches add their end invert level, and those whose From end
                // matches add their start level; an edge whose ends both match adds two values.
                foreach (T sw in nodeConnection[mh].Where(sw => sw.To.Mark == mh.Mark))
                {
                    ilList.Add(variables(sw.To, sw.EndInvertLevel));
                }

                foreach (T sw in nodeConnection[mh].Where(sw => sw.From.Mark == mh.Mark))
                {
                    ilList.Add(variables(sw.From, sw.StartInvertLevel));
                }

                if (ilList.Count == 0)
                {
                    return 0;
                }
                else
                {
                    return listFunc(ilList);
                }
            }
        }    

        public static double MaxIL(Dictionary<U, List<T>> nodeConnection, U mh)
        {
            return ILFunc(nodeConnection, mh, (u,il)=> { return il; }, (ilList)=>{ return ilList.Max(); });
        }

        public static double MinIL(Dictionary<U, List<T>> nodeConnection, U mh)
        {
            return ILFunc(nodeConnection, mh, (u, il) => { return il; }, (ilList) => { return ilList.Min(); });
        }

        public static double MaxDepth(Dictionary<U, List<T>> nodeConnection, U mh)
        {
            // Depth is ground level minus invert, so ground 10.0 with invert 7.5 gives 2.5; the
            // largest depth is returned.
            return ILFunc(nodeConnection, mh, (u, il) => { return u.GroundLevel - il; }, (list) => { return list.Max(); });
        }

        public static Dictionary<U,List<T>> CreateNodeConnection(IList<T> pipes)
        {
            Dictionary<U, List<T>> nodeConnection = new();
            foreach (T sw in pipes)
            {
                if (!nodeConnection.ContainsKey(sw.From))
                {
                    nodeConnection.Add(sw.From, new List<T>());
                }
                // Each edge is listed under both of its end nodes; if From and To are the same
                // key, it appears twice in that list.
                nodeConnection[sw.From].Add(sw);

                if (!nodeConnection.ContainsKey(sw.To))
                {
                    nodeConnection.Add(sw.To, new List<T>());
                }
                nodeConnection[sw.To].Add(sw);
            }

            return nodeConnection;
        }
    }

    
}
