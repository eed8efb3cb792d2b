/*
 * Binds the shared index search to SUDrain, copying the selected entry's W and H onto the drain
 * whenever an index is set. SameDimension compares both values exactly so that GetIndex can locate
 * the drain's current size. Every method casts the drain, and any other drain type throws.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class SUDrainRules : DrainRules<SUDrainVarDim>
    {
        public SUDrainRules(List<SUDrainVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // AdmissibleIndexes and CurrIndex do not exist until the base has run, so the copy
            // must follow it.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (SUDrain)drain;
            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // The base check covers only the range. An index inside it is assumed valid for
            // DiscreteDim.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (SUDrain)drain;
            drain0.W = DiscreteDim[currIndex].W;
            drain0.H = DiscreteDim[currIndex].H;
            return true;
        }

        protected override bool SameDimension(SUDrainVarDim dim, Drain drain)
        {
            var sud = (SUDrain)drain;
            // Equality is exact on each field, so a drain sized outside the table gives -1 from
            // GetIndex.
            if (dim.W != sud.W)
            {
                return false;
            }
            if (dim.H != sud.H)
            {
                return false;
            }
            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            // Casting before the base call means a drain of the wrong type stops before the
            // iterator state changes.
            var drain0 = (SUDrain)drain;

            var iterationResults = base.Iterate(drain);
            // The new index is cast from the double in slot 0 and stored, then used for both W and
            // H.
            CurrIndex = (int)iterationResults[0];


            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
            return iterationResults;
        }
    }
}
