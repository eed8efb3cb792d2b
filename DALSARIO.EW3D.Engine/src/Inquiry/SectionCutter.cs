/*
 * Turns cut lines into cross sections by sending every line of every cut line to one section
 * generator in a single batch. The results are then regrouped per cut line.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.Engine.Inquiry
{
    public abstract class SectionCutter : ISectionCutter
    {
        private readonly GenCutSection2 _cutSectionGenerator;

        protected SectionCutter(GenCutSection2 cutSectionGenerator)
        {
            _cutSectionGenerator = cutSectionGenerator;
        }

        public IEnumerable<PlatformTerrainSection> Cut(CutLine cutLine)
        {
            // The single-line case reuses the batch path, so the dictionary holds one entry and
            // that entry's value is returned.
            return Cut(cutLine.Yield()).Values.First();
        }
        public Dictionary<ICutSectionData, IEnumerable<PlatformTerrainSection>> Cut(IEnumerable<CutLine> cutLines)
        {
            var cutLineList = cutLines.ToList();
            // For example, cut lines with 2 and 3 lines give one call with 5 lines, and each
            // line's sections are looked up again in the loop below.
            var results = _cutSectionGenerator.SectionCut(cutLineList.SelectMany(p=>p.Lines).ToList()).CutSectionResultBreakdown; 

            var dic =
                new Dictionary<ICutSectionData, IEnumerable<PlatformTerrainSection>>(cutLineList.Count);

            foreach (var cutLine in cutLineList)
            {
                var cutSections =
                    cutLine.Lines.SelectMany(l => results[l]).ToList();
                // Dictionary.Add throws if the same cut line appears twice in the input.
                dic.Add(cutLine, cutSections);
            }
            return dic;
        }
    }
}
