/*
 * Shows a read-only text panel near a view-model position inside the document's action control and
 * hides it again after a delay. Each Text change from the view model does the following in order:
 * measures the string, sizes the panel to fit it, places the panel just right of and above the
 * point, shows it, and starts a four-second hide timer. Hovering over the text stops the timer,
 * and leaving restarts it at one second. The timer fires on a thread-pool thread, so the hide is
 * passed to the UI thread through the panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DALSARIO.MiTS.Common.VM.Renderers;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
	/// <summary>
	/// Класс отрисовки окна с информацией о текущем элементе.
	/// </summary>
	public class ToolTip : IDocumentExtension
	{
		private vdDocument _doc;
		private readonly ToolTipVM _viewModel;
		private readonly Panel _grid;
		private readonly System.Windows.Forms.TextBox _textBox;
		private System.Threading.Timer _timer;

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
					_doc.ActionControl?.Controls.Remove(_grid);
					// Hiding also stops any pending timer, so the panel cannot reappear or tick
					// against the old document.
					HideToolTip();
				}
				_doc = value;
				if (_doc != null)
				{
					HideToolTip();
					_doc.ActionControl?.Controls.Add(_grid);
				}
			}
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public ToolTip(ToolTipVM vm)
		{
			_viewModel = vm;
			// This is a weak handler, so the view model does not keep the tooltip alive. The empty
			// name delivers every property change, and OnVMChanged filters on Text.
			PropertyChangedEventManager.AddHandler(_viewModel, OnVMChanged, string.Empty);
			// The timer starts disabled. StartTimer later gives it a due time with no period, so
			// each start fires at most once.
			_timer = new System.Threading.Timer(OnTick, null, -1, -1);

			_grid = new Panel();
			_grid.AutoSize = true;
			_grid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_grid.MinimumSize = new Size(0, 18);
			_grid.BackColor = Color.Wheat;

			_textBox = new System.Windows.Forms.TextBox();
			_textBox.Dock = DockStyle.Left;
			_textBox.ReadOnly = true;
			_textBox.BorderStyle = BorderStyle.None;
			_textBox.BackColor = _grid.BackColor;
			_textBox.TabStop = false;
			_textBox.Multiline = true;
			_textBox.Font = new Font(_textBox.Font.FontFamily, 12);
			_textBox.MouseEnter += OnMouseEnter;
			_textBox.MouseLeave += OnMouseLeave;
			_grid.Controls.Add(_textBox);
			_grid.Padding = new Padding(_textBox.Margin.Left, 3, 0, 3);
		}

		private void OnVMChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(_viewModel.Text))
			{
				using (Graphics g = _textBox.CreateGraphics())
				{
					// The string is measured with the box's own font. The panel's minimum adds the
					// box margins plus 6 pixels of height for the 3-pixel top and bottom padding.
					// For example, a measured 120.4x18.6 becomes 120x19, and with 3-pixel margins
					// the panel minimum is 126x31.
					SizeF size = g.MeasureString(_viewModel.Text, _textBox.Font);
					_textBox.MinimumSize = new Size((int)System.Math.Round(size.Width), (int)System.Math.Round(size.Height));
					_grid.MinimumSize = _textBox.MinimumSize + new Size(_textBox.Margin.Left + _textBox.Margin.Right, _textBox.Margin.Bottom + _textBox.Margin.Top + 6);
				}

				_textBox.Text = _viewModel.Text;

				ShowToolTip();
			}
		}

		private void ShowToolTip()
		{
			UpdateLocation();
			_grid.Show();
			_grid.BringToFront();
			StartTimer(4000);
		}

		private void UpdateLocation()
		{
			var matrix = Document?.View2PixelMatrix;
			// With no document attached, the panel keeps its previous location.
			if (matrix == null) return;
			var mouseMode = matrix.Transform(
				new VectorDraw.Geometry.gPoint(_viewModel.Position.X, _viewModel.Position.Y));
			_grid.Location = new Point((int)mouseMode.x + 5, (int)mouseMode.y - 5);
		}

		private void OnTick(object state)
		{
			// Controls may only be touched on their UI thread, and BeginInvoke needs a window
			// handle, so a tick that arrives before the handle exists does nothing.
			if (_grid.InvokeRequired)
			{
				if (_grid.IsHandleCreated) _grid.BeginInvoke(new System.Action(HideToolTip));
				return;
			}

			HideToolTip();
		}

		private void OnMouseEnter(object sender, System.EventArgs e)
		{
			StopTimer();
		}

		private void OnMouseLeave(object sender, System.EventArgs e)
		{
			StartTimer(1000);
		}

		private void HideToolTip()
		{
			StopTimer();
			_grid.Hide();
		}

		private void StartTimer(int timeout)
		{
			// Locking on the timer serializes Change calls that come from UI events and from the
			// hide path.
			lock (_timer)
			{
				_timer.Change(timeout, -1);
			}
		}

		private void StopTimer()
		{
			lock (_timer)
			{
				_timer.Change(-1, -1);
			}
		}

		/// <summary>
		/// Отцепить документ.
		/// </summary>
		public void Detach()
		{
			Document = null;
		}
	}
}
