/*
 * Specialises the generic drain iteration rules for block drains. Whenever the base rules accept,
 * start at or advance to an entry of DiscreteDim, that entry's H2, W1 and W2 are copied onto the
 * drain. Each method casts the Drain to BlockDrain, so any other drain type throws
 * InvalidCastException.
 */
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
	public class BlockDrainRules : DrainRules<BlockDrainVarDim>
	{
		public BlockDrainRules(System.Collections.Generic.List<BlockDrainVarDim> discreteDim, DrainRuleParams drainRelatedParams) : base(discreteDim, drainRelatedParams)
		{ }

		public override bool Update(Drain drain,int currIndex)
		{
			// If the base rejects the index, the drain's block dimensions are left untouched and
			// false is passed on.
			if (!base.Update(drain,currIndex))
			{
				return false;
			}

			var pro = (BlockDrain)drain;
			pro.H2 = DiscreteDim[currIndex].H2;
			pro.W1 = DiscreteDim[currIndex].W1;
			pro.W2 = DiscreteDim[currIndex].W2;

			return true;
		}

		/// <summary>
		/// The candidate matches only when H2, W1 and W2 are all exactly equal as doubles.
		/// </summary>
		protected override bool SameDimension(BlockDrainVarDim dim, Drain drain)
		{
			var pro = (BlockDrain)drain;
			if (dim.H2 != pro.H2)
			{
				return false;
			}

			if (dim.W1 != pro.W1)
			{
				return false;
			}

			if (dim.W2 != pro.W2)
			{
				return false;
			}

			return true;
		}

		public override void Initialize(Drain drain, bool checkSecondaryConstraint)
		{
			base.Initialize(drain, checkSecondaryConstraint);

			var pro = (BlockDrain) drain;


			// CurrIndex is read after base.Initialize, so it holds the starting index the base
			// chose.
			pro.H2 = DiscreteDim[CurrIndex].H2;
			pro.W1 = DiscreteDim[CurrIndex].W1;
			pro.W2 = DiscreteDim[CurrIndex].W2;
		}
		public override System.Collections.Generic.List<double> Iterate(Drain drain)
		{
			var pro = (BlockDrain)drain;
			var result = base.Iterate(drain);
			// The first element of the base result is the new index; the cast truncates, so 2.0
			// gives index 2.
			CurrIndex = (int)result[0];


			pro.H2 = DiscreteDim[CurrIndex].H2;
			pro.W2 = DiscreteDim[CurrIndex].W2;
			pro.W1 = DiscreteDim[CurrIndex].W1;

			return result;
		}
	}
}
