/*
 * Design parameter that grows sewer diameters in fixed steps from Min toward Max instead of
 * through a list. Initialization sets each sewer without FixBranchSize to Min and records all
 * diameters, adjustment adds Size, and reset restores the recorded diameters.
 */
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.DesignParameters
{
    [Obsolete]
    public class SewerSizeParameterMaxMin : ISewnetDesignParameter
    {
        public double Size { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public List<Sewer> BranchList { get; set; }

        public SewerSizeParameterMaxMin(params Sewer[] sewers)
            : this(sewers.ToList()) { }

        public SewerSizeParameterMaxMin(List<Sewer> sewers)
        {
            BranchList = sewers;
        }

        public Dictionary<Sewer, double> OriginalDiameter { get; private set; }

        public bool ApplyDropManHole { get; set; }

        public void Initialization(bool checkSecondaryConstraint)
        {
            BranchList.Where(branch => !branch.FixBranchSize)
                .ToList().ForEach(sew1 => sew1.DiameterInMM = Min);

            // Keys match by node marks, so two sewers with the same start and end marks make
            // ToDictionary throw.
            OriginalDiameter = BranchList.ToDictionary(sw => sw, sw => sw.DiameterInMM, SewerSpecialEquality.Create());
        }

        public void AdjustDesignParameter()
        {
            // Example: Min 150 and Size 75 give 150, then 225 and 300 on successive adjustments.
            DesignParamHelpers<ManHole, Sewer>.UpdateValues(BranchList, sw => sw.FixBranchSize, sewer => sewer.DiameterInMM += Size);
        }

        public bool CanContinue()
        {
            // With Max 300 and Size 75, a sewer at 225 gives 300 > 337.5, which is false, while
            // one at 300 gives 375 > 337.5, which is true.
            return DesignParamHelpers<ManHole, Sewer>.CanContinueCondition(BranchList, s => s.FixBranchSize, sewer => sewer.DiameterInMM + Size > Max + Size / 2);
        }

        public void ResetToOriginal()
        {
            BranchList.ForEach(sw => sw.DiameterInMM = OriginalDiameter[sw]);
        }
    }
}
