/*
 * Fetches ground elevations for latitude/longitude points from the Google Maps Elevation service
 * through the GoogleMapsApi client. GetElevation splits the points into requests of at most
 * MaxLocationPerRequest locations and sends them one after another. Each request is retried while
 * its status calls for it and the daily attempt count allows, with sleeps to pace the calls. The
 * attempt counters live on the instance and carry over between calls, and GlobalAttemptPerDay is
 * never reset here. Elevations from successful requests are concatenated, and one overall status
 * summarises how many came back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GMap.NET;
using GoogleMapsApi;
using GoogleMapsApi.Entities.Common;
using GoogleMapsApi.Entities.Elevation.Request;
using GoogleMapsApi.Entities.Elevation.Response;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.GoogleEarth
{
    public class GoogleMapElevation : IElevationGetter
    {
        public string APIKey { get; set; } = string.Empty;
        private int attempted = 0;
        public GoogleMapElevation(string apiKey, RateLimitation limit)
        {
            APIKey = apiKey;
            Limit = limit;
        }
        public RateLimitation Limit { get; set; }

        private List<ElevationRequest> GenerateRequests(List<PointLatLng> latLng)
        {
            // Example: 250 points with a maximum of 100 give 250 / 100 + 1 = 3 requests of 100,
            // 100 and 50 locations.
            int numberOfReq = latLng.Count / Limit.MaxLocationPerRequest + 1;
            var reqs = new List<ElevationRequest>();
            for (var i = 0; i < numberOfReq; i++)
            {
                int limit = Math.Min(Limit.MaxLocationPerRequest, latLng.Count - i * Limit.MaxLocationPerRequest);
                var query = latLng.Skip(i * Limit.MaxLocationPerRequest).Take(limit);
                reqs.Add(new ElevationRequest()
                {
                    ApiKey = APIKey,
                    Locations = query.Select(res => new Location(res.Lat, res.Lng)).ToArray()
                });
            }
            return reqs;
        }

        private bool IsOverAttempt()
        {
            // Checked after each attempt is counted, so retries stop only once the count exceeds
            // MaxRequestPerday.
            return GlobalAttemptPerDay > Limit.MaxRequestPerday;
        }

        /// <summary>
        /// True means retry: OVER_QUERY_LIMIT, REQUEST_DENIED and any unlisted status are retried,
        /// while OK, INVALID_REQUEST and UNKNOWN_ERROR end the loop. A query that throws is mapped
        /// to UNKNOWN_ERROR and so is not retried.
        /// </summary>
        private bool StatusShouldContinue(Status stat)
        {
            switch (stat)
            {
                case Status.OK:
                case Status.INVALID_REQUEST:
                case Status.UNKNOWN_ERROR:
                    return false;
                case Status.OVER_QUERY_LIMIT:
                case Status.REQUEST_DENIED:
                default:
                    return true;
            }
        }
        public int GlobalAttemptPerDay { get; set; } = 0;

        /// <summary>
        /// Setting this runs the pacing: once the count reaches RequestPerSecond, it drops to 0 and
        /// the thread sleeps for ExtraDelaySecPerBatchRequest seconds. With values of 10 and 1.5,
        /// every tenth attempt pauses 1500 ms.
        /// </summary>
        public int NumberOfCurrAttempt
        {
            get { return attempted; }
            set
            {
                attempted = value;
                if (attempted >= Limit.RequestPerSecond)
                {
                    attempted = 0;
                    Thread.Sleep((int)(1000 * Limit.ExtraDelaySecPerBatchRequest));
                }
            }
        }

        private ElevationResult TryRequest(ElevationRequest req)
        {
            // Created up front so the catch block has a response whose status it can set when the
            // query throws.
            var response = new ElevationResponse();
            do
            {
                try
                {
                    response = GoogleMaps.Elevation.Query(req);
                }
                catch
                {
                    response.Status = Status.UNKNOWN_ERROR;
                }
                NumberOfCurrAttempt += 1;
                GlobalAttemptPerDay += 1;
                if (response.Status != Status.OK)
                {
                    // Integer division in milliseconds: with RequestPerSecond at 10, each failed
                    // attempt pauses 100 ms.
                    Thread.Sleep(1000 / Limit.RequestPerSecond);
                }
            }
            while (StatusShouldContinue(response.Status) && !IsOverAttempt());

            // On failure only the status is set; Elevation keeps ElevationResult's default.
            if (response.Status != Status.OK)
            {
                return new ElevationResult
                {
                    Status = response.Status
                };
            }
            return new ElevationResult
            {
                Status = response.Status,
                Elevation = response.Results
                            .Select(res => new KeyValuePair<PointLatLng, double>(new PointLatLng(res.Location.Latitude, res.Location.Longitude), res.Elevation))
                            .ToList()
            };
        }

        /// <summary>
        /// Batches that end in a failed status add nothing, and the overall status then comes from
        /// counts. Example: with 250 points, if one batch of 100 fails, 150 remain, fewer than
        /// asked, so the status is OVER_QUERY_LIMIT.
        /// </summary>
        private ElevationResult GetElevations(List<PointLatLng> latLong)
        {
            var reqs = GenerateRequests(latLong);
            var result = new ElevationResult
            {
                Elevation = new List<KeyValuePair<PointLatLng, double>>()
            };
            foreach (var p in reqs)
            {
                var currRes = TryRequest(p);
                if (currRes.Status == Status.OK)
                {
                    result.Elevation.AddRange(currRes.Elevation);
                }
            }
            // No elevations at all, which includes an empty input list, is reported as
            // REQUEST_DENIED.
            if (result.Elevation.Count == 0)
            {
                result.Status = Status.REQUEST_DENIED;
            }
            else if (result.Elevation.Count < latLong.Count)
            {
                result.Status = Status.OVER_QUERY_LIMIT;
            }
            else
            {
                result.Status = Status.OK;
            }
            return result;
        }

        public ElevationResult GetElevation(List<PointLatLng> latLong)
        {
            return GetElevations(latLong);
        }
    }
}
