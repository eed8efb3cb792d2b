/*
 * Raises PropertyChanged for a property given by name or by a member lambda, after checking by
 * reflection that a public property with that name exists; SetField stores a value and raises the
 * event only when it changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DALSARIO.Library.Mvvm
{
	[Obsolete("Replace with ObservableObject")]
	public class ModelBase : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		protected void FirePropertyChanged(string propertyName)
		{
			SanityCheck(propertyName);
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void FirePropertyChanged<T>(Expression<Func<T>> selectorExpression)
		{
			if (selectorExpression == null)
				throw new ArgumentNullException("selectorExpression");
			// For () => Name the name is "Name"; a body that is a call or conversion is no
			// MemberExpression and throws.
			var body = selectorExpression.Body as MemberExpression;
			if (body == null)
				throw new ArgumentException("The body must be a member expression");
			FirePropertyChanged(body.Member.Name);
		}

		[Obsolete]
		protected void FirePropertiesChanged(params string[] propertyNames)
		{
			foreach (var propertyName in propertyNames)
				FirePropertyChanged(propertyName);
		}
		#endregion

		private void SanityCheck(string propertyName)
		{
			// GetProperties lists public properties only, so a non-public name throws.
			if (GetType().GetProperties().Any(p => p.Name == propertyName) == false)
				throw new ArgumentException("Unable to fire PropertyChangedEvent: no property with name " + propertyName + " exists in class " + this.GetType().Name);
		}

		protected void SetField<T>(ref T field, T value, Expression<Func<T>> selectorExpression)
		{
			bool needsFiring = !EqualityComparer<T>.Default.Equals(field, value);
			// The event fires after assignment, so handlers read the new value.
			field = value;
			if (needsFiring)
				FirePropertyChanged(selectorExpression);
		}

	}
}
