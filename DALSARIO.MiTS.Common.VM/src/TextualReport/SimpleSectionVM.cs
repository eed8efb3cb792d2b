/*
 * A report section holding a flat content list; Accept calls the visitor's overload for this type,
 * and OnNewPage starts false.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.TextualReport
{
    public class SimpleSectionVM : ISection
    {
        public SimpleSectionVM()
        {
            Content = new List<Content>();
        }
        public void Accept(ISectionVisitor visitor)
        {
            visitor.Visit(this);
        }
        public IList<Content> Content { get; set; }

        public bool OnNewPage { get; set; }
    }
}
