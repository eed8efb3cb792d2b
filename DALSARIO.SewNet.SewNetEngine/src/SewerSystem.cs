/*
 * Tree of sewers in which each node holds one sewer and its upstream subtrees; traversal visits
 * upstream pipes before downstream ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerSystem
    {
        public ISewer Sewer { get; set; }
        public List<SewerSystem> UpstreamParts { get; set; }
        internal SewerSystem() { }
        /// <summary>
        /// Post-order: gravity subtrees first, then force-main ones, then this node's sewer if set;
        /// UpstreamParts must not be null.
        /// </summary>
        public void DepthFirstTraverse(Action<ISewer> handler)
        {
            UpstreamParts.Where(s => s.Sewer.IsGravitySewer).ToList().ForEach(s => s.DepthFirstTraverse(handler));
            UpstreamParts.Where(s => !s.Sewer.IsGravitySewer).ToList().ForEach(s => s.DepthFirstTraverse(handler));
            if (Sewer != null)
            {
                handler(Sewer);
            }
        }
        public ISet<ISewer> Flatten()
        {
            ISet<ISewer> res = new HashSet<ISewer>();
            DepthFirstTraverse(s => res.Add(s));
            return res;
        }
    }
}
