/*
 * Generates stage–discharge relations for a sharp-crested weir of crest width B with an optional
 * number of end contractions. Generate passes the base class a per-stage callback that calls
 * CalculateSCWeirRelation. The callback supplies the level given as hIL and the constructor's H as
 * Hc. That method derives the head and the weir coefficient and packs them into a
 * DischargeRelation_SCWeir.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    /// <summary>
    /// GREF_v1 DR_Weir2
    /// </summary>
    public class DischargeRelationshipSCWeirGenerator : DischargeRelationGenerator<DischargeRelation_SCWeir>
    {
        public DischargeRelationshipSCWeirGenerator(double b, uint nEndContractions, double h, OutletEquationSettings outletEquationSettings)
            : base(h, outletEquationSettings)
        {
            this.B = b;
            this.NEndContractions = nEndContractions;
        }

        private double B { get; }
        /// <summary>
        /// Hc is an alias for the base H and serves as the reference height in the h / Hc ratio.
        /// </summary>
        private double Hc { get { return H; } }
        private uint NEndContractions { get; }

        /// <summary>
        /// Create DischargeRelation list for SCWeir
        /// </summary>
        /// <param name="pondInvLevel"></param>
        /// <param name="waterLevelIncrement"></param>
        /// <param name="iteration"></param>
        /// <returns></returns>
        public override IList<DischargeRelation_SCWeir> Generate(double pondInvLevel, double waterLevelIncrement, int iteration)
        {
            return Generate(pondInvLevel, waterLevelIncrement, iteration,
                (stage, hIL, outletSettings) => CalculateSCWeirRelation(stage, B, hIL, Hc, NEndContractions, outletSettings));
        }

        /// <summary>
        /// Calculate DischargeRelation for SCWeir
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="b"></param>
        /// <param name="hInvLevel"></param>
        /// <param name="hc"></param>
        /// <param name="nEndContractions"></param>
        /// <param name="outletEquationSettings"></param>
        /// <returns></returns>
        private static DischargeRelation_SCWeir CalculateSCWeirRelation(double stage, double b, double hInvLevel,
                                                                        double hc, uint nEndContractions, OutletEquationSettings outletEquationSettings)
        {
            // Zero end contractions always route the coefficient to the ratio formula.
            var hasEndContraction = nEndContractions != 0;

            var h = Math.Max(0, stage - hInvLevel);
            // With end contractions and h / hc below 0.3, the configured minimum coefficient is
            // used; otherwise cw = 1.81 + 0.22 * h / hc. Example: h = 0.2 and hc = 0.5 give a
            // ratio of 0.4, so cw = 1.81 + 0.088 = 1.898.
            var cw = h / hc < 0.3 && hasEndContraction
                     ? outletEquationSettings.SharpCrestedWeirCMin
                     : 1.81 + 0.22 * (h / hc);
            return new DischargeRelation_SCWeir(stage, h, b, hc, nEndContractions, cw);
        }
    }
}
