using System;
using System.Collections.Generic;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.Algorithm;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.DataSharing.Algorithm
{
    /// <summary>
    /// The linear program of one super branch: unknown 2i is the start invert of internal branch i
    /// and 2i+1 its end invert. Bounds keep each invert between the maximum depth and the minimum
    /// cover; rows hold locked levels and fixed gradients, keep the chain from rising at a joint and
    /// the first invert at or below the level already reached at that node, and keep each free
    /// branch's fall between its allowed gradients.
    /// </summary>
    public partial class ILMinimizeBase<U, T, W>
    {
        private const double NoLowerBound = -999000;

        private void LowerUpperBound(double[] lowerBound, double[] upperBound)
        {
            for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
            {
                var branch = SuperBranch.InternalBranches[i];
                var constraint = Constraint[branch.Mark];
                var gradient = branch.FixGradient ? branch.Gradient : constraint.MaxGradient(branch);
                var minH = Math.Max(constraint.MinDepth,
                    Math.Max(branch.MinH, MinHDueToConstraint(branch, gradient, constraint.MinVelocity * (1 + VelocityTol))));
                upperBound[2 * i] = branch.StartNode.GroundLevel - minH;
                upperBound[2 * i + 1] = branch.EndNode.GroundLevel - minH;
                // Without the secondary constraints there is no maximum depth.
                lowerBound[2 * i] = CheckSecondaryConstraint ? branch.StartNode.GroundLevel - constraint.MaxDepth : NoLowerBound;
                lowerBound[2 * i + 1] = CheckSecondaryConstraint ? branch.EndNode.GroundLevel - constraint.MaxDepth : NoLowerBound;
            }
        }

        protected virtual void ComputeEquality(List<double[]> equalityMatrix, List<double> equalityVector)
        {
            for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
            {
                var branch = SuperBranch.InternalBranches[i];
                SetNodeEquality(branch.StartNode, branch.StartNodeIL, 2 * i, equalityMatrix, equalityVector);
                SetNodeEquality(branch.EndNode, branch.EndNodeIL, 2 * i + 1, equalityMatrix, equalityVector);
                if (branch.FixGradient)
                {
                    // start - end = gradient * length
                    var row = new double[DOF];
                    row[2 * i] = 1;
                    row[2 * i + 1] = -1;
                    equalityMatrix.Add(row);
                    equalityVector.Add(branch.Gradient * branch.Length);
                }
            }
        }

        protected virtual void ComputeInEquality(List<double[]> inEqualityMatrix, List<double> inEqualityVector)
        {
            var firstNode = SuperBranch.InternalBranches[0].StartNode;
            var first = new double[DOF];
            first[0] = 1;
            inEqualityMatrix.Add(first);
            inEqualityVector.Add(NodeMaxInvertLevel.TryGetValue(firstNode, out var reached) ? reached.InvertLevel : firstNode.GroundLevel);

            for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
            {
                var branch = SuperBranch.InternalBranches[i];
                if (i > 0)
                {
                    // start(i) - end(i-1) <= 0
                    var joint = new double[DOF];
                    joint[2 * i - 1] = -1;
                    joint[2 * i] = 1;
                    inEqualityMatrix.Add(joint);
                    inEqualityVector.Add(0);
                }

                if (branch.FixGradient)
                    continue;
                // end - start <= -minGradient * length and start - end <= maxGradient * length
                var min = new double[DOF];
                min[2 * i] = -1;
                min[2 * i + 1] = 1;
                inEqualityMatrix.Add(min);
                inEqualityVector.Add(-MinAllowedGradient(branch) * branch.Length);
                var max = new double[DOF];
                max[2 * i] = 1;
                max[2 * i + 1] = -1;
                inEqualityMatrix.Add(max);
                inEqualityVector.Add(MaxAllowedGradient(branch) * branch.Length);
            }
        }

        /// <summary>
        /// The constraint's gradient range, narrowed to the gradients that carry the flow and keep
        /// the velocity within its limits (with the VelocityTol margin).
        /// </summary>
        protected virtual double MinAllowedGradient(T branch)
        {
            var constraint = Constraint[branch.Mark];
            var minGradient = Math.Max(constraint.MinGradient(branch), branch.MinGradientDueToCapacity());
            var byVelocity = branch.ComputeMinGradient(constraint.MinVelocity * (1 + VelocityTol));
            return byVelocity.Key == SolutionCondition.Converge ? Math.Max(minGradient, byVelocity.Value) : minGradient;
        }

        protected virtual double MaxAllowedGradient(T branch)
        {
            var constraint = Constraint[branch.Mark];
            var byVelocity = branch.ComputeMaxGradient(constraint.MaxVelocity * (1 - VelocityTol));
            return byVelocity.Key == SolutionCondition.Converge
                ? Math.Min(constraint.MaxGradient(branch), byVelocity.Value)
                : constraint.MaxGradient(branch);
        }

        private void UpdateToBranch(double[] solution)
        {
            for (int i = 0; i < SuperBranch.InternalBranches.Count; i++)
            {
                var branch = SuperBranch.InternalBranches[i];
                branch.StartNodeIL.InvertLevel = solution[2 * i];
                branch.EndNodeIL.InvertLevel = solution[2 * i + 1];
                branch.FixGradientByFixInvertLevel = true;
                branch.Gradient = branch.GradientReal;
            }
        }

        /// <summary>
        /// Without a solution, each end that is not locked goes to the lower of its minimum cover
        /// and the steepest allowed fall from its start.
        /// </summary>
        private void SetMinimumIL()
        {
            foreach (var branch in SuperBranch.InternalBranches)
            {
                if (branch.EndNodeIL.FixCondition == NodeFixOption.HardFix)
                    continue;
                var constraint = Constraint[branch.Mark];
                var byCover = branch.EndNode.GroundLevel - Math.Max(constraint.MinDepth, branch.MinH);
                var byGradient = branch.StartNodeIL.InvertLevel - constraint.MaxGradient(branch) * branch.Length;
                branch.EndNodeIL.InvertLevel = Math.Min(byCover, byGradient);
            }
        }

        private void SetEndInvertLevel()
        {
            foreach (var branch in SuperBranch.InternalBranches)
            {
                branch.FixGradientByFixInvertLevel = true;
                if (!branch.FixGradient)
                    branch.Gradient = branch.GradientReal;
            }
        }

        /// <summary>
        /// Each end node keeps the setting with the lowest invert reached so far, so a chain
        /// starting there later starts no higher.
        /// </summary>
        private void UpdateNodeILDictionary()
        {
            foreach (var branch in SuperBranch.InternalBranches)
            {
                if (!NodeMaxInvertLevel.TryGetValue(branch.EndNode, out var reached) || branch.EndNodeIL.InvertLevel < reached.InvertLevel)
                    NodeMaxInvertLevel[branch.EndNode] = branch.EndNodeIL;
            }
        }
    }
}
