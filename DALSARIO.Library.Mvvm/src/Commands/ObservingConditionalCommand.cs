/*
 * A command whose executability is a bool property of a source object. It finds the property by
 * reflection once and raises CanExecuteChanged whenever the source reports that property changed.
 * Until Dispose detaches it, the source's PropertyChanged event holds a reference to this command.
 */
#nullable disable
using System;
using System.ComponentModel;
using System.Reflection;

namespace DALSARIO.Library.Mvvm.Commands
{
	public class ObservingConditionalCommand : CommandBase, IDisposable
	{
		private readonly INotifyPropertyChanged _source;
		private readonly string _canExecuteProperty;
		private readonly Action _action;
		private readonly PropertyInfo _property;

		public ObservingConditionalCommand(INotifyPropertyChanged source, string canExecuteProperty, Action action)
		{
			this._source = source;
			this._canExecuteProperty = canExecuteProperty;
			this._action = action;
			this._property = Utilities.GetProperty(this._source.GetType(), this._canExecuteProperty);
			// A missing property fails at construction rather than on the first CanExecute.
			if (this._property == null)
				throw new ArgumentException($"Property {canExecuteProperty} does not exist for type {source.GetType()}");
			this._source.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to any other property are ignored.
			if (!(e.PropertyName == this._canExecuteProperty))
				return;
			this.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The value is re-read on every query. Unboxing throws if the property's value is not a
		/// bool.
		/// </summary>
		public override bool CanExecuteCommand() => (bool)this._property.GetValue(this._source, null);

		public override void ExecuteCommand() => this._action();

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Unsubscribes whether or not disposing is true. Removing an absent handler does nothing,
		/// so repeated calls are harmless.
		/// </summary>
		protected virtual void Dispose(bool disposing) => this._source.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
	}
}
