/*
 * Lists the labels a cut section can show. Values are implicit, counting up from Datum at 0, so
 * each member's position fixes its integer value. OverrideName gives some members display text,
 * for example CutDepth shows as "Height of Cut".
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D
{
    //do not change the definition order, but new item can pending to the end
    public enum CutSectionLabel
    {
        Datum,
        [OverrideName("Proposed Platform Level")] Proposed,
        [OverrideName("Existing Level")] Existing,
        Distance,
        [OverrideName("Height of Cut")] CutDepth,
        [OverrideName("Depth of Fill")] FillDepth,
        [OverrideName("OGL (After Top Soil Removal)")] Ogl,
        [OverrideName("Earthworks Level")] Earthworks,
        BaseSurface,
        BottomDebris,
        Boundary,
        ComparisonSurface,
        Design,
        Formation,
        HaulPath,
        IlPath,
        Logitudinal,
        Master,
        None,
        Offset,
        Original,
        PavementCutArea,
        TopDebris,
        TopSoilArea,
    }

}
