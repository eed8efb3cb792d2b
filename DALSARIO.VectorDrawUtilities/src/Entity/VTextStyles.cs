/*
 * Gives list-style access to the document's text style table. Lookups and Add turn engine results
 * into VTextStyle wrappers, returning null where the engine returns null. Mutators such as
 * AddItem, InsertAt, Swap and RemoveItem unwrap their arguments through Me and forward them.
 * Table-wide calls such as EnsureDefaults, InitDefaults and Purge pass straight through. After
 * Dispose every member fails, since each one reads _ts.
 */
using System;
using System.Collections;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	/// <summary>
	/// Wraps the document's text style table. Each access returns a new wrapper.
	/// </summary>
	public sealed class VTextStyles : IEnumerable, IDisposable
	{
		private vdTextstyles _ts;

		private bool disposed;

		public int Count => _ts.Count;

		/// <summary>
		/// Creates a new wrapper on every read.
		/// </summary>
		public VTextStyle STANDARD => new VTextStyle(_ts.Standard);

		/// <summary>
		/// A null entry yields null. There is no try/catch here, unlike the VSelections indexer, so
		/// an exception from the engine indexer, such as one for a bad index, reaches the caller.
		/// </summary>
		public VTextStyle this[int index]
		{
			get
			{
				var vdTextstyle = _ts[index];
				if (vdTextstyle == null)
				{
					return null;
				}
				return new VTextStyle(vdTextstyle);
			}
		}

		/// <summary>
		/// Delegates to FindName, so an unknown name gives null.
		/// </summary>
		public VTextStyle this[string name]
		{
			get
			{
				return FindName(name);
			}
		}


		internal VTextStyles(vdTextstyles textstyles)
		{
			// A null table throws ArgumentNullException, with no parameter name.
			_ts = textstyles ?? throw new ArgumentNullException();
		}

		public static VTextStyles Create(vdTextstyles textstyles)
		{
			return new VTextStyles(textstyles);
		}

		public VTextStyle Add(string name)
		{
			var vdTextstyle = _ts.Add(name);
			if (vdTextstyle == null)
			{
				return null;
			}
			return new VTextStyle(vdTextstyle);
		}

		/// <summary>
		/// A null argument throws NullReferenceException at ts.Me before the engine is called; the
		/// same holds for every method here that takes a VTextStyle.
		/// </summary>
		public void AddItem(VTextStyle ts)
		{
			_ts.AddItem(ts.Me);
		}

		public void ChangeOrder(VTextStyle ts, bool toBack)
		{
			_ts.ChangeOrder(ts.Me, toBack);
		}

		public VTextStyle FindName(string name)
		{
			var vdTextstyle = _ts.FindName(name);
			if (vdTextstyle == null)
			{
				return null;
			}
			return new VTextStyle(vdTextstyle);
		}

		public void EnsureDefaults()
		{
			_ts.EnsureDefaults();
		}

		public Array GetNotDeletedItems()
		{
			return _ts.GetNotDeletedItems();
		}

		public string GetUniqueTableName(string prefix)
		{
			return _ts.getUniqueTableName(prefix);
		}

		public void InitDefaults(vdDocument doc)
		{
			_ts.InitDefaults(doc);
		}

		public void InsertAt(int index, VTextStyle item)
		{
			_ts.InsertAt(index, item.Me);
		}

		public bool IsDefault(VTextStyle item)
		{
			return _ts.IsDefault(item.Me);
		}

		public int Purge()
		{
			return _ts.Purge();
		}

		public bool Swap(VTextStyle src, VTextStyle dest)
		{
			return _ts.swap(src.Me, dest.Me);
		}

		public void RemoveAll()
		{
			_ts.RemoveAll();
		}

		public void RemoveAt(int index)
		{
			_ts.RemoveAt(index);
		}

		public bool RemoveItem(VTextStyle ts)
		{
			return _ts.RemoveItem(ts.Me);
		}

		public IEnumerator GetEnumerator()
		{
			foreach (vdTextstyle item in _ts)
			{
				yield return new VTextStyle(item);
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only drops the reference to the table; the engine table is not changed. Later access
		/// throws NullReferenceException.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!disposed)
			{
				if (disposing && _ts != null)
				{
					_ts = null;
				}
				disposed = true;
			}
		}
	}

}
