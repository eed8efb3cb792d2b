/*
 * Batch exportable for a 3D view tab that carries the features to export and is available only
 * while the container shows a 3D document.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Utilities.Logs;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Exporting
{
	public class ThreeDExportable<T> : BatchExportableBase<T>, IThreeDExportable where T : IResultTab, IExportable
	{
		private readonly DockingVMContainer _container;

		public IEnumerable<FeatureVM> Features { get; }
		/// <summary>
		/// Null if the container or its view model is null.
		/// </summary>
		public ILogger Logger => _container?.ViewModel?.Logger;

		public ThreeDExportable(T viewModel, IEnumerable<FeatureVM> features, DockingVMContainer container)
			: base(viewModel, container)
		{
			this._container = container;
			Features = features;
		}

		/// <summary>
		/// The tooltip explains why the item is disabled and is null while it is available.
		/// </summary>
		public override object ToolTip => IsAvailable ? null : "You need to turn on the 3D view in order to batch export this";

		/// <summary>
		/// Only the first 3D document in the container is checked: the item is available when that
		/// document exists and its state is not Hidden.
		/// </summary>
		public override bool IsAvailable => _container.ViewModel.Documents.OfType<ThreeDVMBase>().Any()
			&& _container.ViewModel.Documents.OfType<ThreeDVMBase>().First().State != DockState.Hidden;

		public object VM => ViewModel;

		private string _extension;
		protected override string Extension => _extension;

		public override void Initialize(ExportFormats formats)
		{
			base.Initialize(formats);
			// Uses the ToString text of the 3D format value rather than a GetExtension call like
			// the other exportables.
			_extension = formats.EyeshotFormats.ToString();
		}
	}
}
