/*
 * Obsolete wrapper that fixes ILMinimizeBase to manholes, sewers and SewerDesignConstraint,
 * passing the super-branch, per-mark constraints and maximum node levels straight to it with the
 * base's flag set to true.
 */
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System;
using System.Collections.Generic;
using DALSARIO.NodeBranchCompute.Algorithm;

namespace DALSARIO.SewNet.SewNetEngine.ILComputation
{
    [Obsolete]
    public class ILMinimize : ILMinimizeBase<ManHole, Sewer, SewerDesignConstraint> 
    {
        public ILMinimize (SuperBranch<ManHole, Sewer> superBranch,
          Dictionary<string, SewerDesignConstraint> constraint, Dictionary<ManHole, double> nodeMaxLevel)
          : base (superBranch, constraint, nodeMaxLevel, true) { }
    }
}
