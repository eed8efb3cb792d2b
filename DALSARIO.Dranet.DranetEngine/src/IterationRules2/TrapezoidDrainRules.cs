/*
 * Binds the shared index search to trapezoidal drains, where each candidate fixes W1, W2 and H
 * together. Whenever an index is accepted or produced by the iterator, all three are written onto
 * the Trapezoid, so the drain's height always comes from the table. SameDimension requires all
 * three to match exactly for GetIndex. A drain of another type fails its cast.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    public class TrapezoidDrainRules : DrainRules<TrapezoidVarDim>
    {
        public TrapezoidDrainRules(List<TrapezoidVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // The base call chooses the starting index, the lower end of the admissible range, and
            // the three fields are read from it.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (Trapezoid)drain;
            drain0.W1 = DiscreteDim[CurrIndex].W1;
            drain0.W2 = DiscreteDim[CurrIndex].W2;
            drain0.H = DiscreteDim[CurrIndex].H;
        }

        protected override bool SameDimension(TrapezoidVarDim dim, Drain drain)
        {
            var drain0 = (Trapezoid)drain;
            // The checks run in order W1, W2, H and return at the first mismatch. Because equality
            // is exact, a rounded value counts as no match.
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
            // When the base rejects an index, none of the three fields change, so the drain never
            // holds a partial update.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (Trapezoid)drain;
            drain0.W1 = DiscreteDim[currIndex].W1;
            drain0.W2 = DiscreteDim[currIndex].W2;
            drain0.H = DiscreteDim[currIndex].H;
            return true;
        }
        public override List<double> Iterate(Drain drain)
        {
            // Here the base call comes before the cast, so the iterator has already advanced if
            // the cast then throws.
            var iterationResults = base.Iterate(drain);

            var drain0 = (Trapezoid)drain;
            // The stored index drives the three copies below and the value that CurrValues reports
            // next.
            CurrIndex = (int)iterationResults[0];


            drain0.W1 = DiscreteDim[CurrIndex].W1;
            drain0.W2 = DiscreteDim[CurrIndex].W2;
            drain0.H = DiscreteDim[CurrIndex].H;
            return iterationResults;
        }
    }
}
