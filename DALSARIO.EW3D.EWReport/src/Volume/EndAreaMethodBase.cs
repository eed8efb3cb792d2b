/*
 * Base class for end-area methods. It holds the boundaries and a cut-section generator, produces
 * section cuts through that generator, and builds topsoil polygons along a cut line; subclasses
 * supply the segments and the drawing mode.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine.CutSection2;
using DALSARIO.EW3D.EWReport.CutSection;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.EWReport.Volume
{
    public abstract class EndAreaMethodBase : IEndAreaMethod
    {
        public List<BoundaryPoly3DInfo> Boundaries { get; }
        private GenCutSection2 CutSectionGenerator { get; }
        private readonly OglArea _oglArea;
        protected EndAreaMethodBase(GenCutSection2 cutSectionGenerator, List<BoundaryPoly3DInfo> boundaries, OglArea oglArea)
        {
            CutSectionGenerator = cutSectionGenerator;
            Boundaries = boundaries;
            _oglArea = oglArea;
        }

        /// <summary>
        /// The lines are copied into a list before SectionCut gets them, so a lazy sequence is
        /// enumerated only once here.
        /// </summary>
        public CutSectionFullResult GetSections(IEnumerable<LineD> sectionLines)
        {
            return CutSectionGenerator.SectionCut(sectionLines.ToList());
        }

        public IEnumerable<TerrainLineSegment> GetTerrainLineSegments(LineD cutLine, List<PlatformTerrainSection> section)
        {
            var boundaryLines = PlatformTerrainHelpers.CutSectionWithBoundary(cutLine, Boundaries);
            // The flag is true when the area is OglArea.Full or the subclass reports
            // SurfaceComparison; either condition alone is enough.
            return PlatformTerrainHelpers.ConstructTopSoilPoly(section, boundaryLines,
                _oglArea == OglArea.Full || DrawMode == DrawingMode.SurfaceComparison);
        }

        public abstract IEnumerable<EndAreaSegmentInfo> GetSegments(CutSectionResult section);
        protected abstract DrawingMode DrawMode { get; }
    }
}
