/*
 * Names the EW3D colour layers. SurveyorPoint carries the alternate name "SurveyPoint" through the
 * OverrideName attribute.
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D
{
    public enum ColorLayerEnum
    {
        Selection,

        [OverrideName("SurveyPoint")]
        SurveyorPoint,
        Boundary,
        Platform,
        PlatformFill,
        CutSection,
        Grid,
        AreaElement,
        SubPlatform,
        FixHeightPlatform,
        FixHeightPlatformFill,
        Origin,
        PlatformTypePond,
        CutLine,
    }
}
