/*
 * Draws extra figures on top of a VectorDraw document after each normal draw pass, with derived
 * classes supplying the figures through Draw. Setting Document hooks the document's OnDrawAfter
 * event and adds weak property-change listeners on the view model and on its layer, and any change
 * from either asks the document to redraw, so the overlay follows view-model state. Create builds
 * figures tied to the current document with the layer's color and visibility, so Document must be
 * set before Create is called.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM.Renderers;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using ColorEx = VectorDraw.Professional.vdObjects.vdColor;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
	/// <summary>
	/// Сущность для отрисовки.
	/// </summary>
	public abstract class SelectionRendererBase<T> :
		IDocumentExtension,
		IWeakEventListener
	{
		/// <summary>
		/// Assign only through Document, so that the event subscriptions move along with the
		/// document.
		/// </summary>
		private vdDocument _document;

		/// <summary>
		/// Вью-модель.
		/// </summary>
		protected SelectionRendererVMBase<T> ViewModel { get; }

		/// <summary>
		/// Фигуры для отрисовки.
		/// </summary>
		protected abstract IEnumerable<vdFigure> Draw(vdRender render);

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		protected SelectionRendererBase(SelectionRendererVMBase<T> vm)
		{
			ViewModel = vm;
		}

		/// <summary>
		/// <see cref="IWeakEventListener"/>.
		/// </summary>
		public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			// Reached for a change to any property of the view model or its layer, because the
			// listeners are registered with an empty property name.
			Document.RequestRedraw(false);
			return true;
		}

		/// <summary>
		/// Флаг цвета объекта.
		/// </summary>
		protected ColorEx Color
		{
			get
			{
				// A new VectorDraw color is built from the layer's channels on each read, so
				// figures made by Create do not share one color object.
				var c = ViewModel.Layer.Color;
				var color = new ColorEx();
				color.FromRGB(c.R, c.G, c.B);
				return color;
			}
		}

		/// <summary>
		/// Документ для отрисовки.
		/// </summary>
		public vdDocument Document
		{
			get { return _document; }
			set
			{
				// Unhook the old document first, so its draw event and the listeners do not stay
				// attached after a switch.
				if (_document != null) DetachedHandlers();
				_document = value;
				if (_document != null) AttachedHandlers();
			}
		}

		private void AttachedHandlers()
		{
			_document.OnDrawAfter += OnDrawAfter;
			// An empty property name subscribes to changes of all properties.
			PropertyChangedEventManager.AddListener(ViewModel, this, string.Empty);
			PropertyChangedEventManager.AddListener(ViewModel.Layer, this, string.Empty);
		}

		private void DetachedHandlers()
		{
			_document.OnDrawAfter -= OnDrawAfter;
			PropertyChangedEventManager.RemoveListener(ViewModel, this, string.Empty);
			PropertyChangedEventManager.RemoveListener(ViewModel.Layer, this, string.Empty);
		}

		/// <summary>
		/// Отключиться от документа.
		/// </summary>
		public virtual void Detach()
		{
			Document = null;
		}

		/// <summary>
		/// Создать графический объект.
		/// </summary>
		protected U Create<U>() where U : vdFigure, new()
		{
			var result = new U();
			result.SetUnRegisterDocument(Document);
			result.setDocumentDefaults();
			result.Layer = Document.Layers.Standard;
			result.PenColor = Color;
			// Visibility is fixed when the figure is created. OnDrawAfter still skips drawing
			// entirely while the layer is hidden.
			result.visibility = ViewModel.Layer.IsVisible
				? vdFigure.VisibilityEnum.Visible
				: vdFigure.VisibilityEnum.Invisible;
			return result;
		}

		private void OnDrawAfter(object sender, vdRender render)
		{
			// Selection-mode passes are skipped. Draw is asked for fresh figures on every other
			// pass, and each one is drawn directly into this render.
			if (render.Display == vdRender.DisplayMode.SelectionMode || !ViewModel.Layer.IsVisible) return;

			foreach (vdFigure figure in Draw(render))
			{
				figure.Draw(render);
			}
		}
	}
}
