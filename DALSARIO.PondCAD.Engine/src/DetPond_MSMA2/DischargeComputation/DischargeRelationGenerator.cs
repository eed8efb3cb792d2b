/*
 * Serves as the base for discharge-relation generators. It steps the water level up from the pond
 * invert a fixed number of times and asks a subclass-supplied function for one relation per stage.
 * The result is also exposed through the non-generic interface.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
    public abstract class DischargeRelationGenerator<T> : IDischargeRelationGenerator where T : IDischargeRelation
    {
        private OutletEquationSettings OutletEquationSettings { get; }
        /// <summary>
        /// Offset of the outlet above the pond invert; Generate adds it to the invert level to get
        /// the level passed as the second argument to the per-stage function.
        /// </summary>
        protected double H { get; }

        protected DischargeRelationGenerator(double h, OutletEquationSettings outletEquationSettings)
        {
            H = h;
            OutletEquationSettings = outletEquationSettings;
        }

        public abstract IList<T> Generate(double pondInvLevel, double waterLevelIncrement, int iteration);

        protected IList<T> Generate(double pondInvLevel, double waterLevelIncrement, int iteration,
            Func<double, double, OutletEquationSettings, T> singleOutflowGenerator)
        {
            List<T> ret = new List<T>();

            // Stages are built by repeated addition: invert 10, increment 0.1 and three iterations
            // give 10.0, 10.1 and 10.2, within floating-point rounding. Zero or negative
            // iterations return an empty list.
            double stage = pondInvLevel;
            double hIL = pondInvLevel + H;
            for (int i = 0; i < iteration; ++i)
            {
                var data = singleOutflowGenerator(stage, hIL, OutletEquationSettings);
                // Each relation's total discharge starts out equal to its own flow at that stage.
                data.TotalDischarge = data.Q;

                ret.Add(data);
                stage += waterLevelIncrement;
            }

            return ret;
        }

        /// <summary>
        /// Lets callers hold generators of different relation types through
        /// IDischargeRelationGenerator by casting each item to the interface.
        /// </summary>
        IList<IDischargeRelation> IDischargeRelationGenerator.Generate(double pondInvLevel, double waterLevelIncrement, int iteration)
        {
            return Generate(pondInvLevel, waterLevelIncrement, iteration).Cast<IDischargeRelation>().ToList();
        }
    }
}
