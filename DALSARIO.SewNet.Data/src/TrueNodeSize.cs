/*
 * Sizes a node from the sewers connected to it, taking the largest inner or outer pipe diameter
 * among them, and zero when none are connected.
 */
using DALSARIO.SewNet.Data.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.Data
{
    public class TrueNodeSize : DALSARIO.Networks.Data.TrueNodeSize<Node, Sewer>
    {
        public TrueNodeSize(IEnumerable<Sewer> sewers) : base(sewers)
        {
        }

        /// <summary>
        /// The empty accessors ignore subscriptions, so this event never fires.
        /// </summary>
        public override event EventHandler SizeChanged
        {
            add { }
            remove { }
        }

        protected override double GetInnerSize(List<Sewer> connectedEdges) =>
            GetDiameterSize(connectedEdges, d => d.Diameter.InnerDiameter);

        /// <summary>
        /// The largest outer diameter, which already holds both walls; for example ID 0.44 and a
        /// thickness of 0.03 give 0.5.
        /// </summary>
        protected override double GetOuterSize(List<Sewer> connectedEdges) =>
            GetDiameterSize(connectedEdges, d => d.Diameter.OuterDiameter);

        private double GetDiameterSize(List<Sewer> connectingEdges, Func<Sewer, double> diameterFunc)
        {
            // Max throws on an empty sequence, so a node with no sewers gets 0 instead.
            if (connectingEdges.Count == 0)
                return 0;
            return connectingEdges.Max(diameterFunc);
        }
    }
}
