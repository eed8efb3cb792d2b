/*
 * Holds one band of junction geometry: the inner and outer intersection items bounding it, the
 * major and minor offset groups it joins, and the chainage ranges derived from them.
 */
using System;
using DoubleRange = DALSARIO.Road.Engine.Ranges.DoubleRange;

namespace DALSARIO.Road.Engine.EntityEngines.Junctions
{
	public class JunctionGeometryElement
	{
		/// <summary>
		/// Uses the major group's outer item type, falling back to the minor group's, so at least
		/// one of the two groups must be set.
		/// </summary>
		public Type Type => this.MajorItem == null ? this.MinorItem.Outer.GetType() : this.MajorItem.Outer.GetType();
		public IntersectionItem Inner { get; set; }
		public IntersectionItem Outer { get; set; }
		public RoadOffsetItemGroup MajorItem { get; set; }
		public RoadOffsetItemGroup MinorItem { get; set; }

		public double MinChainageOnMinor
		{
			get
			{
				// A NaN major chainage marks an end where no intersection was found, so the other
				// end's minor chainage is returned on its own.
				if (double.IsNaN(this.Inner.ChainageOnMajor)) return this.Outer.ChainageOnMinor;
				if (double.IsNaN(this.Outer.ChainageOnMajor)) return this.Inner.ChainageOnMinor;
				return Math.Min(this.Inner.ChainageOnMinor, this.Outer.ChainageOnMinor);
			}
		}

		public double MaxChainageOnMinor
		{
			get
			{
				if (double.IsNaN(this.Inner.ChainageOnMajor)) return this.Outer.ChainageOnMinor;
				if (double.IsNaN(this.Outer.ChainageOnMajor)) return this.Inner.ChainageOnMinor;
				return Math.Max(this.Inner.ChainageOnMinor, this.Outer.ChainageOnMinor);
			}
		}

		public bool IsIncreasing { get; set; }

		/// <summary>
		/// When IsIncreasing is true the range runs from Inner to Outer, for example 10 to 15; when
		/// false it runs from Outer to Inner.
		/// </summary>
		public DoubleRange MajorChainageRange => IsIncreasing ? new DoubleRange(Inner.ChainageOnMajor, Outer.ChainageOnMajor) : new DoubleRange(Outer.ChainageOnMajor, Inner.ChainageOnMajor);
	}
}
