/*
 * Holds plain value bundles for pipe design: the flow limits a pipe size is checked against, and a
 * diameter range with its step size.
 */
namespace DALSARIO.LoopWin.Engine {
    public struct PipeFlowConstraint {
        public double MaxHeadLossPerKM;
        public double MinFlowVelocity;
        public double MaxFlowVelocity;
        /// <summary>
        /// Upper bound on a node's residual pressure; the lower bound is supplied per computation
        /// in PipeSizeDesign.
        /// </summary>
        public double MaxResiduePressure;
        public PipeFlowConstraint( double maxHeadLossPerKM, double minFlowVelocity, double maxFlowVelocity, double maxResiduePressure ) {
            MaxHeadLossPerKM = maxHeadLossPerKM;
            MinFlowVelocity = minFlowVelocity;
            MaxFlowVelocity = maxFlowVelocity;
            MaxResiduePressure = maxResiduePressure;
        }
    }

    public struct PipeVariableParam {
        public double MaxDiameter;
        public double MinDiameter;
        public double DiameterIncreSize;
        public PipeVariableParam( double maxDiameter, double minDiameter, double diameterIncreSize ) {
            MaxDiameter = maxDiameter;
            MinDiameter = minDiameter;
            DiameterIncreSize = diameterIncreSize;
        }
    }
}
