/*
 * A tree of property names saying which paths to watch. FindOrAddChild creates the child list
 * lazily and keeps names unique at each level, so repeated paths share one node.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Library.Mvvm.Bindings
{
	public class DelegatorTree
	{
		private List<DelegatorTree> _children;

		public string PropertyName { get; }

		public IEnumerable<DelegatorTree> Children
		{
			// A node without children returns a fresh empty list, never null.
			get => this._children ?? new List<DelegatorTree>();
		}

		public DelegatorTree(string property) => this.PropertyName = property;

		public DelegatorTree FindOrAddChild(string property)
		{
			if (this._children == null)
				this._children = new List<DelegatorTree>();
			// Because names stay unique at each level, this SingleOrDefault never finds two
			// matches.
			DelegatorTree delegatorTree = this._children.SingleOrDefault<DelegatorTree>(c => c.PropertyName == property);
			if (delegatorTree == null)
			{
				delegatorTree = new DelegatorTree(property);
				this._children.Add(delegatorTree);
			}
			return delegatorTree;
		}
	}
}
