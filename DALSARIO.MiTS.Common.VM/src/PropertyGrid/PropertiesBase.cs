/*
 * Generic base for property-grid views over a multi-selection of entities. It keeps a deduplicated
 * read-only list of the entities and a set of names marked read-only. It builds grid cells that
 * hold a value only when all entities agree. Edits run as actions through the action manager, and
 * row visibility follows a yes/no cell.
 */
using Autofac;
using DALSARIO.Library.ActionsManager.Actions;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.VM.Actions;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	[TypeConverter(typeof (PropertiesDeluxeTypeConverter))]
	public abstract class PropertiesBase<T> : PropertiesBase
	{
		protected internal ReadOnlyObservableCollection<T> Entities { get; }

		protected ISet<string> ReadOnlyProperties { get; } = new HashSet<string>();

		/// <summary>
		/// A set, so an entity passed twice appears only once in Entities.
		/// </summary>
		private readonly ISet<T> _entities = new HashSet<T>();

        private readonly IActionManager _actionManager;

		#region Constructor

		protected PropertiesBase(IEnumerable<T> entities, IActionManager actionManager)
        {
	        _actionManager = actionManager;
			foreach (T entity in entities)
				_entities.Add(entity);

            // Entities wraps a copy of the set in its enumeration order and is filled only here.
            Entities = new ReadOnlyObservableCollection<T>(new ObservableCollection<T>(_entities));
			RaisePropertyChanged(nameof(Entities));
		}

		#endregion

		#region Property Helpers

		/// <summary>
		/// Raising the change makes bound views read the property again and pick up its new
		/// read-only state.
		/// </summary>
		protected void UpdateReadonlyness(string property, bool isReadOnly)
		{
			if (isReadOnly)
				ReadOnlyProperties.Add(property);
			else
				ReadOnlyProperties.Remove(property);
			RaisePropertyChanged(property);
		}

		#region Do/Undo Actions
		
		protected void ExecuteAction(IAction action)
		{
			_actionManager.ExecuteAction(action);
		}

		/// <summary>
		/// The actions are built eagerly with ToList and handed to a batch action tied to the given
		/// monitor.
		/// </summary>
		protected void ExecuteComposite<P>(EntitiesMonitor<P> entitiesMonitor, IEnumerable<P> source, Func<P, IAction> constructor)
            where P: INotifyPropertyChanged
		{
			ExecuteAction(new BatchUpdateMonitorAction<P>(entitiesMonitor, source.Select(constructor).ToList()));
		}
		
		protected void ExecuteComposite<P>(IEnumerable<P> source, Func<P, IAction> constructor)
		{
			ExecuteAction(Composite(source, constructor));
		}

        private IAction Composite<P>(IEnumerable<P> source, Func<P, IAction> constructor)
		{
			return new CompositeAction(source.Select(constructor));
		}

		#endregion

		/// <summary>
		/// A property counts as read-only when it is marked so or has no setter on the runtime
		/// type.
		/// </summary>
		protected bool IsReadonly(string property)
	    {
		    return ReadOnlyProperties.Contains(property) || !GetType().GetProperty(property).CanWrite;
	    }

		#region Multiple selection helpers
	
		/// <summary>
		/// Keeps only options present in every drop-down: {A,B,C} and {B,C,D} give {B,C}. An empty
		/// input gives an empty result. The first list seeds a new set that each later list
		/// narrows.
		/// </summary>
		protected IEnumerable<TT> GetMultipleIntersectingList<DD, TT>(IEnumerable<DD> dropDowns)
			where DD : DropDownList<TT>
		{
			var dropDownArray = dropDowns as DD[] ?? dropDowns.ToArray();
			if(!dropDownArray.Any()) return Enumerable.Empty<TT>();

			var intersected = dropDownArray.Select(sp => sp.Options).Skip(1).Aggregate(
				new HashSet<TT>(dropDownArray.First().Options),
				(h, e) => { h.IntersectWith(e); return h; }
			);

			return intersected;
		}

		/// <summary>
		/// One distinct drop-down is used as is; zero or several distinct ones are replaced by the
		/// constructor's value.
		/// </summary>
		protected GenericProperty NoneIfVariesDistinct<P, W>(IEnumerable<P> source, Func<P> multipleDistinctConstructor, [CallerMemberName]string property = null)
			where P : DropDownList<W>
		{
			var genericProp = GenericProperty.Create<P>(IsReadonly(property), true);
			var ddl = source as P[] ?? source.ToArray();
			genericProp.Value = ddl.Distinct().CountEquals(1) ? ddl.First() : multipleDistinctConstructor();
			return genericProp;
		}

		/// <summary>
		/// A single entry is used directly, several equal entries are rebuilt from their shared
		/// Value, and differing entries or none get the constructor's value. Example: two equal
		/// lists with Value 3 give singleDistinctConstructor(3).
		/// </summary>
		protected GenericProperty NoneIfVaries<P, W>(IEnumerable<P> source, Func<P> multipleDistinctConstructor, Func<W, P> singleDistinctConstructor, [CallerMemberName]string property = null) 
			where P : DropDownList<W>
		{
			var genericProp = GenericProperty.Create<P>(IsReadonly(property), true);
			var ddl = source as P[] ?? source.ToArray();
			if (ddl.Count() == 1)
			{
			    genericProp.Value = ddl.Single();
			}
			else if (ddl.Distinct().CountEquals(1))
			{
				genericProp.Value = singleDistinctConstructor(ddl.First().Value);
			}
			else
			{
			    genericProp.Value = multipleDistinctConstructor();
			}
			return genericProp;
		}

		/// <summary>
		/// Falls back to the constructor only when the values vary or the source is empty.
		/// </summary>
		protected GenericProperty NoneIfVaries<P>(IEnumerable<P> source, Func<P> constructor, [CallerMemberName] string property = null)
		{
			var genericProp = NoneIfVaries(source, property);
			if (!genericProp.HasValue)
			{
				genericProp.Value = constructor();
			}
			return genericProp;
		}

		/// <summary>
		/// Example: {5,5} gives 5, while {5,6} or an empty source leaves HasValue false.
		/// </summary>
		protected GenericProperty NoneIfVaries<P>(IEnumerable<P> source, [CallerMemberName]string property = null)
		{
			var genericProp = GenericProperty.Create<P>(IsReadonly(property), true);
			var distinct = source as P[] ?? source.ToArray();
			if (distinct.Distinct().CountEquals(1))
				genericProp.Value = distinct.First();
			return genericProp;
		}

		protected GenericProperty NoneIfVaries(IEnumerable<string> source, [CallerMemberName]string property = null)
		{
			var genericProp = GenericProperty.Create<string>(IsReadonly(property), true);
			var distinct = source as string[] ?? source.ToArray();
			if (distinct.Distinct().CountEquals(1))
				genericProp.Value = distinct.First();
			return genericProp;
		}

		/// <summary>
		/// Returns the value when it is a V, unwraps it from IWrapper&lt;V&gt; otherwise, and
		/// throws NotSupportedException for anything else, a null value included.
		/// </summary>
		protected V Get<V>(GenericProperty value)
		{
			var v = value.Value;
			if(v is V)
				return (V)v;
			if (v is IWrapper<V>)
				return ((IWrapper<V>)value.Value).Value;

			throw new NotSupportedException();
		}
		#endregion

		#endregion

		#region IPropertiesSource

		public virtual void Update(PropertyAttributes prop)
		{
		}

	    /// <summary>
	    /// Shows the row only for Yes or true and hides it when the trigger has no value; a trigger
	    /// of another type leaves visibility as is. Returns true when the name matched, so a caller
	    /// can stop checking names.
	    /// </summary>
	    protected bool UpdateProperItemInvert(PropertyAttributes prop, string propName,GenericProperty triggeringConfirmEnum)
	    {
		    if (prop.Name == propName)
		    {
			    if (!triggeringConfirmEnum.HasValue)
			    {
				    prop.IsBrowsable = false;
			    }
				else if (triggeringConfirmEnum.Value is Confirmation)
			    {
				    var x = (Confirmation)triggeringConfirmEnum.Value;
				    prop.IsBrowsable = x == Confirmation.Yes;
			    }
			    else if (triggeringConfirmEnum.Value is bool)
			    {
				    var x = (bool)(triggeringConfirmEnum.Value);
				    prop.IsBrowsable = x;
			    }
				return true;
		    }
		    return false;
	    }
	    /// <summary>
	    /// The reverse of UpdateProperItemInvert: here the row is shown for No or false.
	    /// </summary>
	    protected bool UpdatePropertyItem(PropertyAttributes prop, string propName,GenericProperty triggeringConfirmEnum)
		{
			if(prop.Name == propName)
			{
				if (!triggeringConfirmEnum.HasValue)
				{
					prop.IsBrowsable = false;
				}
				else if (triggeringConfirmEnum.Value is Confirmation)
				{
					var x = (Confirmation)triggeringConfirmEnum.Value;
					prop.IsBrowsable = x == Confirmation.No;
				}
				else if (triggeringConfirmEnum.Value is bool)
				{
					var x = (bool)(triggeringConfirmEnum.Value);
					prop.IsBrowsable = !x;
				}
				return true;
			}
			return false;
		}

		#endregion
	}
}
