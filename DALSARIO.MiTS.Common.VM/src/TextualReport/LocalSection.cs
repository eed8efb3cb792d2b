using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    /// <summary>
    /// This class represent a set of contents for a generic page.
    /// A report contains multiple pages, 
    /// each page contains multiple local section and 
    /// each local section contains multiple sentences.
    /// </summary>
    public class LocalSection
    {
        /// <summary>
        /// Three parallel columns; entry i of each belongs to the same row.
        /// </summary>
        public List<Content> Reference { get; set; }
        public List<Content> Calculation { get; set; }
        public List<Content> Output { get; set; }

        public LocalSection()
        {
            Reference = new List<Content>();
            Calculation = new List<Content>();
            Output = new List<Content>();
        }

        /// <summary>
        /// Keeps the three lists the same length by adding one entry per column for every row.
        /// </summary>
        public void Add(List<SingleRow> singleRows)
        {
            foreach(var row in singleRows)
            { 
                Reference.Add(row.Reference);
                Calculation.Add(row.Calculation);
                Output.Add(row.Output);
            }
        }
        /// <summary>
        /// Appends another section's columns in order; the content objects are shared, not copied.
        /// </summary>
        public void Add(LocalSection another)
        {
            Reference.AddRange(another.Reference);
            Calculation.AddRange(another.Calculation);
            Output.AddRange(another.Output);
        }
    }
}
