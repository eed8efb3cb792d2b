/*
 * Draws a string whose runs switch between normal, subscript and superscript fonts at marker
 * characters, and owns the three fonts it draws with. DrawExtString walks the text. For each run,
 * processNorm, processSub or processSup collects characters into a buffer field and returns the
 * next index. The run is then drawn at the running x offset wid, and MeasureDSW advances that
 * offset. The buffers and offset are instance fields shared across the loop, so calls on one
 * instance must not overlap.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace DALSARIO.Utilities
{
    public class ExtendedTextRenderer : IDisposable
    {
        public char SubscriptMarker { get; set; } = '`';
        public char SuperscriptMarker { get; set; } = '^';

        public ExtendedTextRenderer()
        {
            defFont = new Font("Microsoft Sans Serif", 8);
            _subFont = new Font("Microsoft Sans Serif", 6.5f, FontStyle.Regular, GraphicsUnit.Point);
            _supFont = new Font("Microsoft Sans Serif", 6.5f, FontStyle.Regular, GraphicsUnit.Point);
        }
        public ExtendedTextRenderer(Font font, bool similarFontForAll)
        {
            // Fonts passed in are cloned, so the renderer owns and disposes its copies while the
            // caller keeps its own.
            defFont = (Font)font.Clone();
            if (similarFontForAll)
            {
                // Script sizes are half the main size plus 2.5 points: an 8 pt font gives 6.5 pt,
                // and a 12 pt font gives 8.5 pt.
                this._subFont = new Font(font.FontFamily, ((font.Size / 2) + 2.5f), FontStyle.Regular, GraphicsUnit.Point);
                this._supFont = new Font(font.FontFamily, ((font.Size / 2) + 2.5f), FontStyle.Regular, GraphicsUnit.Point);
            }
            else
            {
                _subFont = new Font("Microsoft Sans Serif", 6.5f, FontStyle.Regular, GraphicsUnit.Point);
                _supFont = new Font("Microsoft Sans Serif", 6.5f, FontStyle.Regular, GraphicsUnit.Point);
            }
        }
        public ExtendedTextRenderer(Font font, Font subFont, Font supFont)
        {
            defFont = (Font)font.Clone();
            _subFont = (Font)subFont.Clone();
            _supFont = (Font)supFont.Clone();
        }
        ~ExtendedTextRenderer()
        {
            Dispose();
        }

        public void DrawExtString(Graphics e, string text, Brush brush)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Each call starts drawing at x 0 of the Graphics.
            wid = 0;
            ht = 0;

            chrs = text.ToCharArray();

            int i = 0;
            while (i < chrs.Length)
            {
                try
                {
                    // Trace for "H`2`O" with default markers: processNorm collects "H" and stops
                    // at index 1. processSub(2) collects "2", stops on the closing marker at 3 and
                    // returns 4. processNorm(4) collects "O" and returns 5, which ends the loop.
                    if (chrs[i] == SubscriptMarker)
                    {
                        i = processSub(++i);
                        if (sub != "")
                        {
                            // Runs use fixed vertical offsets: subscript at y 8, superscript at y
                            // -1 and normal text at y 2, with script runs shifted 0.3 left.
                            e.DrawString(sub, _subFont, brush, wid - 0.3f, 8);
                            wid += MeasureDSW(e, sub, _subFont);
                            sub = "";
                        }
                    }
                    else if (chrs[i] == SuperscriptMarker)
                    {
                        i = processSup(++i);
                        if (sup != "")
                        {
                            e.DrawString(sup, _supFont, brush, wid - 0.3f, -1);
                            wid += MeasureDSW(e, sup, _supFont);
                            sup = "";
                        }
                    }
                    else
                    {
                        i = processNorm(i);
                        if (norm != "")
                        {
                            e.DrawString(norm, defFont, brush, wid, 2);
                            wid += MeasureDSW(e, norm, defFont);
                            norm = "";
                        }
                    }
                }
                catch (Exception)
                {
                    e.DrawString(text, defFont, brush, wid, 2);
                    wid += MeasureDSW(e, text, defFont);
                }
            }
        }

        /// <summary>
        /// Width is the right edge of the bounds of one character range spanning the whole string,
        /// laid out inside the rectangle MeasureString returns. With a single range, the loop adds
        /// one region's Right.
        /// </summary>
        private float MeasureDSW(Graphics graphics, string text, Font font)
        {
            float _x = 0;

            RectangleF rectF = new RectangleF(new PointF(0, 0), graphics.MeasureString(text, font));

            using (StringFormat sf = new StringFormat())
            {
                sf.SetMeasurableCharacterRanges(
                    new CharacterRange[] { new CharacterRange(0, text.Length) });

                foreach (Region rgn in graphics.MeasureCharacterRanges(text, font, rectF, sf))
                {
                    rectF = rgn.GetBounds(graphics);
                    _x += rectF.Right;
                }
            }
            return _x;
        }

        private int processNorm(int i)
        {
            // Stops before either marker without consuming it, so the caller's loop sees the
            // marker next.
            while (i <= chrs.Length - 1 && chrs[i] != SubscriptMarker && chrs[i] != SuperscriptMarker)
            {
                norm += chrs[i].ToString();
                i++;
            }
            return i;
        }

        private int processSub(int i)
        {
            while (i <= chrs.Length - 1 && chrs[i] != SubscriptMarker)
            {
                sub += chrs[i].ToString();
                i++;
            }
            // The +1 skips the closing marker. Without one, collection runs to the end and the
            // returned index lies past it, which ends the caller's loop.
            return i + 1;
        }

        private int processSup(int i)
        {
            while (i <= chrs.Length - 1 && chrs[i] != SuperscriptMarker)
            {
                sup += chrs[i].ToString();
                i++;
            }
            return i + 1;
        }

        #region Font Properties
        public Font Font
        {
            get { return defFont; }
            // Each setter disposes the previous font and stores a clone, so the caller still owns
            // the value it passed.
            set
            {
                if (defFont != null) defFont.Dispose();
                defFont = (Font)value.Clone();
            }
        }

        public Font SubscriptFont
        {
            get { return _subFont; }
            set
            {
                if (_subFont != null) _subFont.Dispose();
                _subFont = (Font)value.Clone();
            }
        }

        public Font SuperscriptFont
        {
            get { return _supFont; }
            set
            {
                if (_supFont != null) _supFont.Dispose();
                _supFont = (Font)value.Clone();
            }
        }

        #endregion

        #region Private Members
        Font _subFont;
        Font _supFont;
        Font defFont;

        char[] chrs;
        float ht;
        float wid;
        string norm;
        string sub;
        string sup;

        private bool disposed = false;
        #endregion

        #region IDisposable Members
        /// <summary>
        /// The disposed flag makes repeated calls release the fonts only once. Suppressing
        /// finalization stops the finalizer from running it again.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                _dispose();
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }
        private void _dispose()
        {
            if (_subFont != null)
            {
                _subFont.Dispose();
                _subFont = null;
            }
            if (_supFont != null)
            {
                _supFont.Dispose();
                _supFont = null;
            }
            if (defFont != null)
            {
                defFont.Dispose();
                defFont = null;
            }
        }
        #endregion
    }
}
