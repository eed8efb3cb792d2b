using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// So, we group ray indices so that, for example, 
	/// (0, 1) are the two rays in the same plane, -- it is a "sleeping", wall you know.
	/// (1, 2) mean the same thing.
	/// But, (0, 2) does not mean they are the same planes.
	/// This has to do with the definition of intersection slope. We need a definite notion of the plane to determine whether
	/// a random point is above or under the plane. If we just use single points, there are multiple planes we could find that would
	/// contain this points.
	/// </summary>
	public class  GroupedRayIndex : IEnumerable<int>
	{
		/// <summary>
		/// Starts empty; the indexer throws until indices are added.
		/// </summary>
		public GroupedRayIndex()
		{
			this.RayIndex = new List<int>();
		}

		/// <summary>
		/// Consecutive entries share a plane; only adjacent pairs are meaningful, never entries
		/// further apart.
		/// </summary>
		public List<int> RayIndex { get; set; }

		public int this[int index]
		{
			get => RayIndex[index];
			set => RayIndex[index] = value;
		}

		public IEnumerator<int> GetEnumerator()
		{
			return RayIndex.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
