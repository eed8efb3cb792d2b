/*
 * Groups the survey point import and Google Earth user settings as read-only properties.
 */
namespace DALSARIO.EW3D.Data.UserSettings
{
    public interface IEWUserSettings
    {
        SurveyPointImport SurveyPointImport { get; }

        GoogleEarthUserSettings GoogleEarth { get; }
    }
}
