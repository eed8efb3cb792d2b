using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    /// <summary>
    /// This class represent a set of contents for a generic page.
    /// A report contain multiple pages, 
    /// each page contain multiple local section and 
    /// each local section contain multiple sentences.
    /// </summary>
    public class ThreeColumnSectionVMEx : ISection
    {
        /// <summary>
        /// Same default column widths as ThreeColumnSectionVM.
        /// </summary>
        public float FirstSectionWidth { get; set; } = 60;
        public float LastSectionWidth { get; set; } = 50;

        public ThreeColumnSectionVMEx()
        {
            Parts = new List<ThreeColumnMasterRow>();
        }
        public void Accept(ISectionVisitor visitor)
        {
            visitor.Visit(this);
        }
        public IList<ThreeColumnMasterRow> Parts { get; set; }
        
        public bool OnNewPage { get; set; }
    }

    /// <summary>
    /// One row group of three-column cells; the list passed in is kept as given, not copied.
    /// </summary>
    public class ThreeColumnMasterRow
    {
        public bool StartNewGroup { get; set; } = true;

        public ThreeColumnMasterRow(IList<ThreeColumnCell> paragraphs)
        {
            Paragraphs = paragraphs;
        }

        public IList<ThreeColumnCell> Paragraphs { get; set; }
    }

    public static class ThreeColumnExtension
    {
        /// <summary>
        /// Adds a cell holding an empty paragraph in the middle column.
        /// </summary>
        public static void AddEmptyLine(this IList<ThreeColumnCell> rows)
        {
            rows.Add(new ThreeColumnCell());
        }
    }
}
