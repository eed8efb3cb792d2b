/*
 * Binds the shared index search to half-round drains, whose table entries are described by W1 and
 * W2 only. Each accepted or iterated index copies those two widths onto the HalfRound, and
 * SameDimension matches on both for GetIndex. A drain of another type fails its cast.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class HalfRoundDrainRules : DrainRules<HalfRoundVarDim>
    {
        public HalfRoundDrainRules(List<HalfRoundVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // The base sets CurrIndex to the lower end of the admissible range, and only then is
            // that entry read.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (HalfRound)drain;
            drain0.W1 = DiscreteDim[CurrIndex].W1;
            drain0.W2 = DiscreteDim[CurrIndex].W2;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // A rejected index leaves W1 and W2 untouched and returns false to the caller.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (HalfRound)drain;
            drain0.W1 = DiscreteDim[currIndex].W1;
            drain0.W2 = DiscreteDim[currIndex].W2;
            return true;
        }

        protected override bool SameDimension(HalfRoundVarDim dim, Drain drain)
        {
            var drain0 = (HalfRound)drain;
            // Exact double comparison is used, so a width that differs only by rounding counts as
            // a different size.
            if (dim.W1 != drain0.W1)
            {
                return false;
            }
            if (dim.W2 != drain0.W2)
            {
                return false;
            }

            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            // The cast comes before the base call here, so a wrong drain type throws before the
            // iterator advances.
            var drain0 = (HalfRound)drain;
            var iterationResults = base.Iterate(drain);
            // Slot 0 holds the next index. Storing it before indexing keeps the widths and
            // CurrIndex in step.
            CurrIndex = (int)iterationResults[0];


            drain0.W2 = DiscreteDim[CurrIndex].W2;
            drain0.W1 = DiscreteDim[CurrIndex].W1;
            return iterationResults;
        }
    }
}
