using DALSARIO.NodeBranchCompute.Data;
using System;

namespace DALSARIO.OutputBase.View
{
    /// <summary>
    /// Levels of a branch that the long section reads, in millimetres like the branch's own levels.
    /// </summary>
    public static class Branch3DExtension
    {
        extension<U>(IBranch3D<U> branch) where U : IGravityNode
        {
            /// <summary>The lowest point of the branch: its lower invert less the wall thickness.</summary>
            public double BottomElevation => Math.Min(branch.StartIL, branch.EndIL) - branch.MaterialThickness;

            /// <summary>The greater of the depths from ground level down to the invert at its two ends.</summary>
            public double ComputedDepth => Math.Max(branch.StartNode.GroundLevel - branch.StartIL, branch.EndNode.GroundLevel - branch.EndIL);
        }
    }
}
