/*
 * Column roles for survey point import; Ignore is the default value, and the axis members carry
 * display names.
 */
using DALSARIO.Utilities.Converter;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public enum FieldType
    {
        Ignore,

        [EnumMemberDisplayName("Easting/X")]
        Easting,

        [EnumMemberDisplayName("Northing/Y")]
        Northing,

        [EnumMemberDisplayName("Elevation/Z")]
        Elevation
    }
}
