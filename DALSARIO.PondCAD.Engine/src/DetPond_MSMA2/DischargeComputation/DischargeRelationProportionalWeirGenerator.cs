/*
 * Builds the discharge relation list for a proportional weir. It hands the shared base-class
 * Generate a factory that runs once per stage. The factory turns the stage and the level passed in
 * as hIL into an effective head and wraps it with the weir's A, B and Y dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    /// <summary>
    /// Discharge Relation Generator For Proportional Weir
    /// </summary>
    public class DischargeRelationProportionalWeirGenerator : DischargeRelationGenerator<DischargeRelation_ProportionalWeir>
    {
        public DischargeRelationProportionalWeirGenerator(double a, double b, double y, double h, OutletEquationSettings outletEquationSettings) : base(h, outletEquationSettings)
        {
            this.A = a;
            this.B = b;
            this.Y = y;
        }

        private double A { get; }
        private double B { get; }
        private double Y { get; }

        public override IList<DischargeRelation_ProportionalWeir> Generate(double pondInvLevel, double waterLevelIncrement, int iteration)
        {
            return Generate(pondInvLevel, waterLevelIncrement, iteration, ((stage, hIL, outletEqs) =>
            {
                // Stages below hIL give a zero head instead of a negative one.
                double effHead = Math.Max(0, stage - hIL);
                return new DischargeRelation_ProportionalWeir(stage, effHead, A, B, Y);
            }));
        }
    }
}
