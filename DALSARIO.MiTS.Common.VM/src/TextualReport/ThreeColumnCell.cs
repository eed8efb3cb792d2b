/*
 * One line of a three-column row: reference, content and output items plus padding.
 */
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class ThreeColumnCell
    {
        public Content Reference { get; set; }
        public Content Content { get; set; }
        public Content Output { get; set; }

        public Padding Padding { get; set; }
        
        public ThreeColumnCell() : this(string.Empty) { }

        public ThreeColumnCell(string text) : this(new Paragraph(new Text(text)))
        {
        }

        public ThreeColumnCell(string text, TextStyle txtStyle) : this(new Paragraph(new Text(text) { Style = txtStyle }))
        {
        }

        /// <summary>
        /// Only Content is set; Reference and Output stay null, and the text constructors wrap
        /// their string in a one-run paragraph.
        /// </summary>
        public ThreeColumnCell(Content c)
        {
            Content = c;
            Padding = new Padding();
        }
    }
}
