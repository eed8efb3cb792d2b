/*
 * Layer list with a tri-state select-all and a name filter. SelectAll starts as true, false or
 * null depending on the layers' visibility. Setting it to true or false writes that visibility to
 * every layer, while a change to a single layer's visibility resets it to null through the
 * LayerToggleMonitor delegator. Layers yields all layers, or only those whose name contains
 * Filter, ignoring case.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class LayersVM : ObservableObject
	{
		bool _isSelectAllOperation;
		public IObservableList<LayerBaseVM> AllLayers { get; }
		public LayersVM(IObservableList<LayerBaseVM> collection)
		{
			AllLayers = collection;
			RaisePropertyChanged(nameof(AllLayers));
			if (AllLayers.All(layer => layer.Visible)) SelectAll = true;
			else if (AllLayers.All(layer => !layer.Visible)) SelectAll = false;
			else SelectAll = null;
		}

		[Delegator(nameof(AllLayers), "**items**", nameof(LayerBaseVM.Visible))]
		object LayerToggleMonitor => null;

		public string Filter { get => Get<string>(); set => Set(value); }

		public bool? SelectAll { get => Get<bool?>(); set => Set<bool?>(value); }

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if (args.PropertyName == nameof(SelectAll))
			{
				// The flag stops the visibility changes made here from setting SelectAll back to
				// null.
				_isSelectAllOperation = true;
				if (SelectAll != null) foreach (var layer in AllLayers) layer.Visible = SelectAll.Value;
				_isSelectAllOperation = false;
			}
			if (args.PropertyName == nameof(LayerToggleMonitor) && !_isSelectAllOperation)
			{
				SelectAll = null;
			}
		}
		public ICommand ClearFilter => new SimpleCommand(() => Filter = null);
		[Delegator(nameof(AllLayers), "**items**", nameof(LayerBaseVM.Visible))]
		public object VisibleMonitor { get; }
		[Delegator(nameof(Filter))]
		[Delegator(nameof(AllLayers), "**items**")]
		public IEnumerable<LayerBaseVM> Layers
		{
			get
			{
				// For example, Filter "wall" matches a layer named "Outer Wall".
				return string.IsNullOrEmpty(Filter) ? AllLayers : AllLayers.Where(l => string.IsNullOrEmpty(Filter) || l.Name.ToLower().Contains(Filter.ToLower()));
			}
		}
	}
}
