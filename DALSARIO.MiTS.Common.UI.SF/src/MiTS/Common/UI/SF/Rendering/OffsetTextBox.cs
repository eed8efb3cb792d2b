/*
 * Lets the user type a numeric offset into a small labelled text box that floats over a VectorDraw
 * document's action control. A view model drives it: its IsActive flag, watched through a weak
 * PropertyChanged subscription, starts or stops key capture, and its Position keeps the box beside
 * a drawing point. While capture is on, keys pressed on the action control are copied into the
 * hidden text box. The first text that parses shows the box, stores the number times 1000 in the
 * view model's Value and turns on relative-coordinate snapping. Empty text clears Value, restores
 * snapping and hides the box.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Renderers;
using VectorDraw.Actions;
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering {
	/// <summary>
	/// Base to show text box and label
	/// </summary>
	public class OffsetTextBox: IDisposable, IDocumentExtension
	{
		#region Properties
		private vdDocument _doc;

		public vdDocument Document
		{
			get
			{
				return _doc;
			}

			set
			{
				// The panel and handler are removed from the previous document first, so they are
				// never registered on two documents at once.
				if (_doc != null) {
					_doc.ActionControl.Controls.Remove(_grid);
					PropertyChangedEventManager.RemoveHandler(_viewModel,
						OnVMChanged, string.Empty);
					// HideTextBox still needs the old _doc to unhook its KeyPress handler, so it
					// runs before the field is replaced.
					HideTextBox();
				}

				_doc = value;

				if (_doc != null) {
					// The panel starts hidden and appears only once typed text parses as a number.
					_grid.Hide();
					_doc.ActionControl.Controls.Add(_grid);
					// An empty property name subscribes to every property change of the view
					// model.
					PropertyChangedEventManager.AddHandler(_viewModel,
						OnVMChanged, string.Empty);
				}
			}
		}
		#endregion Properties

		#region Private Members
		private readonly OffsetTextBoxVM _viewModel;

		private readonly Panel _grid;
		private readonly System.Windows.Forms.Label _label;
		private readonly System.Windows.Forms.TextBox _textBox;
		#endregion Private Members

		#region Constructor
		public OffsetTextBox(OffsetTextBoxVM vm)
		{
			_viewModel = vm;

			_textBox = new System.Windows.Forms.TextBox();
			_textBox.Dock = DockStyle.Left;
			
			_label = new System.Windows.Forms.Label();
			_label.AutoSize = true;
			_label.Dock = DockStyle.Left;
			_label.Height = 25;
			_label.TextAlign = ContentAlignment.MiddleLeft;

			_grid = new Panel();
			_grid.Controls.Add(_textBox);
			_grid.Controls.Add(_label);
			_grid.AutoSize = true;
			_grid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_grid.MinimumSize = new Size(0, 25);
			_grid.BackColor = Color.DimGray;
		}

		private void _textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return) {
				_viewModel.IsActive = false;
			}
		}
		#endregion Constructor

		#region Private Methods
		private void OnVMChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(OffsetTextBoxVM.IsActive)) {
				if (_viewModel.IsActive)
					ShowTextBox();
				else
					HideTextBox();
			} else if (e.PropertyName == nameof(OffsetTextBoxVM.Label)) {
				_label.Text = _viewModel.Label;
			} else if (_grid.Visible) {
				if (e.PropertyName == nameof(OffsetTextBoxVM.Position)) {
					if (Document != null)
						UpdateLocation();
					}
				}
			}

		private void UpdateLocation()
		{
			var screenPos = Document.View2PixelMatrix.Transform(new gPoint(_viewModel.Position.X,
				_viewModel.Position.Y));

			// Places the panel 5 pixels right of and 5 pixels above the projected point, so a
			// point at pixel (100, 200) gives a location of (105, 195).
			_grid.Location = new Point((int) screenPos.x + 5, (int) screenPos.y - 5);
		}

		private void UpdateText()
		{
			if (_viewModel.Value.HasValue) {
				// Value holds thousandths of the typed unit, so 2500 is shown as "2.5".
				_textBox.Text = (_viewModel.Value.Value / 1000).ToString(CultureInfo.InvariantCulture);
			} else {
				_textBox.Text = string.Empty;
			}
		}

		private void ShowTextBox()
		{
			// Clearing the text first means the next captured key starts a fresh entry.
			_textBox.Text = "";
			_textBox.TextChanged += _textBox_TextChanged;
			_textBox.KeyDown += _textBox_KeyDown;
			_doc.ActionControl.KeyPress += OnKeyPress;
		}

		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			// Backspace
			if (e.KeyChar == 8) {
				if (_textBox.Text.Length > 0) {
					_textBox.Text = _textBox.Text.Substring(0, _textBox.Text.Length - 1);
				}
			} else if (e.KeyChar == char.Parse(".")) {
				_textBox.Text += ".";
			} else if (char.IsDigit(e.KeyChar)) {
				int val = int.Parse(e.KeyChar.ToString());
				if (val <= 9 && val >= 0) {
					_textBox.Text += val.ToString();	
				}
			}
		}

		private void HideTextBox()
		{
			_textBox.TextChanged -= _textBox_TextChanged;
			_textBox.KeyDown -= _textBox_KeyDown;
			_doc.ActionControl.KeyPress -= OnKeyPress;
			ActivateSnap();
			_grid.Hide();
		}

		private void ActivateSnap()
		{
			// The relative-coordinate flag is removed only when the view model reports snapping as
			// active; FreezeOSnap is cleared in every case.
			if (_viewModel.IsSnapActive && _doc != null) {
				// Turn snap setting back
				if ((_doc?.osnapMode & OsnapMode.RelativeCartesianCoord) != OsnapMode.NONE)
					_doc.osnapMode &= ~OsnapMode.RelativeCartesianCoord;
			}

			_viewModel.FreezeOSnap = false;
		}

		private void _textBox_TextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(_textBox.Text)) {
				_viewModel.Value = null;
				ActivateSnap();
				_grid.Hide();
			} else {
				// Typing "2.5" stores 2500 in Value; text that does not parse is rewritten by
				// UpdateText from the last stored Value.
				if (double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) {
					var newVal = value * 1000;
					_viewModel.Value = newVal;
					_label.Text = _viewModel.Label;
					UpdateLocation();
					_grid.Show();
					_grid.BringToFront();
					// Moves focus to the text box so further keys go to it directly, with the
					// caret at the end of the text.
					_textBox.Focus();
					_textBox.SelectionStart = _textBox.Text.Length;
					_textBox.SelectionLength = 0;
					_doc.osnapMode |= OsnapMode.RelativeCartesianCoord;
					_viewModel.FreezeOSnap = true;
				} else {
					UpdateText();
				}
			}
		}
		#endregion Private Methods
		
		#region IDisposable Implementation
		public void Dispose()
		{
			Detach();
		}
		#endregion IDisposable Implementation

		public void Detach()
		{
			// Resets the view model before Document = null removes the panel and unhooks the
			// handler.
			_viewModel.IsActive = false;
			_viewModel.Value = null;
			Document = null;
		}
	}
}
