/*
 * Wraps a VectorDraw vdSelections collection and hands out VSelection wrappers for its members,
 * building a new wrapper on every index, name lookup or enumeration step. Because of that, compare
 * selections through Me rather than by wrapper reference. Instances come from Create or the
 * internal constructor. It also builds filters from type and layer names and standalone filtered
 * selections.
 */
using System;
using System.Collections;
using VDSS = VectorDraw.Professional.vdCollections.vdSelections;
using VDS = VectorDraw.Professional.vdCollections.vdSelection;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	public class VSelections : IEnumerable
	{
		private VDSS _sels;

		public int Count => _sels.Count;

		public VSelection this[int index]
		{
			get
			{
				// Any exception from the underlying indexer, such as an index out of range, is
				// swallowed and null is returned.
				try
				{
					return new VSelection(_sels[index]);
				}
				catch
				{
					return null;
				}
			}
		}



		public VSelection this[string name]
		{
			get
			{
				return FindName(name);
			}
		}


		/// <summary>
		/// Throws ArgumentNullException on null, so _sels is never null afterwards.
		/// </summary>
		internal VSelections(VDSS sels)
		{
			if (sels == null)
			{
				throw new ArgumentNullException();
			}
			_sels = sels;
		}

		public static VSelections Create(VDSS sels)
		{
			return new VSelections(sels);
		}

		public VSelection Add(string name)
		{
			vdSelection vdSelection = _sels.Add(name);
			// A null result from the underlying Add is passed on as null rather than wrapped.
			if (vdSelection == null)
			{
				return null;
			}
			return new VSelection(vdSelection);
		}

		public void AddItem(VSelection sel)
		{
			_sels.AddItem(sel.Me);
		}

		public void ChangeOrder(VSelection ts, bool toBack)
		{
			_sels.ChangeOrder(ts.Me, toBack);
		}

		public VSelection FindName(string name)
		{
			vdSelection vdSelection = _sels.FindName(name);
			if (vdSelection == null)
			{
				return null;
			}
			return new VSelection(vdSelection);
		}

		public string GetUniqueTableName(string prefix)
		{
			return _sels.getUniqueTableName(prefix);
		}

		public void InsertAt(int index, VSelection item)
		{
			_sels.InsertAt(index, item.Me);
		}

		public bool Swap(VSelection src, VSelection dest)
		{
			return _sels.swap(src.Me, dest.Me);
		}

		public void RemoveAll()
		{
			_sels.RemoveAll();
		}

		public void RemoveAt(int index)
		{
			_sels.RemoveAt(index);
		}

		public bool RemoveItem(VSelection ts)
		{
			return _sels.RemoveItem(ts.Me);
		}

		/// <summary>
		/// Like the indexer, enumeration yields VSelection wrappers.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (vdSelection item in _sels)
			{
				yield return new VSelection(item);
			}
		}

		/// <summary>
		/// 按过滤器规则创建选择集
		/// </summary>
		public VSelection FilterSelect(string name, eFilterObject vfo)
		{
			// The new selection is not added to _sels here. Pass the result to AddItem to keep it
			// in the collection.
			vdSelection sel = new vdSelection(name);
			if (sel == null)
			{
				return null;
			}
			sel.FilterSelect(vfo.Me);
			return new VSelection(sel);
		}

		/// <summary>
		/// 新建按实体类型和图层过滤规则
		/// </summary>
		public eFilterObject CreateFilter(string[] sTypes, string[] sLayers)
		{
			StringArray stringArray = new StringArray();
			StringArray stringArray2 = new StringArray();
			vdFilterObject vdFilterObject = new vdFilterObject();
			// A null array leaves that part of the filter empty, and each name is added exactly as
			// given.
			if (sTypes != null)
			{
				for (int i = 0; i < sTypes.Length; i++)
				{
					vdFilterObject.Types.AddItem(sTypes[i]);
				}
			}
			if (sLayers != null)
			{
				for (int j = 0; j < sLayers.Length; j++)
				{
					vdFilterObject.Layers.AddItem(sLayers[j]);
				}
			}
			return new eFilterObject(vdFilterObject);
		}


	}

}
