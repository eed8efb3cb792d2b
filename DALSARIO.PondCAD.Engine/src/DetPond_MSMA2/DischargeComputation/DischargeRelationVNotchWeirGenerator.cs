/*
 * Builds the discharge relation list for a V-notch weir. It gives the base-class Generate a
 * per-stage factory that pairs each stage with its effective head above hIL and with the notch
 * angle, in degrees, stored at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    /// <summary>
    /// Discharge Relation Generator For V-Notch Weir
    /// </summary>
    public class DischargeRelationVNotchWeirGenerator : DischargeRelationGenerator<DischargeRelation_VNotchWeir>
    {
        private double ThetaDegree { get; }

        public DischargeRelationVNotchWeirGenerator(double thetaDegree, double h, OutletEquationSettings outletEquationSettings)
            : base(h, outletEquationSettings)
        {
            this.ThetaDegree = thetaDegree;
        }

        public override IList<DischargeRelation_VNotchWeir> Generate(double pondInvLevel, double waterLevelIncrement, int iteration)
        {
            return Generate(pondInvLevel, waterLevelIncrement, iteration, ((stage, hIL, outletEqs) =>
            {
                // The head is clamped at zero, so stages below the notch invert yield no head.
                double effHead = Math.Max(0, stage - hIL);
                return new DischargeRelation_VNotchWeir(stage, effHead, ThetaDegree);
            }));
        }
    }
}
