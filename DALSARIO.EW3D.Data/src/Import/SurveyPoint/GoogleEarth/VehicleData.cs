/*
 * Mutable struct describing one vehicle report: Id, coordinates, line and stop, location names,
 * time as a string, and an optional bearing.
 */
using GMap.NET;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public struct VehicleData
    {
        public int Id;
        public double Lat;
        public double Lng;
        public string Line;
        public string LastStop;
        public string TrackType;
        public string AreaName;
        public string StreetName;
        public string Time;
        public double? Bearing;
    }
}
