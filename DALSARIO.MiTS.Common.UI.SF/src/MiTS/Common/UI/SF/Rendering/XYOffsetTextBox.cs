/*
 * Shows a label-and-textbox panel over the VectorDraw control so the user can type an "x,y"
 * offset. The view model drives it: IsActive hooks or unhooks keyboard capture, Label sets the
 * caption and Position moves the panel beside the pointer. Digits typed on the drawing control go
 * into the text box, which makes the panel appear. Enter parses the text, stores it in the view
 * model multiplied by 1000 and deactivates the session. While text is present echo snapping is on
 * and object snapping frozen, and hiding the panel undoes both.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class XYOffsetTextBox : IDocumentExtension
    {
        private vdDocument _doc;

        public vdDocument Document
        {
            get => _doc;
            set
            {
                // Detaching removes the panel and the view-model handler and ends text capture
                // before the reference changes; an empty property name subscribes to every
                // view-model change.
                if (_doc != null) // detach current
                {
                    _doc.ActionControl.Controls.Remove(_grid);
                    PropertyChangedEventManager.RemoveHandler(_viewModel, OnVMChanged, string.Empty);
                    HideTextBox();
                }

                _doc = value;

                if (_doc != null) // attach new
                {
                    // The panel starts hidden and appears only once text is entered.
                    _grid.Hide();
                    _doc.ActionControl.Controls.Add(_grid);
                    PropertyChangedEventManager.AddHandler(_viewModel, OnVMChanged, string.Empty);
                }
            }
        }

        private readonly XYOffsetTextBoxVM _viewModel;
        private readonly Panel _grid;
        private readonly Label _label;
        private readonly System.Windows.Forms.TextBox _textBox;

        public XYOffsetTextBox(XYOffsetTextBoxVM vm)
        {
            _viewModel = vm;
            _textBox = new System.Windows.Forms.TextBox();
            _textBox.KeyDown += OnKeyDown;
            _textBox.Dock = DockStyle.Left;

            _label = new Label();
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

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                CommitValue();
                _viewModel.IsActive = false;
            }
        }

        private void OnVMChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(XYOffsetTextBoxVM.IsActive))
            {
                if (_viewModel.IsActive)
                    ShowTextBox();
                else
                    HideTextBox();
            }
            else if (e.PropertyName == nameof(XYOffsetTextBoxVM.Label))
            {
                _label.Text = _viewModel.Label;
            }
            else if (_grid.Visible)
            {
                // Position changes move the panel only while it is visible and attached to a
                // document.
                if (e.PropertyName == nameof(XYOffsetTextBoxVM.Position))
                {
                    if (Document != null)
                    {
                        UpdateLocation();
                    }
                }
            }
        }

        private void UpdateLocation()
        {
            // Converts view coordinates to control pixels and places the panel 5 pixels right of
            // and 5 above the point, so pixel (200,300) gives (205,295).
            gPoint p = Document.View2PixelMatrix.Transform(new gPoint((_viewModel.Position).X, (_viewModel.Position).Y));
            _grid.Location = new Point((int) p.x + 5, (int) p.y - 5);
        }

        void UpdateText()
        {
            if (_viewModel.Value.HasValue)
            {
                _textBox.Text = _viewModel.Value.ToString();
            }
            else
            {
                _textBox.Text = string.Empty;
            }

            Document.RequestRedraw();
        }
        
        #region app specific code
        
        /// <summary>
        /// This code is added because the AutoCAD likes all input from the keyboard...
        /// </summary>
        private void ShowTextBox()
        {
            _textBox.Text = "";
            // Hooks key presses on the drawing control so typing there starts the text entry.
            _doc.ActionControl.KeyPress += OnKeyPress;
            _textBox.TextChanged += OnTextChanged;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // adds these numbers to the validate text
            var number = 0;
            if (int.TryParse(e.KeyChar.ToString(), out number))
            {
                var val = int.Parse(e.KeyChar.ToString());
                if (val <= 9 && val >= 0)
                {
                    // A digit replaces the whole text with that digit, while '-' is appended; once
                    // the text box has focus, later keys are typed into it directly.
                    _textBox.Text = val.ToString();
                }
            }

            // only adds these characters to validate
            if (e.KeyChar == '-')
            {
                _textBox.Text += "-";
            }

            Document.RequestRedraw();
        }

        private void HideTextBox()
        {
            _textBox.TextChanged -= OnTextChanged;
            _doc.ActionControl.KeyPress -= OnKeyPress;
            ActivateSnap();
            _grid.Hide();
        }
        
        private void ActivateSnap()
        {
            // Echo snapping is switched off only when the view model reports snapping active; the
            // freeze is always lifted.
            if (_viewModel.IsSnapActive && _doc != null)
            {
                if ((_doc.osnapMode & OsnapMode.AllowEchoSnap) != 0)
                    _doc.osnapMode &= ~OsnapMode.AllowEchoSnap;
            }

            _viewModel.FreezeOSnap = false;
        }

        /// <summary>
        /// Accepts exactly "x,y"; both parts are parsed with the invariant culture.
        /// </summary>
        private bool PointDTryParse(string txtVal, out PointD val)
        {
            val = PointD.Empty;
            // Splitting on commas before parsing means a comma can't be a decimal separator:
            // "1.5,2" gives (1.5,2), while "1,5,2" or "1.5;2" fail.
            var vals = txtVal.Split(',');
            if (vals.Count() != 2)
                return false;

            double x = 0;
            double y = 0;
            var bx = double.TryParse(vals[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
            var by = double.TryParse(vals[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
            if (!bx || !by)
                return false;

            val = new PointD(x, y);
            return true;
        }

        private void CommitValue()
        {
            // Empty text clears the value and ends the session.
            if (string.IsNullOrEmpty(_textBox.Text))
            {
                _viewModel.Value = null;
                ActivateSnap();
                _grid.Hide(); // This marks the end of the TextBox session
                Document.RequestRedraw();
            }
            else
            {
                PointD val;
                if (PointDTryParse(_textBox.Text, out val))
                {
                    // "1.5,2" is stored as (1500,2000).
                    val = val * 1000.0;
                    _viewModel.Value = val; // convert to VD model point
                    _label.Text = _viewModel.Label;
                    UpdateLocation();
                    _grid.Show();
                    _grid.BringToFront();
                    _textBox.Focus();
                    _textBox.SelectionStart = _textBox.Text.Length;
                    _textBox.SelectionLength = 0;
                    _doc.osnapMode |= OsnapMode.AllowEchoSnap;
                    _viewModel.FreezeOSnap = true;
                }
                else
                {
                    // Unparseable text is replaced by the text of the view model's current value,
                    // or emptied if there is none.
                    UpdateText(); //Set the value to last valid input.
                }
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // Every edit reapplies the panel state: empty text hides the panel and restores
            // snapping; other text shows it at the pointer, keeps the caret at the end and enables
            // echo snapping with object snapping frozen.
            if (string.IsNullOrEmpty(_textBox.Text))
            {
                _viewModel.Value = null;
                ActivateSnap();
                _grid.Hide();
                Document.RequestRedraw();
            }
            else
            {
                UpdateLocation();
                _grid.Show();
                _grid.BringToFront();
                _textBox.Focus();
                _textBox.SelectionStart = _textBox.Text.Length;
                _textBox.SelectionLength = 0;
                _doc.osnapMode |= OsnapMode.AllowEchoSnap;
                _viewModel.FreezeOSnap = true;
            }
        }

        public void Detach()
        {
            _textBox.KeyDown -= OnKeyDown;
            // Deactivating first lets the view-model handler hide an active box while the document
            // is still attached.
            _viewModel.IsActive = false;
            _viewModel.Value = null;
            Document = null;
        }

        #endregion
    }
}
