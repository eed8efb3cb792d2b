/*
 * Draws a label's text with inline subscript and superscript runs by handing all painting to a
 * private ExtendedTextRenderer. Text between two SubscriptMarker characters is drawn smaller and
 * lower, and text between two SuperscriptMarker characters smaller and higher. Each appearance
 * property forwards to the renderer and then calls Invalidate, so the next paint uses the new
 * value. OnFontChanged copies the label's font into the renderer.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DALSARIO.Utilities
{
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// Created from the label's starting font, so its sub- and superscript fonts begin at half
        /// that size plus 2.5 points; for example, 8 pt gives 6.5 pt. Only its main font follows
        /// later font changes.
        /// </summary>
        private ExtendedTextRenderer renderer;
        private IContainer components;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExtendedLabel()
        {
            this.InitializeComponent();
            // The properties and OnPaint use the renderer without a null check, so it has to be
            // created here.
            renderer = new ExtendedTextRenderer(this.Font, true);
        }

        [Category("Appearance")]
        [Description("Font of the subscript text.")]
        public Font SubscriptFont
        {
            get
            { return renderer.SubscriptFont; }
            set
            {
                renderer.SubscriptFont = value;
                Invalidate();
            }
        }


        [Description("Marker for start/end of subscript text.")]
        [Category("Appearance")]
        [DefaultValue('`')]
        public char SubscriptMarker
        {
            get { return renderer.SubscriptMarker; }
            set
            {
                renderer.SubscriptMarker = value;
                Invalidate();
            }
        }

        [Description("Font of superscript text.")]
        [Category("Appearance")]
        public Font SuperscriptFont
        {
            get { return renderer.SuperscriptFont; }
            set
            {
                renderer.SuperscriptFont = value;
                Invalidate();
            }
        }


        [Category("Appearance")]
        [Description("Marker for start/end of superscript text.")]
        [DefaultValue('^')]
        public char SuperscriptMarker
        {
            get { return renderer.SuperscriptMarker; }
            set
            {
                renderer.SuperscriptMarker = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Designer serialization hook for SubscriptFont. It returns false only when the font is
        /// Microsoft Sans Serif at exactly 6.5 pt, so that font is left out of generated designer
        /// code. A missing renderer or font counts as worth writing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeSubscriptFont()
        {
            if (renderer != null)
            {
                if (renderer.SubscriptFont != null)
                {
                    if (renderer.SubscriptFont.FontFamily.Name == "Microsoft Sans Serif" && renderer.SubscriptFont.Size == 6.5f)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Same rule as ShouldSerializeSubscriptFont, applied to SuperscriptFont.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeSuperscriptFont()
        {
            if (renderer != null)
            {
                if (renderer.SuperscriptFont != null)
                {
                    if (renderer.SuperscriptFont.FontFamily.Name == "Microsoft Sans Serif" && renderer.SuperscriptFont.Size == 6.5f)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
            else
                return true;
        }


        protected override void OnFontChanged(System.EventArgs e)
        {
            base.OnFontChanged(e);
            // The renderer holds its own clone of the main font, so a change must be copied into
            // it and a repaint requested.
            if (this.Font != renderer.Font)
            {
                renderer.Font = this.Font;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            // Disabled labels draw in gray instead of ForeColor. The shared Brushes.Gray is not
            // disposed, unlike the brush created for the enabled case.
            if (this.Enabled)
            {
                using (Brush fBrush = new SolidBrush(this.ForeColor))
                    renderer.DrawExtString(e.Graphics, this.Text, fBrush);
            }
            else
                renderer.DrawExtString(e.Graphics, this.Text, Brushes.Gray);

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
