/*
 * Finds pairs of pipes that join the same two nodes, in either direction, and reports each pair as
 * an error because a loop needs at least three nodes. This check does not react to property
 * notifications. It subscribes to the network monitor's NetworkChanged event and reruns the full
 * scan on every change, and once in the constructor. Pipes are bucketed by an endpoint comparer
 * that ignores direction, and then every pair within a bucket is reported.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class LoopVerification : VerificationBase
    {
        private readonly NetworkMonitor<Pipe, INode> _network;

        private readonly IEntityDisplayFactory<IEnumerable<Pipe>> _diplayFac;

        public LoopVerification(NetworkMonitor<Pipe, INode> network, IEntityDisplayFactory<IEnumerable<Pipe>> diplayFac)
        {
            this._diplayFac = diplayFac;
            _network = network;
            network.NetworkChanged += OnNetworkChanged;
            // Runs once at construction so the outputs reflect the network before any change event
            // arrives.
            Update();
        }

        private void OnNetworkChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void Update()
        {
            this.ClearOutputs();
            //group pipes that share the same end nodes
            var dic = new Dictionary<Pipe, List<Pipe>>(new PipeEqualityComparer());
            // The first pipe seen for an endpoint pair becomes the key. Later pipes with the same
            // or reversed endpoints go into that key's list, which also holds the key pipe itself.
            foreach (var pipe in _network.AllEntities)
            {
                if (!dic.ContainsKey(pipe))
                {
                    dic.Add(pipe, new List<Pipe>());
                }
                dic[pipe].Add(pipe);
            }

            foreach (var IDPipe in dic.Select(d => d.Value).Where(d => d.Count > 1))
            {
                // Every unordered pair is visited once. Three parallel pipes A, B and C give A-B,
                // A-C and B-C.
                for (int i = 0; i < IDPipe.Count; i++)
                {
                    for (int j = i + 1; j < IDPipe.Count; j++)
                    {
                        //Parallel pumps starting at the same node are not reported as a loop
                        if (IDPipe[i].Category is DALSARIO.LoopWin.Data.Entities.Pipes.Pump && IDPipe[j].Category is DALSARIO.LoopWin.Data.Entities.Pipes.Pump && IDPipe[i].From == IDPipe[j].From)
                        {
                            continue;
                        }
                        this.AddOutput(new VerificationOutput("Pipes " + IDPipe[i].Mark + " and " + IDPipe[j].Mark + " form a loop. ", VerificationOutput.Level.Error,
                                       _diplayFac.Create(new Pipe[] { IDPipe[i], IDPipe[j] }), "Loops must consist of at least 3 nodes."));

                    }
                }
            }
        }


        private class PipeEqualityComparer : IEqualityComparer<Pipe>
        {
            bool IEqualityComparer<Pipe>.Equals(Pipe x, Pipe y)
            {
                if (x.To == y.To && x.From == y.From)
                {
                    return true;
                }
                if (x.To == y.From && x.From == y.To)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// XOR is symmetric, so From/To and To/From give the same hash, which matches the
            /// reversed case in Equals.
            /// </summary>
            int IEqualityComparer<Pipe>.GetHashCode(Pipe obj)
            {
                return obj.From.GetHashCode() ^ obj.To.GetHashCode();
            }
        }
    }
}
