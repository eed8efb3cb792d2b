/*
 * Binds the shared index search to circular culverts, where a candidate is a single diameter Phi
 * written to InnerDiameter. The params constructor turns a list of diameters into candidates with
 * a common freeboard, keeping the given order, which is then the search order. A drain that is not
 * a PipeCulvert fails its cast.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class PipeCulvertDrainRules : DrainRules<PipeCulvertVarDim>
    {
        /// <summary>
        /// No sorting happens here. Passing diameters 300, 600, 450 makes index 2 refer to 450.
        /// </summary>
        public PipeCulvertDrainRules(double freeBoard, DrainRuleParams drainRelatedParams, params double[] diams) : this(diams.Select(di => new PipeCulvertVarDim(di, freeBoard)).ToList(), drainRelatedParams)
        {
        }
        public PipeCulvertDrainRules(List<PipeCulvertVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
            DiscreteDim = discreteDim;
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // The admissible range must be computed first, because the next line reads DiscreteDim
            // at CurrIndex.
            base.Initialize(drain, checkSecondaryConstraint);
            ((PipeCulvert)drain).InnerDiameter = DiscreteDim[CurrIndex].Phi;
        }

        protected override bool SameDimension(PipeCulvertVarDim dim, Drain drain)
        {
            var drain0 = (PipeCulvert)drain;
            // Only the diameter is compared, and exactly. Two entries with the same Phi but
            // different freeboard are both matched by the first one in GetIndex.
            if (dim.Phi != drain0.InnerDiameter)
            {
                return false;
            }

            return true;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // Update sets InnerDiameter only for an index inside AdmissibleIndexes and returns
            // false otherwise.
            if (base.Update(drain, currIndex) == false)
            {
                return false;
            }
            ((PipeCulvert)drain).InnerDiameter = DiscreteDim[currIndex].Phi;
            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            // The cast comes first, so a wrong drain type throws before the iterator moves.
            var drain0 = (PipeCulvert)drain;
            var iterationResults = base.Iterate(drain);
            // The iterator's chosen index is stored so that the next CurrValues call reports it.
            CurrIndex = (int)iterationResults[0];
            drain0.InnerDiameter = DiscreteDim[CurrIndex].Phi;
            return iterationResults;
        }
    }
}
