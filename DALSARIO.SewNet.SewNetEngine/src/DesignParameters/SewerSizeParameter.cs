/*
 * Design parameter that steps sewer diameters through a sorted list of allowed sizes.
 * Initialization puts each sewer without FixBranchSize on the smallest size and records every
 * diameter. Adjustment gives the helper a lambda that moves a diameter one size up, and reset
 * restores the recorded diameters.
 */
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [Obsolete]
    public class SewerSizeParameter : ISewnetDesignParameter
    {
        public List<double> DiameterList { get; private set; }
        public List<Sewer> BranchList { get; set; }
        public Dictionary<Sewer, double> OriginalDiameterList { get; set; }

        public SewerSizeParameter(List<double> givenDiam, params Sewer[] sewers)
            : this(givenDiam, sewers.ToList()) { }

        public SewerSizeParameter(List<double> givenDiam, List<Sewer> sewers)
        {
            BranchList = sewers;

            DiameterList = givenDiam;

            // Sorts the given list itself, so the caller's list is reordered too; the next-size
            // step depends on this ascending order.
            DiameterList.Sort();
        }

        public void AdjustDesignParameter()
        {
            DesignParamHelpers<ManHole, Sewer>.UpdateValues(
                    BranchList, sw => sw.FixBranchSize || sw.FixBranchSizeBecauseOK, sewer =>
            {
                // IndexOf matches the diameter exactly. With sizes 150, 225 and 300, a sewer at
                // 225 moves to 300, while one at 300 or at a size not in the list is left
                // unchanged.
                var index = DiameterList.IndexOf(sewer.DiameterInMM);
                if (index < 0 || index == DiameterList.Count - 1)
                    return;
                sewer.DiameterInMM = DiameterList[index + 1];
            });
        }

        public void ResetToOriginal()
        {
            BranchList.ForEach(sw1 => sw1.DiameterInMM = OriginalDiameterList[sw1]);
        }

        public bool CanContinue()
        {
            return DesignParamHelpers<ManHole, Sewer>.CanContinueCondition(BranchList,
                sw => sw.FixBranchSize || sw.FixBranchSizeBecauseOK, sw =>
                {
                    var index = DiameterList.IndexOf(sw.DiameterInMM);
                    // True when the diameter is not in the list or is already the largest size.
                    return index < 0 || index >= DiameterList.Count - 1;
                });
        }

        public bool ApplyDropManHole { get; set; }

        public void Initialization(bool checkSecondaryConstraint)
        {
            BranchList.Where(sew1 => !sew1.FixBranchSize)
                    .ToList()
                    .ForEach(sewer1 => sewer1.DiameterInMM = DiameterList.Min());

            OriginalDiameterList = BranchList.ToDictionary(s1 => s1, s1 => s1.DiameterInMM, SewerSpecialEquality.Create());
        }
    }
}
