/*
 * Title-block property content that wraps a VDDrawingVM with the header "Output Settings" and adds
 * an OK command. The command opens the plotter settings dialog through the dialog service, using
 * the plotter content properties passed in. The header is taken from the wrapped drawing view
 * model.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using System.Windows.Input;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class VDDrawingTitleBlockVM : ITabPropertiesVM
	{
		private readonly MessageBoxService _msgBox;
		private readonly IDialogService _dlgSvc;
		private readonly PlotterContentProperties _plotterSettings;
		public VDDrawingVM DrawingVM { get; }

		public VDDrawingTitleBlockVM(MessageBoxService msgBox, IDialogService dlgSvc, PlotterContentProperties plotterSettings, LayersVM layers, LayoutSettings backgroundColor, ICADTab cadTab)
		{
			_msgBox = msgBox;
			_dlgSvc = dlgSvc;
			_plotterSettings = plotterSettings;

			DrawingVM = new VDDrawingVM(layers, backgroundColor, cadTab, "Output Settings", _msgBox);
		}

		public string Header => DrawingVM.Header;

		private void SetPlotter()
		{
			var vm = new PLotterSettingsDialogVM(_plotterSettings);
			_dlgSvc.ShowDialog(vm);
		}

		/// <summary>
		/// Returns a new command object on each read.
		/// </summary>
		public ICommand OK => new SimpleCommand(SetPlotter);
	}
}
