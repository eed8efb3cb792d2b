/*
 * Plain holder of design limits for gravity sewers: cover, gradient, depth and velocity bounds,
 * plus candidate diameter lists keyed by string.
 */
using DALSARIO.NodeBranchCompute.Constraints;
using System.Collections.Generic;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerDesignConstraint : IGravityDesignConstraint<ManHole, Sewer>
    {
        public double MinCoverValue { get; set; }
        public double MinGradientValue { get; set; }
        /// <summary>
        /// Both gradient limits ignore the sewer passed in and return the same stored value for
        /// every pipe.
        /// </summary>
        public double MinGradient(Sewer s) => MinGradientValue;
        public double MaxGradientValue { get; set; }
        public double MaxGradient(Sewer s) => MaxGradientValue;

        public Dictionary<string, List<double>> Diameters { get; set; }
        public double MinSewerDepth { get; set; }
        public double MaxSewerDepth { get; set; }

        public double MinDepth { get; set; }
        public double MaxDepth { get; set; }
        public double MinVelocity { get; set; }
        public double MaxVelocity { get; set; }
        public double H2 { get; set; }
    }
}
