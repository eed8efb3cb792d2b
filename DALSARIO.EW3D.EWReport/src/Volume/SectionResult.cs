/*
 * Holds the cut and fill areas of one section line per boundary mark. It also keeps scaled copies:
 * cut is multiplied by the swell factor and fill divided by the shrink factor. The volume methods
 * pair this section with a reference section and apply the average end area formula, (A1 + A2) / 2
 * × interval / 1000. Containers are matched by BoundaryMarks, and a section without a match
 * contributes zero.
 */
using static DALSARIO.EW3D.EWReport.Volume.EndArea;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public class SectionResult
    {
        public SectionResult(LineD section, List<CutFillAreaContainer> cutFillAreas, double shrinkFactor, double swellFactor)
        {
            Section = section;
            CutFillArea = cutFillAreas;
            InitCalculation(shrinkFactor, swellFactor);
        }

        public List<CutFillAreaContainer> CutFillArea { get; }
        public List<CutFillAreaContainer> ExtraCutFillArea { get; private set; }
        public LineD Section { get; private set; }

        public double Volume(SectionResult referenceResult, string boundaryMarks, double interval)
        {
            // SingleOrDefault throws if more than one container in a section shares the same
            // marks.
            var self = ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);
            var next = referenceResult.ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);

            // A missing container makes both operands null, so the difference is null and becomes
            // 0.0.
            var selfcutAreaMinusFillArea = self?.CutArea - self?.FillArea ?? 0.0;
            var nextcutAreaMinusFillArea = next?.CutArea - next?.FillArea ?? 0.0;

            // Example: self cut 10, fill 4 gives 6, and next gives 2. Then (6 + 2) / 2 = 4, and 4
            // × 5000 / 1000 = 20.
            var volume = (selfcutAreaMinusFillArea + nextcutAreaMinusFillArea) / 2 * interval / 1000.0;
            return volume;
        }

        public double CutExpandedVolume(SectionResult referenceResult, string boundaryMarks, double interval)
        {
            var self = ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);
            var next = referenceResult.ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);

            var selfcutArea = self?.CutArea ?? 0.0;
            var nextcutArea = next?.CutArea ?? 0.0;

            var volume = (selfcutArea + nextcutArea) / 2 * interval / 1000.0;
            return volume;
        }

        public double FillExpandedVolume(SectionResult referenceResult, string boundaryMarks, double interval)
        {
            var self = ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);
            var next = referenceResult.ExtraCutFillArea.SingleOrDefault(container => container.BoundaryMarks == boundaryMarks);

            var selfFillArea = self?.FillArea ?? 0.0;
            var nextFillArea = next?.FillArea ?? 0.0;

            var volume = (selfFillArea + nextFillArea) / 2 * interval / 1000.0;
            return volume;
        }

        /// <summary>
        /// Runs once in the constructor; CutFillArea stays unscaled. Example: swell 1.2 turns cut
        /// 10 into 12, and shrink 0.9 turns fill 9 into 10. A shrink factor of zero makes fills
        /// Infinity, or NaN for zero fill.
        /// </summary>
        private void InitCalculation(double shrinkFactor, double swellFactor)
        {
            ExtraCutFillArea = new List<CutFillAreaContainer>();

            foreach (var cf_container in CutFillArea)
            {
                ExtraCutFillArea.Add(new CutFillAreaContainer()
                {
                    BoundaryMarks = cf_container.BoundaryMarks,
                    CutArea = cf_container.CutArea * swellFactor,
                    FillArea = cf_container.FillArea / shrinkFactor
                });
            }
        }
    }
}
