/*
 * Docked "Drawing" tab that shows the drawing properties of whichever document is active. Its
 * Delegator chain runs from Container to the docking ViewModel, then to its ActiveDocument and on
 * to that document's DrawingContent, so ActiveVM and the header are re-read when any link in the
 * chain changes.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class DrawingVM : DockElement
	{
		public DrawingVM(DockingVMContainer container, LoggerHelpers axProp) : base("Drawing", new DockingConfig(DockingConfig.WPFTab) { ParentID = "Properties" }, axProp)
		{
			Container = container;
			RaisePropertyChanged(nameof(Container));
			Header = "Drawing";
		}
		private DockingVMContainer Container { get; }
		[Delegator(nameof(Container), nameof(DockingVMContainer.ViewModel))]
		private DockingVM Manager => Container?.ViewModel;
		[Delegator(nameof(Manager), nameof(DockingVM.ActiveDocument))]
		private IDockElement ActiveDocument => Manager?.ActiveDocument;
		[Delegator(nameof(ActiveDocument), nameof(ITabWithDrawingContent.DrawingContent))]
		public ITabPropertiesVM ActiveVM
		{
			get
			{
				// Returns null when the active document has no drawing content, and Header then
				// keeps its last value.
				if (!(ActiveDocument is ITabWithDrawingContent tab)) return null;
				// Reading ActiveVM also updates Header as a side effect.
				Header = tab.DrawingContent?.Header;
				return tab.DrawingContent;
			}
		}
	}
}
