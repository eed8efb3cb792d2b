namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    /// <summary>
    /// This class represent a set of content for a generic row.
    /// </summary>
    public class SingleRow
    {
        public Content Reference { get; set; }
        public Content Calculation { get; set; }
        public Content Output { get; set; }

        /// <summary>
        /// Reference and Output get empty paragraphs, so all three columns are non-null.
        /// </summary>
        public SingleRow(Content calculation)
        {
            Calculation = calculation;
            Reference = new Paragraph(new Text());
            Output = new Paragraph(new Text());
        }
    }
}
