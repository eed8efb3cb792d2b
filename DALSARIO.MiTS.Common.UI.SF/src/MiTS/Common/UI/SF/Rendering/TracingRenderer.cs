/*
 * Binds the generic TracingRenderBase to one TracingRendererVM. That view model is passed as both
 * base constructor arguments and kept as the fixed current view model.
 */
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.VM.Renderers;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
	/// <summary>
	/// Класс рендеринга следа аппарата.
	/// </summary>
	public class TracingRenderer : TracingRenderBase<TracingRendererVM>
	{
		private readonly TracingRendererVM _data;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public TracingRenderer(TracingRendererVM vm)
			: base(vm, vm)
		{
			_data = vm;
		}

		/// <summary>
		/// Вью-модель.
		/// </summary>
		protected override TracingRendererVM CurrentVM
		{
			get { return _data; }
			// Assignments are ignored, so CurrentVM always returns the view model given to the
			// constructor.
			set { }
		}

		/// <summary>
		/// <see cref="System.Windows.IWeakEventListener"/>.
		/// </summary>
		public override bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			// Only events sent by this view model go to OnTracingRenderChanged. Every event,
			// including those, is then passed to the base handler.
			if (sender == _data) OnTracingRenderChanged(sender, (PropertyChangedEventArgs)e);
			return base.ReceiveWeakEvent(managerType, sender, e);
		}
	}
}
