using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;

namespace DALSARIO.Networks.Data
{
    /// <summary>
    /// Pipe, channel, sewer, drain
    /// </summary>
    public interface IEdge<N> : IEdge, IBranch<N>, IExData, IMESSerializable
        where N : INode
    {
        /// <summary>
        /// These redeclare the base members with the typed node so callers avoid casts.
        /// </summary>
        new N From { get; set; }

        new N To { get; set; }

        /// <summary>
        /// x y points of the intermediate points, excluding start and end
        /// </summary>
        new IEnumerable<PointD> IntermediatePoints { get; set; }

        PolyLineD PolyLines { get; }

        new bool ReverseLabeling { get; set; }

        /// <summary>
        /// Tag
        /// </summary>
        string Mark { get; set; }

        /// <summary>
        /// Per end flags for whether that invert level is iterated.
        /// </summary>
        bool IterateStartIL { get; set; }

        bool IterateEndIL { get; set; }

        string PartFamilyName { get; }

        /// <summary>
        /// Depths taken from the nodes at each end.
        /// </summary>
        double StartNodeDepth { get; }
        double EndNodeDepth { get; }

        /// <summary>
        /// Swaps the direction; ReverseEdgesAction relies on two calls returning the pipe to its
        /// first state.
        /// </summary>
        void Reverse();
    }
}
