/*
 * Two vehicle kinds; Bus is first, so it is the default value.
 */
namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public enum TransportType
    {
        Bus,
        TrolleyBus
    }
}
