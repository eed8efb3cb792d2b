/*
 * Combines a gradient parameter and a size parameter over the same sewer list into one design
 * parameter. Adjustment tries gradient steps first. Once the gradient side reports it cannot
 * continue, gradients return to their recorded values and the diameter is stepped instead.
 * Initialization must run before adjustment or reset, because both children record their original
 * values there.
 */
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [Obsolete]
    public class SewerSizeGradientParameter : ISewnetDesignParameter
    {
        public SewerGradientParameter GradientParameter { get; set; }
        public SewerSizeParameter SizeParameter { get; set; }
        public List<Sewer> BranchList { get; set; }

        public SewerSizeGradientParameter(
                double sizeInverse,
                double maxInverse,
                double minInverse,
                List<double> diameterList,
                bool applyManHole,
                params Sewer[] sewers)
                : this(sizeInverse, maxInverse, minInverse, diameterList, applyManHole, sewers.ToList())
        { }

        public SewerSizeGradientParameter(
                double sizeInverse,
                double maxInverse,
                double minInverse,
                List<double> diameterList,
                bool applyManHole,
                List<Sewer> sewers)
        {
            BranchList = sewers;

            // The drop-manhole flag is copied into both children here; setting this property later
            // changes only this object.
            ApplyDropManHole = applyManHole;

            GradientParameter = new SewerGradientParameter(sewers)
            {
                SizeInverse = sizeInverse,
                MaxInverse = maxInverse,
                MinInverse = minInverse,
                ApplyDropManHole = applyManHole
            };

            SizeParameter = new SewerSizeParameter(diameterList, sewers)
            {
                ApplyDropManHole = applyManHole
            };
        }

        public bool ApplyDropManHole { get; set; }

        public void Initialization(bool checkSecondaryConstraint)
        {
            // Size is initialized before gradient; each child sets its own starting values and
            // then records them for reset.
            SizeParameter.Initialization(checkSecondaryConstraint);

            GradientParameter.Initialization(checkSecondaryConstraint);
        }

        public void AdjustDesignParameter()
        {
            if (GradientParameter.CanContinue())
            {
                GradientParameter.AdjustDesignParameter();
            }
            else
            {
                // Resetting before the size step means each new diameter is tried again starting
                // from the recorded gradients.
                GradientParameter.ResetToOriginal();
                SizeParameter.AdjustDesignParameter();
            }
        }

        public bool CanContinue()
        {
            // The size child is asked first, and the gradient child only when the size child
            // returns false.
            if (SizeParameter.CanContinue())
                return true;
            else
                return GradientParameter.CanContinue();
        }

        public void ResetToOriginal()
        {
            GradientParameter.ResetToOriginal();
            SizeParameter.ResetToOriginal();
        }
    }
}
