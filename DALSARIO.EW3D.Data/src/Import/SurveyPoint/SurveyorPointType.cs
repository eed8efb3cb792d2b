/*
 * Chooses TextOnly, PointOnly or Both; TextOnly is the default value.
 */
namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public enum SurveyorPointType
    {
        TextOnly,

        PointOnly,

        Both
    }
}
