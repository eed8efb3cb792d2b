/*
 * Contract for end-area volume work: it holds boundary info, cuts sections from lines, splits a
 * section into end-area segments, and extracts terrain line segments along a cut line.
 */
namespace DALSARIO.EW3D.EWReport.Volume
{
    using System.Collections.Generic;
    using DALSARIO.EW3D.EWEngine.CutSection2;
    using DALSARIO.EW3D.EWReport.CutSection;
    using DALSARIO.Geometry;

    public interface IEndAreaMethod
    {
        List<BoundaryPoly3DInfo> Boundaries { get; }

        CutSectionFullResult GetSections(IEnumerable<LineD> sectionLines);
        IEnumerable<EndAreaSegmentInfo> GetSegments(CutSectionResult section);
        IEnumerable<TerrainLineSegment> GetTerrainLineSegments(LineD cutLine, List<PlatformTerrainSection> section);
    }
}
