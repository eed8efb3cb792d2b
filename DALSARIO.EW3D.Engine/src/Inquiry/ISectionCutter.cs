/*
 * Declares section cutting: a single cut line yields its platform-terrain sections, while several
 * lines yield sections grouped per cut-section data entry.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Inquiry
{
    public interface ISectionCutter
    {
        IEnumerable<PlatformTerrainSection> Cut(CutLine cutLine);

        Dictionary<ICutSectionData, IEnumerable<PlatformTerrainSection>> Cut(IEnumerable<CutLine> cutLines);
    }
}
