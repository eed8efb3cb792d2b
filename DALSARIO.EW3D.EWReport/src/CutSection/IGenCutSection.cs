/*
 * Declares a single operation that turns a list of cut lines into a full cut-section result.
 */
namespace DALSARIO.EW3D.EWReport.CutSection
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;

    public interface IGenCutSection
    {
        /// <summary>
        /// 获取Cut Section
        /// </summary>
        CutSectionFullResult SectionCut(List<LineD> cutLine);
    }
}
