/*
 * Binds the shared index search to box culverts. Each time the base picks an index into
 * DiscreteDim, the entry's W and D are written onto the BoxCulvert, so the drain always shows the
 * current candidate. Every method casts the drain and throws if it is not a BoxCulvert.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class BoxCulvertRules : DrainRules<BoxCulvertVarDim>
    {
        public BoxCulvertRules(List<BoxCulvertVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // The base call must run first, because it sets AdmissibleIndexes and CurrIndex, which
            // the next lines read.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (BoxCulvert)drain;
            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.D = DiscreteDim[CurrIndex].D;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // An index outside the admissible range is rejected, and the drain keeps its current W
            // and D.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (BoxCulvert)drain;
            drain0.W = DiscreteDim[currIndex].W;
            drain0.D = DiscreteDim[currIndex].D;
            return true;
        }

        protected override bool SameDimension(BoxCulvertVarDim dim, Drain drain)
        {
            var drain0 = (BoxCulvert)drain;
            // The comparison is exact, so the drain matches only when both values equal a table
            // entry bit for bit. GetIndex relies on this and returns -1 otherwise.
            if (dim.W != drain0.W)
            {
                return false;
            }
            if (dim.D != drain0.D)
            {
                return false;
            }

            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            List<double> iterationResults = base.Iterate(drain);
            var drain0 = (BoxCulvert)drain;
            // The iterator returns the chosen index as a double in slot 0. Storing it keeps
            // CurrIndex and the drain's size in step for the next CurrValues call.
            CurrIndex = (int)iterationResults[0];


            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.D = DiscreteDim[CurrIndex].D;
            return iterationResults;
        }
    }
}
