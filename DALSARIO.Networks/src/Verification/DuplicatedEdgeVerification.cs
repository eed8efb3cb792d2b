/*
 * Finds edges that join the same pair of node marks, in either direction, and reports one error
 * per group, listing the edge marks in that group. The check subscribes to the network monitor's
 * change event at construction. On each change it rebuilds all outputs from scratch by grouping
 * every edge under an unordered start/end mark key in a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Verification
{
    public class DuplicatedEdgeVerification<E, N> : VerificationBase where E : class, IEdge<N> where N : INode
    {
        private readonly IEntityDisplayFactory<IEnumerable<E>> _displayFac;
        private readonly string _edgeName;
        private NetworkMonitor<E, N> Network { get; }

        public DuplicatedEdgeVerification(NetworkMonitor<E, N> network, IEntityDisplayFactory<IEnumerable<E>> displayFac,string edgeName)
        {
            _displayFac = displayFac;
            _edgeName = edgeName;
            Network = network;
            Network.NetworkChanged += OnNetworkChanged;
            Update();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Key for an unordered pair of node marks: A–B and B–A compare equal, and the XOR hash is
        /// symmetric, so both orders land in the same bucket; edges marked (N1,N2) and (N2,N1)
        /// share one key.
        /// </summary>
        private class StartEndMark
        {
            public string Start { get; set; }
            public string End { get; set; }
            public StartEndMark(string start, string end)
            {
                Start = start;
                End = end;
            }

            public override bool Equals(object obj)
            {
                var ob = (StartEndMark) obj;
                if ((Start == ob.Start && End == ob.End) || (Start == ob.End && End == ob.Start))
                {
                    return true;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return Start.GetHashCode() ^ End.GetHashCode();
            }
        }

        /// <summary>
        /// Groups every edge by its end-node marks, including groups of one; the filtering to
        /// duplicates happens in DuplicatedEdgeNodeMarks.
        /// </summary>
        private Dictionary<StartEndMark, List<E>> FindDuplicatedMarks()
        {
            var dic = new Dictionary<StartEndMark, List<E>>();
            foreach (var ed in Network.AllEntities)
            {
                var mark = new StartEndMark(ed.From.Mark, ed.To.Mark);
                // ContainsKey relies on StartEndMark's Equals and GetHashCode, so reversed edges
                // join the same list.
                if (!dic.ContainsKey(mark))
                {
                    dic[mark] = new List<E> {ed};
                }
                else
                {
                    dic[mark].Add(ed);
                }
            }
            return dic;
        }

        private IEnumerable<Tuple<StartEndMark, List<E>>> DuplicatedEdgeNodeMarks
        {
            get
            {
                // Only groups with more than one edge are kept, and the dictionary is rebuilt each
                // time this is enumerated.
                return FindDuplicatedMarks().Where(res => res.Value.Count > 1).Select(res => new Tuple<StartEndMark, List<E>>(res.Key,res.Value));
            }
        }

        private string ConcatMarks(List<E> edge)
        {
            // Joins edge marks with commas; marks P1, P2 and P3 give "P1,P2,P3". Groups reaching
            // here have at least two edges, so Aggregate always has input.
            return edge.Select(ed => ed.Mark).Aggregate((e1, e2) => e1 + "," + e2);
        }

        private void Update()
        {
            ClearOutputs();
            foreach (var res in DuplicatedEdgeNodeMarks)
            {
                // With edge name "pipe" and edges P1 and P2, the message reads "Pipe P1,P2
                // contains same nodes".
                AddOutput(new VerificationOutput(UppercaseFirst(_edgeName) + " " + ConcatMarks(res.Item2) + " contains same nodes",
                VerificationOutput.Level.Error, _displayFac.Create(res.Item2),
                "delete one of the duplicated edge"));
            }
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise it upper-cases only the first
        /// character and leaves the rest as given.
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.
            return char.ToUpper(s[0]) + s.Substring(1);
        }
    }
}
