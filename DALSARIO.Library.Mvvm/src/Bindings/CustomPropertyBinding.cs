/*
 * Watches one named property on an INotifyPropertyChanged source and rebinds its children whenever
 * that property changes. The sub-object creator reads the property's current value by reflection.
 * As a result, construction binds whatever the property holds then, and each change disposes those
 * bindings and binds the new value instead.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DALSARIO.Library.Mvvm.Bindings
{
	public class CustomPropertyBinding : CustomBindingBase<INotifyPropertyChanged>, IWeakEventListener
	{
		private static readonly CustomPropertyBinding.SubBindingCreator _bindingCreator = new CustomPropertyBinding.SubBindingCreator();

		public CustomPropertyBinding(
		  INotifyPropertyChanged source,
		  DelegatorTree propertyTree,
		  IEventHandler rootHandler)
		  : base(source, propertyTree, rootHandler, CustomPropertyBinding._bindingCreator)
		{
			EventManager.Instance.Register(this);
			// The weak manager is given the property name and does the filtering. The direct
			// handler receives every change and filters in ReceiveEvent.
			if (Binding.WeakEventsAllowed)
				PropertyChangedEventManager.AddListener(source, this, this.Property);
			else
				source.PropertyChanged += new PropertyChangedEventHandler(this.ReceiveEvent);
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// The old value isn't known, so every child binding is rebuilt. For example, if a
			// property switches from object A to object B, the bindings on A are disposed and new
			// ones are made on B.
			if (this.SubProperties.Any<DelegatorTree>())
				this.ResetSubBindings();
			return true;
		}

		private void ReceiveEvent(object sender, PropertyChangedEventArgs e)
		{
			// Filters the direct subscription down to this binding's own property.
			if (e.PropertyName != this.Property)
				return;
			this.ReceiveWeakEvent(null, sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.RemoveListener();
			base.Dispose(disposing);
		}

		private void RemoveListener()
		{
			// The guard sits here rather than in Dispose, so a second Dispose does not unsubscribe
			// twice.
			if (this.IsDisposed)
				return;
			EventManager.Instance.Unregister(this);
			if (Binding.WeakEventsAllowed)
				PropertyChangedEventManager.RemoveListener(this.Source, this, this.Property);
			else
				this.Source.PropertyChanged -= new PropertyChangedEventHandler(this.ReceiveEvent);
		}

		private class SubBindingCreator : ISubBindingCreator
		{
			public IEnumerable<object> GetSubObjects<T>(
			  CustomBindingBase<T> binding)
			{
				// Any exception from the lookup or the getter is swallowed and yields no
				// sub-objects, so a failing getter leaves this binding without children.
				try
				{
					PropertyInfo property = Utilities.GetProperty(binding.Source.GetType(), binding.Property);
					// If the source's type has no such property, there is nothing to bind below
					// it.
					if (property == null)
						return Enumerable.Empty<object>();
					object obj = property.GetValue(binding.Source, null);
					// The value is wrapped even when it is null; AddSubBindings then adds nothing
					// for it.
					return new object[1]
					{
			obj
					};
				}
				catch
				{
				}
				return Enumerable.Empty<object>();
			}
		}
	}
}
