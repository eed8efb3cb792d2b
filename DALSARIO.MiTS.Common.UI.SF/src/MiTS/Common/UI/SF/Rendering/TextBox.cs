/*
 * Hosts a WinForms text box inside the document's action control so a view-model string can be
 * edited on screen. The box stays hidden until the view model's Show becomes true. Position
 * changes move it so it is centered on that point converted to pixels, and Text changes copy the
 * string into it. While the box is shown, a mouse press on the control or a ViewCenter change asks
 * the view model to hide it. Enter writes the box text back and hides it, and Escape hides it
 * without writing. A document must be attached before Show turns true, because showing subscribes
 * to its events.
 */
using System.Drawing;
using System.Windows.Forms;
using DALSARIO.MiTS.Common.VM.Renderers;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
	/// <summary>
	/// Класс отрисовки объекта для ввода текста на экран.
	/// </summary>
	public class TextBox : IDocumentExtension
	{
		private vdDocument _doc;
		private readonly TextBoxVM _viewModel;
		private readonly System.Windows.Forms.TextBox _textBox;

		/// <summary>
		/// Документ.
		/// </summary>
		public vdDocument Document
		{
			get { return _doc; }
			set
			{
				if (_doc != null)
				{
					// The handlers were added only by ShowTextBox, so removing them here covers a
					// document that is switched while the box is open.
					_doc.ActionControl.Controls.Remove(_textBox);
					_doc.ActionControl.MouseDown -= OnMouseDown;
					_doc.OnAfterModifyObject -= OnModified;
				}
				_doc = value;
				_doc?.ActionControl.Controls.Add(_textBox);
			}
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public TextBox(TextBoxVM vm)
		{
			_viewModel = vm;
			_viewModel.PropertyChanged += OnVMChanged;

			_textBox = new System.Windows.Forms.TextBox();
			_textBox.KeyUp += textBox_KeyUp;
			_textBox.Hide();
		}

		private void OnVMChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Position is ignored while no document is attached, because the pixel conversion
			// needs its view matrix. For example, a point mapping to pixel (200,100) with a 100x20
			// box puts the top-left corner at (150,90).
			if (e.PropertyName == nameof(_viewModel.Position) && Document != null)
			{
				var location = Document.View2PixelMatrix.Transform(
					new VectorDraw.Geometry.gPoint(_viewModel.Position.X, _viewModel.Position.Y));
				_textBox.Location = new Point(
					(int)location.x - _textBox.Width / 2,
					(int)location.y - _textBox.Height / 2);
				return;
			}

			if (e.PropertyName == nameof(_viewModel.Text))
			{
				_textBox.Text = _viewModel.Text;
				return;
			}

			if (e.PropertyName == nameof(_viewModel.Show))
			{
				if (_viewModel.Show)
				{
					ShowTextBox();
				}
				else
				{
					HideTextBox();
				}
			}
		}

		private void ShowTextBox()
		{
			_textBox.Show();
			_textBox.BringToFront();
			_textBox.SelectAll();
			_textBox.Focus();
			// These subscriptions exist only while the box is visible, so a click elsewhere closes
			// it.
			_doc.ActionControl.MouseDown += OnMouseDown;
			_doc.OnAfterModifyObject += OnModified;
		}

		private void HideTextBox()
		{
			_doc.ActionControl.MouseDown -= OnMouseDown;
			_doc.OnAfterModifyObject -= OnModified;
			_textBox.Hide();
		}

		private void OnModified(object sender, string propertyName)
		{
			// When the view pans, the point's pixel spot changes, so the box is hidden instead of
			// being left at a stale location.
			if (propertyName == nameof(_doc.ViewCenter)) _viewModel.DoHide();
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			_viewModel.DoHide();
		}

		private void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Enter:
					// If setting Text or hiding throws, the exception is discarded and Handled
					// stays false.
					try
					{
						_viewModel.Text = _textBox.Text;
						_viewModel.DoHide();
						e.Handled = true;
					}
					catch {}
					break;
				case Keys.Escape:
					_viewModel.DoHide();
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// Отцепить документ.
		/// </summary>
		public void Detach()
		{
			// Unsubscribe first, so the DoHide and Text reset below do not call back into
			// HideTextBox or the box text.
			_viewModel.PropertyChanged -= OnVMChanged;
			_viewModel.DoHide();
			_viewModel.Text = null;
			// The setter removes the control and handlers from the old document.
			Document = null;
		}
	}
}
