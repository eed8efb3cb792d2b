/*
 * Shows a grey "Loading . . ." cover over a VectorDraw control. ShowOverlay adds it as a filling
 * child of that control and hooks vdPaint, and HideOverlay undoes both. The constructor nests a
 * tinted panel and a label inside a filling picture box, and OnSizeChanged keeps the label
 * centred.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.Control;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public partial class VectorDrawOverlay : UserControl
    {
        private readonly VectorDrawBaseControl _control;
        private readonly PictureBox _picture;
        private readonly Label _text;

        public VectorDrawOverlay(VectorDrawBaseControl control)
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            _control = control;

            _picture = new PictureBox { Dock = DockStyle.Fill };
            Controls.Add(_picture);

            var panel = new Panel { Dock = DockStyle.Fill };
            // Alpha 100 of 255 blends this grey with the picture box behind it.
            panel.BackColor = Color.FromArgb(100, 100, 100, 100);
            _picture.Controls.Add(panel);

            _text = new Label { Text = "Loading . . ." };
            _text.Anchor = AnchorStyles.None;
            _text.Font = new Font("Arial", 30);
            _text.AutoSize = true;
            _text.BackColor = Color.Transparent;
            panel.Controls.Add(_text);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // For an 800x600 overlay and a 200x46 label, the label goes to (300, 277).
            _text.Location = new Point((int)(Width / 2.0 - _text.Width / 2.0), (int)(Height / 2.0 - _text.Height / 2.0));
        }

        public void ShowOverlay()
        {
            _control.Controls.Add(this);
            _control.vdPaint += OnvdPaint;
        }

        public void HideOverlay()
        {
            _control.Controls.Remove(this);
            _control.vdPaint -= OnvdPaint;
        }

        /// <summary>
        /// Invokes on the control's thread when called from another one, otherwise runs inline,
        /// including for a null control.
        /// </summary>
        private static void InvokeIfRequired(Control cntrl, Action action)
        {
            if (cntrl != null && cntrl.InvokeRequired)
                cntrl.Invoke(action);
            else
                action.Invoke();
        }

        private void OnvdPaint(PaintEventArgs e)
        {
        }
    }
}
