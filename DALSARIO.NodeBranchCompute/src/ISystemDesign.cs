/*
 * Declares the result codes for constraint checks and the contract for running a system design.
 * Each ConstraintCheckEnum member carries its display text in a Description attribute.
 * ISystemDesign exposes Design, the parameter set it uses, and a status along with text describing
 * that status.
 */
using System.Linq;

namespace DALSARIO.NodeBranchCompute
{
    /// <summary>
    /// OK is the first member, so it has value 0 and is the default of an unassigned
    /// ConstraintCheckEnum.
    /// </summary>
    public enum ConstraintCheckEnum
    {
        [System.ComponentModel.Description("OK")]
        OK,
        [System.ComponentModel.Description("Peak Flow Higher Than Capacity")]
        PeakFlowHigherThanCapacity,
        [System.ComponentModel.Description("Depth less than minimum. Check the constraint global parameter and/or constraint parameter on pipe/drain basis")]
        LessThanMinDepth,

        [System.ComponentModel.Description("Velocity out of range")]
        VelocityOutOfRange,
        [System.ComponentModel.Description("Gradient out of range")]
        GradientOutOfRange,
        [System.ComponentModel.Description("Dimension not OK")]
        DimensionNotOK,
        [System.ComponentModel.Description("Unable to find a suitable IL configuration based on the constraints. Try unfix the invert levels and/or ensure drain size fulfill site condition, and/or make sure that the drains/pipes are going from higher ground to lower ground, or use cascading drains if applicable")]
        HardConstraintFail,
        [System.ComponentModel.Description("Exceed maximum H1 ratio")]
        MaximumH1RatioNotOK,
        /// <summary>
        /// Relates to the gradient settings described on IGravityBranch, where an Iterate value of
        /// No is meant to hold the result to its preset.
        /// </summary>
        [System.ComponentModel.Description("Gradient's iterate is set to No, but the actual invert level doesn't follow")]
        GradientNotFollowPresetResult,
        [System.ComponentModel.Description("Depth more than maximum")]
        MoreThanMaxDepth,
        [System.ComponentModel.Description("Incoming drain IL is lower than outgoing drain IL")]
        IncomingILsLower,
        [System.ComponentModel.Description("Sump is smaller than Drain")]
        SmallerNode,
        [System.ComponentModel.Description("Depth below IL is negative")]
        NegativeDepthBelowIL,
        [System.ComponentModel.Description("Exceed maximum iteration")]
        ExceedMaxIteration,
        /// <summary>
        /// Matches the FixBranchSizeBecauseOK flag on IGravityBranch.
        /// </summary>
        [System.ComponentModel.Description("Dimension fixed because OK")]
        DIMENSION_FIXED_BECAUSE_OK,
    }

    /// <summary>
    /// Has two states, with OK as the default value 0.
    /// </summary>
    public enum DesignStatusEnum
    {
        OK,
        Failed
    }
    public interface ISystemDesign<U, T, V> where U : Data.INode
        where T : Data.IBranch<U>
        where V : DesignParameters.IDesignParameter<U, T>
    {
        DesignStatusEnum Status { get; }

        V DesignParameters { get; }

        string StatusDescription { get; }

        void Design();
        
    }
}
