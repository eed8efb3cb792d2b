/*
 * Mutable struct for one tracked item: name, position, bearing and Id, with altitude and speed
 * kept as strings.
 */
using GMap.NET;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public struct FlightRadarData
    {
        public string name;
        public PointLatLng point;
        public int bearing;
        public string altitude;
        public string speed;
        public int Id;
    }
}
