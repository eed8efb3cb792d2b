/*
 * Generic rules for U-shaped drains: T is the drain type and U the table entry type. Both expose W
 * and H, which are copied onto the drain for each accepted or iterated index and compared exactly
 * in SameDimension. UDrainStandardRules and UDrainDWFRules only fix these type arguments. Casting
 * a drain that is not a T throws.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{

    /// <summary>
    /// The constraint lets U be UDrainStandardVarDim or a type derived from it, so UDrainDWFVarDim
    /// must derive from it for UDrainDWFRules to compile.
    /// </summary>
    public class UDrainRules<T,U> : DrainRules<U> where T : UDrain where U: UDrainStandardVarDim
    {
        public UDrainRules(List<U> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }

        public override void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            // The base sets CurrIndex to the lower end of the admissible range before the entry is
            // read.
            base.Initialize(drain, checkSecondaryConstraint);
            var drain0 = (T)drain;
            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
        }

        protected override bool SameDimension(U dim, Drain drain)
        {
            // A single generic comparison serves both U-drain variants. An entry matches only if W
            // and H are both exactly equal.
            var drain0 = (T)drain;
            if (dim.W != drain0.W)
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
            // An index outside AdmissibleIndexes returns false and leaves W and H as they were.
            if (base.Update(drain, currIndex)==false)
            {
                return false;
            }
            var drain0 = (T)drain;
            drain0.W = DiscreteDim[currIndex].W;
            drain0.H = DiscreteDim[currIndex].H;
            return true;
        }

        public override List<double> Iterate(Drain drain)
        {
            // The base call comes before the cast, so a wrong drain type throws only after the
            // iterator has moved.
            var iterationResults = base.Iterate(drain);

            var drain0 = (T)drain;
            // The index in slot 0 becomes CurrIndex, keeping the drain's W and H in step with the
            // iterator.
            CurrIndex = (int)iterationResults[0];


            drain0.W = DiscreteDim[CurrIndex].W;
            drain0.H = DiscreteDim[CurrIndex].H;
            return iterationResults;
        }
    }
    /// <summary>
    /// Pairs UDrainStandard drains with UDrainStandardVarDim tables. All behaviour comes from
    /// UDrainRules.
    /// </summary>
    public class UDrainStandardRules : UDrainRules<UDrainStandard, UDrainStandardVarDim>
    {

        public UDrainStandardRules(List<UDrainStandardVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
    }
    /// <summary>
    /// Pairs UDrainDWF drains with UDrainDWFVarDim tables, using the same W and H logic.
    /// </summary>
    public class UDrainDWFRules : UDrainRules<UDrainDWF, UDrainDWFVarDim>
    {

        public UDrainDWFRules(List<UDrainDWFVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
        {
        }
    }
}
