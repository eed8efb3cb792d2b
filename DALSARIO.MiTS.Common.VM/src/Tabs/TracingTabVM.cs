/*
 * Docked tracing tabs placed with Properties as their parent. The concrete tab follows the active
 * document through the docking manager. When that document implements ITabWithTracing, its tracing
 * data is passed to the factory; otherwise the Default view model, built once from the
 * constructor's data, is shown. IsDefault reports whether that fallback is in use.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public abstract class TracingTabVMBase : DockElement
	{
		public abstract TracingVM ActiveVM { get; }
		public abstract bool IsDefault { get; }
		protected TracingTabVMBase(string id, string header, LoggerHelpers axProp) : base(id, new DockingConfig(DockingConfig.WPFTab) { ParentID = "Properties" }, axProp)
		{
			Header = header;
		}
	}

	public class TracingTabVM : TracingTabVMBase
	{
		private readonly Func<ITracingData, TracingVM> _factory;
		private DockingVMContainer Container { get; }
		public TracingVM Default { get; }
		public TracingTabVM(TracingData def, Func<ITracingData, TracingVM> factory, DockingVMContainer container, LoggerHelpers axProp) : base("Tracing", "Tracing", axProp)
		{
			_factory = factory;
			Default = _factory(def);
			Container = container;
			RaisePropertyChanged(nameof(Container));
		}
		[Delegator(nameof(Container), nameof(DockingVMContainer.ViewModel))]
		private DockingVM Manager => Container?.ViewModel;
		[Delegator(nameof(Manager), nameof(DockingVM.ActiveDocument))]
		private IDockElement ActiveDocument => Manager?.ActiveDocument;
		[Delegator(nameof(ActiveVM))]
		public override bool IsDefault => ActiveVM == Default;
		[Delegator(nameof(ActiveDocument), nameof(ITabWithDrawingContent.DrawingContent))]
		public override TracingVM ActiveVM => ActiveDocument is ITabWithTracing tab ? _factory(tab.Tracing) : Default;
	}
}
