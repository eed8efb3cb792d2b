/*
 * A paragraph of text runs with an optional style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class Paragraph : Content
    {
        public Paragraph(string para): this(new Text(para))
        {
        }

        /// <summary>
        /// Each read builds a new paragraph with no runs.
        /// </summary>
        public static Paragraph Empty => new Paragraph(Array.Empty<TextString>());

        // Generate specified no. of empty lines using Paragraph.Empty.
        public static IEnumerable<Paragraph> EmptyLines(int nLine)
        {
            // Enumerable.Repeat reads Empty once, so all nLine entries are the same Paragraph
            // instance; a negative count throws ArgumentOutOfRangeException.
            return Enumerable.Repeat(Empty, nLine);
        }

        public Paragraph(params TextString[] content)
        {
            Texts = new List<TextString>(content);
        }
        public IList<TextString> Texts { get; set; }
        public TextStyle Style { get; set; }
    }
}
