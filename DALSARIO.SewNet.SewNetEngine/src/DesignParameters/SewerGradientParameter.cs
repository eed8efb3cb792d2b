/*
 * Design parameter that drives sewer gradients for a branch. Initialization sets the gradient of
 * each sewer without FixGradient to 1/MinInverse and records every sewer's gradient. Adjustment
 * gives the helper a lambda that lowers a gradient's reciprocal by SizeInverse, and reset restores
 * the recorded values. Initialization must run before ResetToOriginal, which reads the recorded
 * dictionary.
 */
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [Obsolete]
    public class SewerGradientParameter :ISewnetDesignParameter
    {
        public double SizeInverse { get; set; }
        public double MaxInverse { get; set; }
        public double MinInverse { get; set; }

        public Dictionary<Sewer, double> OriginalGradient { get; private set; }
        public List<Sewer> BranchList { get; private set; }

        public SewerGradientParameter(params Sewer[] sewers)
            : this(sewers.ToList()) { }

        public SewerGradientParameter(List<Sewer> sewers)
        {
            BranchList = sewers;
        }

        public void AdjustDesignParameter()
        {
            DesignParamHelpers<ManHole, Sewer>.UpdateValues(
                    BranchList, sw => sw.FixGradient || sw.FixGradientByFixInvertLevel,
                    sewer => sewer.Gradient = 1 / (1 / sewer.Gradient - SizeInverse));
        }

        public bool CanContinue()
        {
            return DesignParamHelpers<ManHole, Sewer>.CanContinueCondition(
                    BranchList,
                    s => s.FixGradient || s.FixGradientByFixInvertLevel,
                    sewer => (1 / sewer.Gradient - SizeInverse) < MaxInverse - SizeInverse / 2);
        }

        public void ResetToOriginal()
        {
            BranchList.ForEach(sw => sw.Gradient = OriginalGradient[sw]);
        }

        public bool ApplyDropManHole { get; set; }

        public void Initialization(bool checkSecondaryConstraint)
        {
            BranchList.Where(sew1 => !sew1.FixGradient)
                    .ToList()
                    .ForEach(sew1 => sew1.Gradient = 1 / MinInverse);

            // Keys use SewerSpecialEquality, so sewers match by their start and end node marks;
            // two sewers sharing both marks make ToDictionary throw.
            OriginalGradient = BranchList.ToDictionary(s1 => s1, s1 => s1.Gradient, SewerSpecialEquality.Create());
        }
    }
}
