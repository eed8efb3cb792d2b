/*
 * Forms one node in a tree of change subscriptions. Each binding watches one source for the name
 * in its DelegatorTree node and owns child bindings for the objects reached from that source. The
 * constructor asks its ISubBindingCreator for those objects and calls AddSubBindings on each. That
 * call builds a CollectionPropertyBinding for the items node and a CustomPropertyBinding for each
 * other child node, and these build their own children in turn. RootHandler is passed unchanged to
 * every node. Derived classes reset or prune the child set when events arrive, and Dispose tears
 * down the whole subtree.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DALSARIO.Library.Mvvm.Bindings
{
	public abstract class CustomBindingBase<T> : ICustomBinding, IDisposable
	{
		private readonly DelegatorTree _propertyTree;
		private readonly ISubBindingCreator _bindingCreator;
		/// <summary>
		/// Owns the child bindings; each one is disposed when it leaves the set.
		/// </summary>
		private readonly ISet<ICustomBinding> _subBindings = new HashSet<ICustomBinding>();

		public T Source { get; }

		object ICustomBinding.Source => this.Source;

		public IEventHandler RootHandler { get; }

		public string Property => this._propertyTree.PropertyName;

		protected IEnumerable<DelegatorTree> SubProperties => this._propertyTree.Children;

		protected CustomBindingBase(
		  T source,
		  DelegatorTree propertyTree,
		  IEventHandler rootHandler,
		  ISubBindingCreator bindingCreator)
		{
			this.Source = source;
			this._propertyTree = propertyTree;
			this._bindingCreator = bindingCreator;
			this.RootHandler = rootHandler;
			// Runs in the base constructor, before the derived constructor body. So the whole
			// child subtree exists before this binding subscribes to its own source.
			this.SetSubBindings();
		}

		protected void ResetSubBindings()
		{
			this.ClearSubBindings();
			this.SetSubBindings();
		}

		protected void ClearSubBindings() => this.RemoveSubBindings(sb => true);

		protected void RemoveSubBindings(IEnumerable source)
		{
			// Identity matching keeps a distinct object that merely compares Equal from losing its
			// bindings.
			HashSet<object> objectSet = new HashSet<object>(source.Cast<object>(), new CustomBindingBase<T>.ReferenceComparer());
			this.RemoveSubBindings(sb => objectSet.Contains(sb.Source));
		}

		protected void RemoveSubBindings(object source) => this.RemoveSubBindings(sb => sb.Source == source);

		private void RemoveSubBindings(Predicate<ICustomBinding> selector)
		{
			// The set is copied first because matching entries are removed from it inside the
			// loop.
			foreach (ICustomBinding subBinding in this._subBindings.ToArray<ICustomBinding>())
			{
				if (selector(subBinding))
				{
					ICustomBinding customBinding = subBinding;
					if (customBinding != null)
						customBinding.Dispose();
					this._subBindings.Remove(subBinding);
				}
			}
		}

		private void SetSubBindings()
		{
			// With no child nodes the sub-objects are never fetched, which also skips the
			// reflective read in CustomPropertyBinding.
			if (!this.SubProperties.Any<DelegatorTree>())
				return;
			foreach (object subObject in this._bindingCreator.GetSubObjects<T>(this))
				this.AddSubBindings(subObject);
		}

		protected void AddSubBindings(object value)
		{
			// A value that is both a collection and property-notifying gets both kinds of binding.
			// Its items node gets a collection binding, and every other child node gets a property
			// binding. A null value matches neither test and adds nothing.
			if (value is INotifyCollectionChanged)
			{
				// SingleOrDefault would throw if two children shared the items name. A tree built
				// with FindOrAddChild never has duplicate names at one level.
				DelegatorTree delegatorTree = this.SubProperties.SingleOrDefault<DelegatorTree>(p => p.PropertyName == "**items**");
				if (delegatorTree != null)
				{
					CollectionPropertyBinding propertyBinding = new CollectionPropertyBinding(value as INotifyCollectionChanged, delegatorTree, this.RootHandler);
					this._subBindings.Add(propertyBinding);
				}
			}
			if (!(value is INotifyPropertyChanged))
				return;
			var enumerable = this.SubProperties.Where(p => p.PropertyName != "**items**");
			foreach (DelegatorTree child in enumerable)
			{
				CustomPropertyBinding propertyBinding = new CustomPropertyBinding(value as INotifyPropertyChanged, child, this.RootHandler);
				this._subBindings.Add(propertyBinding);
			}
		}

		protected bool IsDisposed { get; private set; }

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When called from the finalizer, disposing is false, so the child bindings are left alone
		/// and the object is only marked disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.IsDisposed)
				return;
			if (disposing)
				this.ClearSubBindings();
			this.IsDisposed = true;
		}

		~CustomBindingBase() => this.Dispose(false);

		/// <summary>
		/// Compares by identity, and uses the identity hash so it agrees with ==, even for types
		/// that override Equals and GetHashCode.
		/// </summary>
		private class ReferenceComparer : IEqualityComparer<object>
		{
			public bool Equals(object x, object y) => x == y;

			public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
		}
	}
}
