/*
 * Pairs an elevation response status with a list of latitude/longitude points and their elevation
 * values.
 */
using GMap.NET;
using GoogleMapsApi.Entities.Elevation.Response;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public struct ElevationResult
    {
        public Status Status;

        public List<KeyValuePair<PointLatLng, double>> Elevation;
    }
}
