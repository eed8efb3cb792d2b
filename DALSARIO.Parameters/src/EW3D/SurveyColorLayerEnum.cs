/*
 * Survey colour layer indices. The values after PointNumber (5) continue implicitly, so
 * CompletedArea is 6 and Difference5mmLayer is 8.
 */
namespace DALSARIO.Parameters.EW3D
{
    public enum SurveyColorLayerEnum 
    {
        Code = 0, 
        ContourMajor =1 ,
        ContourMinor = 2,
        ContourText = 3,
        Elevation = 4,
        PointNumber = 5,
        CompletedArea,
        Difference20mmLayer,
        Difference5mmLayer,
    }
}
