using DALSARIO;
using DALSARIO.Geometry;
using System.Collections.Generic;
namespace DALSARIO.NodeBranchCompute.Data
{
    public interface IBranch
    {
        INode StartNode { get; }
        INode EndNode { get; }
        string Mark { get; }
    }

    /// <summary>
    /// A branch with levels and geometry in space, giving invert levels at both ends, length and
    /// wall thickness.
    /// </summary>
    public interface IBranch3D<T> : IBranch<T> where T : IGravityNode
    {
        double StartIL { get; }
        double EndIL { get; }
        double GradientReal { get; }
        double Length { get; }
        double MaterialThickness { get; }
        
        List<PointD> AllPoints { get; }
    }

    public interface IBranchLine
    {
        /// <summary>
        /// For computing the connectivity of branches
        /// </summary>
        List<LineD> SkeletonLine();
    }

    /// <summary>
    /// Typed ends hide the untyped INode ends of IBranch, so the same object shows two views of its
    /// ends.
    /// </summary>
    public interface IBranch<T> : IBranch where T : INode
    {
        T StartNode { get; }
        T EndNode { get; }
        /// <summary>
        /// Returns the node at the other end of the branch from the one given.
        /// </summary>
        T GetNextNode(T oneNode);
    }

    /// <summary>
    /// Gravity pipe or drain used in design. Gradient can follow fixed invert levels and size can
    /// be held once the branch checks OK.
    /// </summary>
    public interface IGravityBranch<T> : IBranch3D<T>, IBranch<T>, IBranch, IBranchLine where T : IGravityNode
    {
        double Gradient { get; set; }
        /// <summary>
        /// This update will only be reflected on the gradient if FixGradientByFixInvertLevel == true
        /// else, this update won't do anything to the IL, but just making up-down arrow appear
        /// </summary>
        InvertLevelIterateConfig StartNodeIL { get; }
        /// <summary>
        /// This update will only be reflected on the gradient if FixGradientByFixInvertLevel == true 
        /// else, this update won't do anything to the IL, but just making up-down arrow appear
        /// </summary>
        InvertLevelIterateConfig EndNodeIL { get; }
        string Mark { get; set; }
        /// <summary>
        /// Since branches __are__ the soil that you can ML down the system design (IBranch==ISoilLayering), 
        /// since the design is using linear programming, thus for any "Fill" branch, you will need to tell if 
        /// the gradient is free to adjust or target fix, this is equivlent to fix the invert level of the same level.
        /// Such that we keep the interface consistent with INode
        /// 
        /// Gradient Not Follow Reslult (GradientFollowResult) is determined by GradientIterate=No & GradientFollowsPreset=True
        /// GradientFollowsPreset = readonly((StartNodeIL.OverridePreset && !StartNodeIL.Iterate)&& (EndNodeIL.OverridePreset && !EndNodeIL.Iterate))
        /// Gradient's Iterate=No is determined by FixGradientByLPP_NotWork
        /// it is possible that the design result follow the design (by configuring fix IL) 
        /// </summary>
        bool FixGradientByFixInvertLevel { get; set; }
        /// <summary>
        /// Gradient Not Follow Result (GradientFollowResult = true): 
        /// Always check this IL and acknowledge the result if design constraints are failed
        /// If Gradient's PresetOverridden = true && Gradient's Iterate = No && GradientIterate==true
        /// i.e. in the result IL = PresetValue && not iterate && branch size is 'OK' , there are few conditions that it will still update the branch size:
        /// Design constraints: PeakFlowHigherThanCapacity, DimensionNotOK, LessThanMinDepth, VelocityOutOfRange, GradientOutOfRange
        /// In short, only after the branch is ok, then no need to update
        /// else, the design constraint is in fail state and the branch size still have to be revised
        /// using FixBranchSizeBecauseOK to indicate that the branch size currently may not be proper, and have to be redesigned by increasing the branch size.
        /// The branch size will be redesign if FixBranchSize == FixBranchSizeBecauseOK == true, also, if this state is true, the branch will still be displyaed as 'not OK'
        /// </summary>
        bool FixBranchSizeBecauseOK { get; set; }
        bool FixGradient { get; set; }
        /// <summary>
        /// Read only here; FixBranchSizeBecauseOK decides whether a held size may still be
        /// redesigned.
        /// </summary>
        bool FixBranchSize { get; }
        double MinHDueToConstraint(double gradient, double targetV);

        double MinH { get;}
        double EndNodeDepth { get; }
        double StartNodeDepth { get;}
        /// <summary>
        /// The condition says whether the solver found a gradient; the double is valid only if it
        /// did.
        /// </summary>
        KeyValuePair<Geometry.EquationSolver.SolutionCondition, double> ComputeMinGradient(double minVelocity);
        KeyValuePair<Geometry.EquationSolver.SolutionCondition, double> ComputeMaxGradient(double maxVelocity);
        double MinGradientDueToCapacity();
    }
}
