using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.Networks.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Node size of drainage network
    /// </summary>
    public class TrueNodeSize: DALSARIO.Networks.Data.TrueNodeSize<INode, Drain>
    {
        private readonly SumpParams _params;

        public TrueNodeSize(IEnumerable<Drain> drains, SumpParams param) : base(drains)
        {
            _params = param;
            PropertyChangedEventManager.AddHandler(param, OnSizeChanged, string.Empty);
        }

        /// <summary>
        /// Any sump parameter change raises SizeChanged, which clears the cached node sizes.
        /// </summary>
        private void OnSizeChanged(object sender, PropertyChangedEventArgs e)
        {
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clear size entries when size property is changed
        /// </summary>
        public override event EventHandler SizeChanged;

        /// <summary>
        /// Get the inner size of the nodes
        /// </summary>
        /// <param name="connectedEdges">Drains connected from the nodes </param>
        protected override double GetInnerSize(List<Drain> connectedEdges)
        {
            // The widest connected drain plus padding on both sides. For example, a width of 0.6
            // with padding 0.15 gives 0.9. A node with no drains gets only 2×padding.
            double wt = 0;
            if (connectedEdges.Any())
                wt = connectedEdges.Max(d=>d.Dimension.TotalWidth);
            return wt + 2 * _params.Padding;
        }

        /// <summary>
        /// Get the outer size of the nodes
        /// </summary>
        /// <param name="connectedEdges">Drains connected from the nodes</param>
        protected override double GetOuterSize(List<Drain> connectedEdges)
        {
            // Adds the wall thickness on both sides. For example, 0.9 + 2×0.1 gives 1.1.
            return GetInnerSize(connectedEdges) + 2 * _params.Thickness;
        }
    }
}
