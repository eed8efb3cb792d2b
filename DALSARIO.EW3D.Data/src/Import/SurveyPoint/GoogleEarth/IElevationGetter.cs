/*
 * Looks up elevations for a list of latitude/longitude points, returning them together with a
 * status in one ElevationResult.
 */
using GMap.NET;
using GoogleMapsApi.Entities.Elevation.Request;
using GoogleMapsApi.Entities.Elevation.Response;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public interface IElevationGetter
    {
        ElevationResult GetElevation(List<PointLatLng> latLong); 
    }
}
