/*
 * A grid row that reads and writes one named property of a source object by reflection and raises
 * Value whenever the source reports that property changed, through a weak listener so the source
 * does not keep the row alive.
 */
using System.ComponentModel;
using System.Windows;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
	public class Property : ObservableObject, IProperty, IWeakEventListener
	{
		readonly INotifyPropertyChanged _source;
		readonly System.Reflection.PropertyInfo _propInfo;

		public Property(string name, INotifyPropertyChanged source, string property)
		{
			Name = name;
			_source = source;
			PropertyChangedEventManager.AddListener(source, this, property);
			_propInfo = source.GetType().GetProperty(property);
		}

		public virtual bool IsAvailable => true;

		public string Name { get; }

		public object Value
		{
			get => _propInfo.GetValue(_source, null);
			set => _propInfo.SetValue(_source, value, null);
		}

		/// <summary>
		/// Any delivered event raises Value; subclasses override to handle other property names
		/// first.
		/// </summary>
		public virtual bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			RaisePropertyChanged("Value");
			return true;
		}
	}
}
