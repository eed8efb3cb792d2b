/*
 * Sewer branch contract used by the design parameters and the validator: end nodes, geometry and
 * hydraulics, design flags, flows and sewer type, plus methods that report warnings, errors or
 * completion into its analysis state.
 */
using DALSARIO.NodeBranchCompute.Data;
using System.ComponentModel;

namespace DALSARIO.SewNet.SewNetEngine
{
    public interface ISewer : INotifyPropertyChanged
    {
        /// <summary>
        /// The marks of these two nodes identify a sewer in SewerSpecialEquality.
        /// </summary>
        IManHole StartNode { get; }
        IManHole EndNode { get; }

        string Mark { get; }

        /// <summary>
        /// SewerGradientParameter leaves sewers with this flag set at their current gradient during
        /// initialization.
        /// </summary>
        bool FixGradient { get; }

        /// <summary>
        /// Marked true for NOT sewer size optimising.
        /// </summary>
        bool FixBranchSize { get; set; }

        /// <summary>
        /// Invert of the sewer.
        /// </summary>
        double Gradient { get; set; }

        /// <summary>
        /// Invert (in real) of the sewer.
        /// </summary>
        double GradientReal { get; }

        /// <summary>
        /// Diameter of the sewer. (in mm)
        /// </summary>
        double DiameterInMM { get; set; }

        /// <summary>
        /// Thickness of the sewer.
        /// </summary>
        double Thickness { get; }

        void SetIncomingILAction(double nextIL);
        
        InvertLevelIterateConfig StartNodeIL { get; }
        InvertLevelIterateConfig EndNodeIL { get; }
        double EndNodeDepth { get; }
        double StartNodeDepth { get; }

        double AverageFlow { get; }
        /// <summary>
        /// For force mains this is compared with the pumped flow multiplied by 1000.
        /// </summary>
        double PeakFlow { get; }
        double Length { get; }

        double DiameterM { get; }

        /// <summary>
        /// SewerValidator looks this name up in the pipe-type catalogue, where it must occur
        /// exactly once.
        /// </summary>
        string PipeType { get; }

        double PE { get; set; }

        /// <summary>
        /// Decides whether SewerValidator runs the gravity checks or the force-main checks.
        /// </summary>
        bool IsGravitySewer { get; }

        double PumpFlow { get; }

        /// <summary>
        /// For force mains, SewerValidator casts this to ForceMainSewerType to reach its
        /// properties.
        /// </summary>
        ISewerType SewerType { get; }

        AnalysisStates.AnalysisState AnalysisState { get; }

        double MaxVelocity();

        double MinVelocity();

        double CrossSecArea();
        double WettedPerimeter();
        double HydraulicRadius();
        double Capacity();

        double MinGradientDueToCapacity();
        double MinGradientGiven(double minGradientConstraint, double minVelocityConstraint);
        double MaxGradientGiven(double maxGradientConstraint, double maxVelocityConstraint);
        DoubleRange GetValidGradientRange(DoubleRange gradientConstraint, DoubleRange velocityConstraint);

        void AddWarning(AnalysisStates.WarningItem message);

        /// <summary>
        /// SewerValidator reports each failed check through this method.
        /// </summary>
        void AddError(AnalysisStates.ErrorItem message);

        void AnalysisCompleted();
    }
}
