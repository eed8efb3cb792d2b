/*
 * Satisfies IElevationGetter without any lookup: each input point comes back, in input order,
 * paired with elevation 0 under an OK status.
 */
using System.Collections.Generic;
using GMap.NET;
using System.Linq;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public class DummyElevationGetter : IElevationGetter
    {
        public ElevationResult GetElevation(List<PointLatLng> latLong)
        {
            return new ElevationResult()
            {
                Status = GoogleMapsApi.Entities.Elevation.Response.Status.OK,
                Elevation = latLong.Select(l => new KeyValuePair<PointLatLng, double>(l, 0)).ToList()
            };
        }
    }
}
