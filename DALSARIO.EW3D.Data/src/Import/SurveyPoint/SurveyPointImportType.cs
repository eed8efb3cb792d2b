/*
 * Selects whether survey points are imported as Point or Text; Point is the default.
 */
namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public enum SurveyPointImportType
    {
        Point,

        Text
    }
}
