/*
 * Drawing settings content that exposes the layer list, layout settings, a header and a Snap
 * command. Snap opens the snap dialog of the CAD tab's document properties with these layout
 * settings, or shows a message when the tab has none. BackgroundColorVM gives an editable colour
 * view that writes back to LayoutSettings.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System.Windows.Input;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	/// <summary>
	/// VD Drawing settings are settings that affect only the drawing.
	/// </summary>
	public class VDDrawingVM : ObservableObject, ITabPropertiesVM
	{
		private readonly MessageBoxService _msgSrv;
		private readonly ICADTab _cadtab;

		public VDDrawingVM(LayersVM layers, LayoutSettings layoutSettings, ICADTab cadTab, string header, MessageBoxService msgSrv)
		{
			_msgSrv = msgSrv;
			_cadtab = cadTab;
			Snap = new SimpleCommand(SnapDialogShow);
			Layers = layers;
			IsEnabled = true;
			Header = header;
			LayoutSettings = layoutSettings;
			RaisePropertyChanged(nameof(LayoutSettings));
		}

		private void SnapDialogShow()
		{
			if (_cadtab.DocumentProperties != null)
			{
				// Open Dialog
				_cadtab.DocumentProperties.ShowSnapDialog(LayoutSettings);
			}
			else
			{
				_msgSrv.Show("Snap dialog not available for this", "");
			}
		}

		public string Header { get; }

		public ICommand Snap { get; private set; }

		public LayersVM Layers { get; }

		public bool IsEnabled { get; set; }

		public LayoutSettings LayoutSettings { get; set; }

		public ColorVM BackgroundColorVM
		{
			get
			{
				// Each read makes a new ColorVM seeded from LayoutSettings, and any property
				// change on it copies its Color back.
				var cvm = new ColorVM { Color = LayoutSettings.Color };
				cvm.PropertyChanged += (o, e) => LayoutSettings.Color = cvm.Color;
				return cvm;
			}
		}
	}
}
