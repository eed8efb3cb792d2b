/*
 * Bundles the outcome of a cut-section run: the list of section results, plus a breakdown that
 * groups platform-terrain sections under the line they belong to.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWReport.VDrawCompositeObject;
using DALSARIO.EW3D.EWEngine.CutSection2;

namespace DALSARIO.EW3D.EWReport.CutSection
{
    public class CutSectionFullResult
    {
        public List<CutSectionResult> CutSectionResults { get; }
        /// <summary>
        /// Keyed by LineD, so lookups depend on how LineD implements equality and hashing.
        /// </summary>
        public Dictionary<LineD, List<PlatformTerrainSection>> CutSectionResultBreakdown { get; }
        public CutSectionFullResult(List<CutSectionResult> cutSectionResults,
            Dictionary<LineD, List<PlatformTerrainSection>> cutSectionResultBreakdown)
        {
            CutSectionResults = cutSectionResults;
            CutSectionResultBreakdown = cutSectionResultBreakdown;
        }
    };
}
