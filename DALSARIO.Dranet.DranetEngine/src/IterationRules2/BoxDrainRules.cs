/*
 * Binds the shared index search to box drains. Initialize, Update and Iterate each write the
 * selected entry's W and H onto the Box, and SameDimension lets GetIndex find the entry matching
 * the drain's present size. Casting a drain of another type throws.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class BoxDrainRules : DrainRules<BoxVarDim>
    {
        public BoxDrainRules(List<BoxVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // This must come before the copy, since it computes the admissible range and sets
            // CurrIndex to its lower end.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (Box)drain;
            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // Update writes nothing unless the base has confirmed the index lies within
            // AdmissibleIndexes.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (Box)drain;
            drain0.W = DiscreteDim[currIndex].W;
            drain0.H = DiscreteDim[currIndex].H;
            return true;
        }

        protected override bool SameDimension(BoxVarDim dim, Drain drain)
        {
            var drain0 = (Box)drain;
            if (dim.W != drain0.W)
            {
                return false;
            }
            // Both W and H must match exactly, so two entries sharing W but differing in H are
            // told apart.
            if (dim.H != drain0.H)
            {
                return false;
            }

            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            List<double> iterationResults = base.Iterate(drain);
            var drain0 = (Box)drain;
            // CurrIndex is refreshed from slot 0 before indexing. Without this the copy below
            // would use the previous candidate.
            CurrIndex = (int)iterationResults[0];


            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
            return iterationResults;
        }
    }
}
