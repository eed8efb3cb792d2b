/*
 * A report section made of parts, each holding reference, content and output item lists, with
 * default widths of 60 and 50 for the first and last columns.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class ThreeColumnSectionVM : ISection
    {
        public float FirstSectionWidth { get; set; } = 60;
        public float LastSectionWidth { get; set; } = 50;

        public ThreeColumnSectionVM()
        {
            Parts = new List<Part>();
        }
        public void Accept(ISectionVisitor visitor)
        {
            visitor.Visit(this);
        }
        public IList<Part> Parts { get; set; }

        /// <summary>
        /// The part shares the local section's lists rather than copying them, so later additions
        /// to the local section appear in the part; Calculation becomes the part's Content.
        /// </summary>
        public void Add(LocalSection localSection)
        {
            Parts.Add(new Part
            {
                Content = localSection.Calculation,
                Output = localSection.Output,
                Reference = localSection.Reference
            });
        }
        public bool OnNewPage { get; set; }
    }

    public class Part
    {
        public IList<Content> Reference { get; set; }
        public IList<Content> Content { get; set; }
        public IList<Content> Output { get; set; }
        public bool StartNewGroup { get; set; } = true;
    }
}
