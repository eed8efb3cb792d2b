// Stand-in for the GoogleMapsApi client's elevation service: the request and response types that
// the callers fill and read, and a query that reaches no service (it fails as an unreachable
// network would, and the callers treat that as UNKNOWN_ERROR).
using System.Collections.Generic;
using GoogleMapsApi.Entities.Elevation.Request;
using GoogleMapsApi.Entities.Elevation.Response;

namespace GoogleMapsApi
{
    public static class GoogleMaps
    {
        public static ElevationEngine Elevation { get; } = new ElevationEngine();
    }

    public class ElevationEngine
    {
        public ElevationResponse Query(ElevationRequest request)
        {
            throw new System.Net.WebException("No elevation service is reachable from this build.");
        }
    }
}

namespace GoogleMapsApi.Entities.Common
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

namespace GoogleMapsApi.Entities.Elevation.Request
{
    public class ElevationRequest
    {
        public string ApiKey { get; set; }

        public IEnumerable<Common.Location> Locations { get; set; }
    }
}

namespace GoogleMapsApi.Entities.Elevation.Response
{
    public enum Status
    {
        OK,
        INVALID_REQUEST,
        OVER_QUERY_LIMIT,
        REQUEST_DENIED,
        UNKNOWN_ERROR,
    }

    public class Result
    {
        public Common.Location Location { get; set; }

        public double Elevation { get; set; }
    }

    public class ElevationResponse
    {
        public Status Status { get; set; }

        public IEnumerable<Result> Results { get; set; }
    }
}
