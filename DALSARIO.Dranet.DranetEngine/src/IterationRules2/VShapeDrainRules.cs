/*
 * Binds the shared index search to V-shaped drains, where each candidate entry fixes W1, W2 and H.
 * Each time the base selects an index, the three values are copied onto the VShape, so the drain
 * always reflects CurrIndex. SameDimension matches on all three exactly, and GetIndex uses it to
 * place a drain in the table. Any other drain type fails the cast.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class VShapeDrainRules : DrainRules<VShapeVarDim>
    {
        public VShapeDrainRules(List<VShapeVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // This must run before the copy, since the admissible range and starting index are
            // computed there.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (VShape)drain;
            drain0.W1 = DiscreteDim[CurrIndex].W1;
            drain0.W2 = DiscreteDim[CurrIndex].W2;
            drain0.H = DiscreteDim[CurrIndex].H;
        }

        protected override bool SameDimension(VShapeVarDim dim, Drain drain)
        {
            // Because all three fields are compared, two entries sharing both widths but differing
            // in H are still told apart.
            var drain0 = (VShape)drain;
            if (dim.W1 != drain0.W1)
            {
                return false;
            }
            if (dim.W2 != drain0.W2)
            {
                return false;
            }
            if (dim.H != drain0.H)
            {
                return false;
            }

            return true;
        }

        public override bool Update(Drain drain, int currIndex)
        {
            // A rejected index returns false without touching W1, W2 or H.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (VShape)drain;
            drain0.W1 = DiscreteDim[currIndex].W1;
            drain0.W2 = DiscreteDim[currIndex].W2;
            drain0.H = DiscreteDim[currIndex].H;
            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            // The base call comes first, so the iterator has already advanced if the cast below
            // throws.
            var iterationResults = base.Iterate(drain);
            var drain0 = (VShape)drain;
            // The chosen index is stored before indexing, so all three copies and the next
            // CurrValues call use the same entry.
            CurrIndex = (int)iterationResults[0];


            drain0.W1 = DiscreteDim[CurrIndex].W1;
            drain0.W2 = DiscreteDim[CurrIndex].W2;
            drain0.H = DiscreteDim[CurrIndex].H;
            return iterationResults;
        }
    }
}
