/*
 * Creates and caches one engine per line or curve data item, and tells every subscribed engine
 * when a new one is ready. Get builds an engine on first request and raises
 * InitializationCompleted with the data item. TryGet only reads the cache and returns null for
 * missing or null items. Entries live in ConditionalWeakTable instances, so an engine is kept only
 * while its data item is reachable.
 */
using System;
using System.Runtime.CompilerServices;

namespace DALSARIO.Road.Engine.EntityEngines
{
	public class EngineMapping<L, C, LE, CE>
		where L : class
		where C : class
		where LE : class
		where CE : class
	{
		private readonly MappingPart<L, LE> _lines;
		private readonly MappingPart<C, CE> _curves;

		public EngineMapping(Func<L, EngineMapping<L, C, LE, CE>, LE> lineConstructor, Func<C, EngineMapping<L, C, LE, CE>, CE> curveConstructor)
		{
			_lines = new MappingPart<L, LE>(l => lineConstructor(l, this));
			_curves = new MappingPart<C, CE>(c => curveConstructor(c, this));
		}

		public event Action<object> InitializationCompleted
		{
			add
			{
				_lines.InitializationCompleted += value;
				_curves.InitializationCompleted += value;
			}
			remove
			{
				_lines.InitializationCompleted -= value;
				_curves.InitializationCompleted -= value;
			}
		}


		public LE TryGet(L forItem) => _lines.TryGet(forItem);
		public LE Get(L forItem) => _lines.Get(forItem);

		public CE TryGet(C forItem) => _curves.TryGet(forItem);
		public CE Get(C forItem) => _curves.Get(forItem);

		private class MappingPart<T, TE>
			where T : class
			where TE : class
		{
			private readonly Func<T, TE> _constructor;
			public Action<object> InitializationCompleted;

			public MappingPart(Func<T, TE> constructor)
			{
				_constructor = constructor;
			}

			private readonly ConditionalWeakTable<T, TE> _table = new ConditionalWeakTable<T, TE>();

			private void RaiseInitializationCompleted(object target) { InitializationCompleted?.Invoke(target); }

			private bool TryGet(T forItem, out TE res)
			{
				res = default(TE);
				if (forItem == null) return false;
				if (!_table.TryGetValue(forItem, out var value)) return false;
				res = value;
				return true;
			}
			public TE TryGet(T forItem)
			{
				TryGet(forItem, out TE item);
				return item;
			}

			public TE Get(T forItem)
			{
				if (TryGet(forItem, out TE item)) return item;
				// A null placeholder is stored while the constructor runs, so a nested TryGet or
				// Get for the same item returns null instead of building again. It is then swapped
				// for the finished engine, because Add throws on an existing key.
				_table.Add(forItem, null);
				item = _constructor(forItem);
				_table.Remove(forItem);
				_table.Add(forItem, item);
				RaiseInitializationCompleted(forItem);
				return item;
			}
		}
	}
}
