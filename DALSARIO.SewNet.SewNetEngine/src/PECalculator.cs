/*
 * Accumulates population equivalent (PE) and pump flow along each sewer system. Each node is set
 * from the sewers ending at it, using their start nodes' values, so the totals depend on
 * DepthFirstTraverse reaching start nodes before the nodes downstream of them. Chains where a
 * gravity sewer feeds non-gravity sewers without a storage well are recorded during traversal and
 * corrected afterwards. The recorded chains are cleared at the end of each system.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class PECalculator
    {
        public void Compute(IEnumerable<SewerSystem> systems)
        {
            foreach (var c in systems)
            {
                Compute(c);
            }
        }
        /// <summary>
        /// Each inner list is one chain: an incoming sewer followed by the non-gravity sewers it
        /// feeds in sequence. The field is shared by the SetPEFor calls within one Compute.
        /// </summary>
        private List<List<ISewer>> _forceMainConnections = new List<List<ISewer>>();

        public void Compute(SewerSystem system)
        {
            var sewers = system.Flatten();

            IManHole last = null;
            // Every visited sewer sets its start node. The last end node is kept so the outlet,
            // which starts no sewer, is set after the traversal.
            system.DepthFirstTraverse((sewer) =>
                                          {
                                              SetPEFor(sewers, sewer.StartNode);
                                              last = sewer.EndNode;
                                          });

            if(last!=null) SetPEFor(sewers, last);

            foreach (var list in _forceMainConnections)
            {
                // For a chain [in, f1, f2] with in's start node at 100 and PEs of 10, 5 and 3, pe
                // is 118. Start nodes then become 108 for in, 113 for f1 and 115 for f2.
                var pe = list.First().StartNode.CumulativePE + list.Sum(s => s.PE);
                list.ForEach(s => s.StartNode.CumulativePE = pe - s.PE);
            }
            _forceMainConnections.Clear();
        }

        private void SetPEFor(IEnumerable<ISewer> sewers,IManHole manhole)
        {
            // Only gravity sewers ending here add to CumulativePE, each giving its start node's PE
            // plus its own. Every sewer ending here adds pump flow: its own PumpFlow, or its start
            // node's when that is zero.
            var connectedSewerEndingAtEnd = sewers.Where(sw => sw.EndNode == manhole);
            manhole.CumulativePE = connectedSewerEndingAtEnd
                                        .Where(c => c.IsGravitySewer) 
                                        .Sum(sw => sw.StartNode.CumulativePE + sw.PE);  //Sum the PE's of gravity sewers in connection at end

            manhole.PumpFlow = connectedSewerEndingAtEnd
                                .Sum(sewer => ((sewer.PumpFlow == 0) ? sewer.StartNode.PumpFlow : sewer.PumpFlow) );   //Sum the pump flow at end

            // SingleOrDefault throws if more than one sewer starts at this node. The branch
            // assumes any non-gravity sewer's SewerType is ForceMainSewerType, and Single needs
            // exactly one incoming sewer. A sewer extends the last chain when that chain ends with
            // the incoming sewer; otherwise it starts a new chain.
            var fs = sewers.SingleOrDefault(sw => sw.StartNode == manhole);
            if (fs != null && !fs.IsGravitySewer && !(fs.SewerType as ForceMainSewerType).Properties.UseStorageWell)    //If manhole is starting point of Non-Gravity sewer add pe from end of incoming gravity sewer.
            {
                var inSewer = connectedSewerEndingAtEnd.Single();   //Incoming sewer
                manhole.PumpFlow = 0;

                if (_forceMainConnections.Any() && _forceMainConnections.Last().Last() ==  inSewer)
                {
                    _forceMainConnections.Last().Add(fs);
                }
                else
                    _forceMainConnections.Add(new List<ISewer>{inSewer, fs});
            }
        }



    }
}
