/*
 * Sizes a node as the largest inner or outer diameter of the pipes connected to it. SizeChanged
 * ignores subscribers, so it is never raised.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Networks.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using INode = DALSARIO.LoopWin.Data.Entities.INode;

namespace DALSARIO.LoopWin.Data
{
    public class TrueNodeSize : TrueNodeSize<INode, Pipe>
    {
        public TrueNodeSize(IEnumerable<Pipe> pipes) : base(pipes)
        {
        }

        public override event EventHandler SizeChanged
        {
            add { }
            remove { }
        }

        protected override double GetInnerSize(List<Pipe> connectedEdges)
        {
            return GetSize(connectedEdges, d => d.Diameter.InnerDiameter);
        }

        private double GetSize(List<Pipe> connectedEdges, Func<Pipe, double> diameterFunc)
        {
            var max = 0d;
            // Max throws on an empty list, so a node with no connected pipes gets 0; connected
            // inner diameters of 100 and 150 give 150.
            if (connectedEdges.Count > 0)
            {
                max = connectedEdges.Max(diameterFunc);
            }
            return max + 0d;
        }

        protected override double GetOuterSize(List<Pipe> connectedEdges)
        {
            return GetSize(connectedEdges, d => d.Diameter.OuterDiameter);
        }
    }
}
