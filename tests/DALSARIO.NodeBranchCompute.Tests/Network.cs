using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Constraints;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.NodeBranchCompute.Tests
{
    /// <summary>
    /// A small gravity network as the drainage and sewerage engines give it to this part: manholes
    /// and full-bore circular pipes whose velocity follows Manning, V = R^(2/3) S^(1/2) / n.
    /// </summary>
    public class Manhole : IGravityNode, IMESSerialize
    {
        public Manhole() { }
        public Manhole(string mark, double groundLevel) { Mark = mark; GroundLevel = groundLevel; }
        public string Mark { get; set; }
        public double GroundLevel { get; set; }
        public double DepthBelowInvert => 0;
        public double Thickness => 0;
        public double FloorThickness => 0;
        public double FixedSize => 0;
        public double Size => 1;
        public void Serialize(BinaryWriter writer) { }
        public void Deserialize(BinaryReader reader) { }
    }

    public class Pipe : IGravityBranch<Manhole>, IMESSerialize
    {
        public const double Manning = 0.013;

        public Pipe(string mark, Manhole start, Manhole end, double length, double diameter, double flow = 0)
        {
            Mark = mark;
            StartNode = start;
            EndNode = end;
            Length = length;
            Diameter = diameter;
            Flow = flow;
        }

        public double Diameter { get; }
        public double Flow { get; }
        public double Area => Math.PI * Diameter * Diameter / 4;
        /// <summary>
        /// The hydraulic radius of a full circle is area over wetted perimeter, (πD²/4)/(πD) = D/4.
        /// For D = 0.3, R = 0.075.
        /// </summary>
        public double Radius => Diameter / 4;

        /// <summary>
        /// Manning's formula with a fixed n. For D = 0.3 and S = 0.004: 0.075^(2/3) ≈ 0.178, √0.004
        /// ≈ 0.0632, so V ≈ 0.178 × 0.0632 / 0.013 ≈ 0.87.
        /// </summary>
        public double Velocity(double gradient) => Math.Pow(Radius, 2 / 3.0) * Math.Sqrt(gradient) / Manning;
        /// <summary>
        /// This is the inverse of Velocity, S = (V n / R^(2/3))². For V = 0.8 and D = 0.3, S ≈
        /// (0.0104 / 0.178)² ≈ 0.0034, about 1 in 290.
        /// </summary>
        private double GradientFor(double velocity) => Math.Pow(velocity * Manning / Math.Pow(Radius, 2 / 3.0), 2);

        public string Mark { get; set; }
        public Manhole StartNode { get; }
        public Manhole EndNode { get; }
        INode IBranch.StartNode => StartNode;
        INode IBranch.EndNode => EndNode;
        /// <summary>
        /// Nodes are matched by Mark, not by reference. Any node whose Mark is not the start's,
        /// including a node at neither end, gets StartNode back.
        /// </summary>
        public Manhole GetNextNode(Manhole oneNode) => oneNode.Mark == StartNode.Mark ? EndNode : StartNode;

        public InvertLevelIterateConfig StartNodeIL { get; } = new InvertLevelIterateConfig();
        public InvertLevelIterateConfig EndNodeIL { get; } = new InvertLevelIterateConfig();
        public double StartIL => StartNodeIL.InvertLevel;
        public double EndIL => EndNodeIL.InvertLevel;
        /// <summary>
        /// This is positive when the pipe falls from start to end. It uses the actual inverts, not
        /// the design Gradient.
        /// </summary>
        public double GradientReal => (StartIL - EndIL) / Length;
        public double Gradient { get; set; }
        public double Length { get; }
        public double MaterialThickness => 0;
        public List<PointD> AllPoints => new List<PointD>();
        public List<LineD> SkeletonLine() => new List<LineD>();

        public bool FixGradientByFixInvertLevel { get; set; }
        public bool FixBranchSizeBecauseOK { get; set; }
        public bool FixGradient { get; set; }
        public bool FixBranchSize { get; set; }
        public double MinHDueToConstraint(double gradient, double targetV) => 0;
        public double MinH => Diameter;
        public double EndNodeDepth => EndNode.GroundLevel - EndIL;
        public double StartNodeDepth => StartNode.GroundLevel - StartIL;

        /// <summary>
        /// The gradient comes from a closed form, so the result is always reported as converged.
        /// </summary>
        public KeyValuePair<SolutionCondition, double> ComputeMinGradient(double minVelocity) =>
            new KeyValuePair<SolutionCondition, double>(SolutionCondition.Converge, GradientFor(minVelocity));
        public KeyValuePair<SolutionCondition, double> ComputeMaxGradient(double maxVelocity) =>
            new KeyValuePair<SolutionCondition, double>(SolutionCondition.Converge, GradientFor(maxVelocity));
        /// <summary>
        /// This is the gradient that gives the full-bore velocity Flow / Area. With the default
        /// zero flow it is zero.
        /// </summary>
        public double MinGradientDueToCapacity() => GradientFor(Flow / Area);

        public void Serialize(BinaryWriter writer) { }
        public void Deserialize(BinaryReader reader) { }
        public override string ToString() => Mark;
    }

    public class PipeConstraint : IGravityDesignConstraint<Manhole, Pipe>
    {
        public double MinDepth { get; set; } = 1.0;
        public double MaxDepth { get; set; } = 5.0;
        public double MinVelocity { get; set; } = 0.8;
        public double MaxVelocity { get; set; } = 3.0;
        /// <summary>
        /// The .0 keeps the division in double; 1 / 1000 would be integer zero.
        /// </summary>
        public double MinGradientValue { get; set; } = 1 / 1000.0;
        public double MaxGradientValue { get; set; } = 1 / 20.0;
        /// <summary>
        /// Every pipe gets the same limits; the branch is not looked at.
        /// </summary>
        public double MinGradient(Pipe branch) => MinGradientValue;
        public double MaxGradient(Pipe branch) => MaxGradientValue;
    }

    /// <summary>
    /// Parameters with nothing left to adjust, so a failed check ends the design.
    /// </summary>
    public class FixedPipeSizes : IDesignParameter<Manhole, Pipe>
    {
        public FixedPipeSizes(List<Pipe> pipes) { BranchList = pipes; }
        public List<Pipe> BranchList { get; }
        public void Initialization(bool checkSecondaryConstraint) { }
        public void AdjustDesignParameter() { }
        /// <summary>
        /// With nothing to adjust, the design loop has to stop after the first failed check.
        /// </summary>
        public bool CanContinue() => false;
        public void ResetToOriginal() { }
    }

    /// <summary>
    /// Joined as the sewer and drain engines join it: invert levels per rank, then each pipe
    /// checked by the base rules and by its velocity.
    /// </summary>
#pragma warning disable CS0612
    public class PipeSystemDesign : SinglyConnectedSystemDesign<Manhole, Pipe, FixedPipeSizes, PipeConstraint>
    {
        /// <summary>
        /// All pipes share one constraint object, keyed by Mark. A repeated Mark makes ToDictionary
        /// throw.
        /// </summary>
        public PipeSystemDesign(List<Pipe> pipes, PipeConstraint constraint)
            : base(new FixedPipeSizes(pipes), pipes.ToDictionary(p => p.Mark, p => constraint), true,
                new MarkEqualityComparer<Manhole>())
        { }

        public override void UpdateInternalCalculation() => ComputeInvertLevel2();

        public override void IsOK(out Dictionary<Manhole, ConstraintCheckEnum> sumpResult,
            out Dictionary<Pipe, ConstraintCheckEnum> branchResult)
        {
            // No node rules are checked, so no manhole is ever reported.
            sumpResult = new Dictionary<Manhole, ConstraintCheckEnum>();
            branchResult = BranchList.ToDictionary(p => p, p =>
            {
                // The base rules come first. A pipe that fails them keeps that result, and its
                // velocity is not checked.
                var check = IsBranchOK(Constraint[p.Mark], p);
                if (check != ConstraintCheckEnum.OK) return check;
                var velocity = p.Velocity(p.GradientReal);
                // Both limits are inclusive: a velocity exactly at MinVelocity or MaxVelocity
                // passes.
                return velocity < Constraint[p.Mark].MinVelocity || velocity > Constraint[p.Mark].MaxVelocity
                    ? ConstraintCheckEnum.VelocityOutOfRange
                    : ConstraintCheckEnum.OK;
            });
        }

        public override ConstraintCheckingResult<Manhole, Pipe> IsOK()
        {
            IsOK(out var sumps, out var pipes);
            // When every pipe passes, this is default(ConstraintCheckEnum).
            var failed = pipes.Values.FirstOrDefault(check => check != ConstraintCheckEnum.OK);
            return new ConstraintCheckingResult<Manhole, Pipe>(sumps, pipes, failed);
        }
    }
#pragma warning restore CS0612
}
