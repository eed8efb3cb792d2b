/*
 * Keeps child bindings in step with an observable collection. At construction the base binds every
 * current item, and each later collection change adds or removes bindings for the items involved.
 * Change notices arrive through CollectionChangedEventManager or through a direct handler.
 * Binding.WeakEventsAllowed is read at construction to choose the subscription, and read again on
 * Dispose to choose how to unsubscribe.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace DALSARIO.Library.Mvvm.Bindings
{
	public class CollectionPropertyBinding : CustomBindingBase<INotifyCollectionChanged>, IWeakEventListener
	{
		/// <summary>
		/// The creator has no state, so one instance is shared by every collection binding.
		/// </summary>
		private static readonly CollectionPropertyBinding.SubBindingCreator _bindingCreator = new CollectionPropertyBinding.SubBindingCreator();

		public CollectionPropertyBinding(INotifyCollectionChanged source, DelegatorTree propertyTree, IEventHandler rootHander)
			: base(source, propertyTree, rootHander, CollectionPropertyBinding._bindingCreator)
		{
			EventManager.Instance.Register(this);
			// Weak listening lets the collection be collected without this binding being disposed
			// first. The direct handler instead ties this binding's lifetime to the collection's.
			if (Binding.WeakEventsAllowed)
				CollectionChangedEventManager.AddListener(source, this);
			else
				source.CollectionChanged += new NotifyCollectionChangedEventHandler(this.ReceiveEvent);
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// With no child properties in the tree there is nothing to bind per item, so change
			// events are ignored.
			if (this.SubProperties.Any<DelegatorTree>())
			{
				NotifyCollectionChangedEventArgs changedEventArgs = e as NotifyCollectionChangedEventArgs;
				switch (changedEventArgs.Action)
				{
					// Reset carries no item lists, so every binding is dropped and rebuilt from
					// the collection's current contents.
					case NotifyCollectionChangedAction.Reset:
						this.ClearSubBindings();
						foreach (object source in (IEnumerable) this.Source)
							this.AddSubBindings(source);
						break;
					case NotifyCollectionChangedAction.Add:
						foreach (object newItem in (IEnumerable) changedEventArgs.NewItems)
							this.AddSubBindings(newItem);
						break;
					case NotifyCollectionChangedAction.Remove:
						// Old items are matched by reference, so only bindings on those exact
						// instances are disposed.
						this.RemoveSubBindings(changedEventArgs.OldItems);
						break;
					// Replace is handled as a removal followed by an addition. Move is not
					// handled: the item set is unchanged, so the existing bindings remain.
					case NotifyCollectionChangedAction.Replace:
						this.RemoveSubBindings(changedEventArgs.OldItems);
						foreach (object newItem in (IEnumerable) changedEventArgs.NewItems)
							this.AddSubBindings(newItem);
						break;
				}
			}
			// Returning true tells the weak event manager the event was handled.
			return true;
		}

		/// <summary>
		/// Adapter for the direct subscription. It has no manager type, so it passes null.
		/// </summary>
		private void ReceiveEvent(object sender, NotifyCollectionChangedEventArgs e) => this.ReceiveWeakEvent(null, sender, e);

		protected override void Dispose(bool disposing)
		{
			if (this.IsDisposed)
				return;
			if (disposing)
				this.RemoveListener();
			base.Dispose(disposing);
		}

		private void RemoveListener()
		{
			EventManager.Instance.Unregister(this);
			if (Binding.WeakEventsAllowed)
				CollectionChangedEventManager.RemoveListener(this.Source, this);
			else
				this.Source.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.ReceiveEvent);
		}

		private class SubBindingCreator : ISubBindingCreator
		{
			public IEnumerable<object> GetSubObjects<T>(
				CustomBindingBase<T> binding)
			{
				// A source that is not enumerable yields no items, so no child bindings are
				// created.
				return binding.Source is IEnumerable ? ((IEnumerable)binding.Source).Cast<object>() : Enumerable.Empty<object>();
			}
		}
	}
}
