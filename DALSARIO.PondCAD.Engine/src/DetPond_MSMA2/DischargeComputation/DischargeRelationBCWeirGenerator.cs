/*
 * Generates broad-crested weir discharge relations over a range of stages. It hands the base
 * class's stage loop a function that builds one relation per stage from the weir width, the crest
 * level and the outlet settings.
 */
using System.Collections.Generic;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public class DischargeRelationBCWeirGenerator : DischargeRelationGenerator<DischargeRelation_BCWeir>
    {
        private double B { get; }

        public DischargeRelationBCWeirGenerator(
            double b, 
            double h,
            OutletEquationSettings outletEquationSettings) : base(h, outletEquationSettings)
        {
            B = b;
        }

        public override IList<DischargeRelation_BCWeir> Generate(double pondInvLevel, double waterLevelIncrement, int iteration)
        {
            return Generate(pondInvLevel, waterLevelIncrement, iteration, (stage, hIL, outletEqs) =>
            {
                return CalculateBCWeirRelation(stage, B, hIL, outletEqs);
            });
        }

        /// <summary>
        /// Head is the stage above the crest, floored at zero, so stages below the crest give zero
        /// discharge; for example, stage 10.5 with crest 10.2 gives head 0.3. The coefficient comes
        /// from BCWInterpolator by width and head when auto-calculation is on, and otherwise from
        /// the fixed BroadCrestedWeirC.
        /// </summary>
        internal static DischargeRelation_BCWeir CalculateBCWeirRelation(double stage, double weirWidth, double hInvLevel, OutletEquationSettings outletEqSettings)
        {
            var h = System.Math.Max(stage - hInvLevel, 0);
            var coef = outletEqSettings.BroadCrestedWeirAutoCalculate ? 
                BCWInterpolator.GetValue(weirWidth, h) : outletEqSettings.BroadCrestedWeirC;
            return new DischargeRelation_BCWeir(stage, h, weirWidth, coef);
        }
    }
}
