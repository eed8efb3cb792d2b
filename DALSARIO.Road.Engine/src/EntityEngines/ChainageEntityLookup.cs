/*
 * Finds which entity in an ordered list covers a chainage by binary search. Entity i spans from
 * the previous entity's end chainage (0 for the first) to its own end, and negative chainages
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Road.Engine.EntityEngines
{
	public class ChainageEntityLookup<T>
	{
		private readonly List<T> _entities;
		private readonly Func<T, double> _chainageFunc;

		public ChainageEntityLookup(IEnumerable<T> orderedEntities, Func<T, double> chainageFunc)
		{
			_entities = orderedEntities.ToList();
			_chainageFunc = chainageFunc;
		}

		private double FromChainage(int index) => index == 0 ? 0 : ToChainage(index - 1);
		private double ToChainage(int index) => _chainageFunc(_entities[index]);

		public T this[double chainage]
		{
			get
			{
				if (chainage < 0) throw new ArgumentOutOfRangeException();
				int so = _entities.Count - 1;
				int sv = 0;
				while (so - sv > 0)
				{
					int med = (so + sv) / 2;
					if (FromChainage(med) > chainage) so = med - 1;
					else if (ToChainage(med) < chainage) sv = med + 1;
					else return _entities[med];
				}
				// With ends 10, 25 and 40, chainage 30 narrows to entity 2 because it is past 25
				// but not past 40. A chainage beyond the last end throws.
				if (ToChainage(so) < chainage) throw new ArgumentOutOfRangeException();
				return _entities[so];
			}
		}
	}
}
