/*
 * Builds lists of rain-gauge stations, each a coordinate and a station name, and finds the station
 * nearest to a point. The three GetRainLocation overloads differ in where coordinates come from: a
 * name-to-point dictionary, MSMA2 details that carry their own GPS point, or IDF details whose
 * coordinates are looked up by name in the city map. FindNearestIndex then scans such a list.
 */
using System.Collections.Generic;
using System.Linq;
using GMap.NET;
using DALSARIO.Library.Mvvm;
using DALSARIO.PondCAD.Engine;
using EngineIDF = DALSARIO.PondCAD.Engine.IDF;
using IDF_MSMA2 = DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.DraNet.Data.GMaps
{
    public static class RainLocationHelper
    {
        /// <summary>
        /// Linear scan with a strict less-than, so an empty list gives -1 and ties keep the first
        /// station; distances 5, 3, 3 give index 1.
        /// </summary>
        public static int FindNearestIndex(this List<RainguageLocation> rainguageLoc, PointLatLng givenLocation)
        {
            int kq = -1;
            double min = double.MaxValue;

            for (int i = 0; i < rainguageLoc.Count; i++)
            {
                double distance =
                    PointLatLngHelpers.GetDistance(givenLocation, rainguageLoc[i].Location);
                if (distance < min)
                {
                    kq = i;
                    min = distance;
                }
            }

            return kq;
        }

        public static List<RainguageLocation> GetRainLocation(Dictionary<string, PointLatLng> mapLocation)
        {
            // Each dictionary key becomes the station name and its value the coordinate.
            return mapLocation.Select(fc =>
                new RainguageLocation(fc.Value, fc.Key)).ToList();
        }

        public static List<RainguageLocation> GetRainLocation(IList<IDF_MSMA2.FCDetail> fcDetails)
        {
            return fcDetails.Select(fc => new RainguageLocation(fc.GpsLocation, fc.Location)).ToList();
        }

        public static List<RainguageLocation> GetRainLocation(IList<EngineIDF.FCDetail> fcDetails)
        {
            List<RainguageLocation> kq = new List<RainguageLocation>();
            // These details carry only a location name, which is used as the key into the city map
            // to get each station's coordinate.
            var location = EngineIDF.MapLocator.GetCityMap();
            foreach (EngineIDF.FCDetail fcDetail in fcDetails)
            {
                PointLatLng gpsLocation = location[fcDetail.Location].GpsLocation;
                kq.Add(new RainguageLocation(gpsLocation, fcDetail.Location));
            }

            return kq;
        }
    }

    public class RainguageLocation : ObservableObject
    {
        public RainguageLocation(PointLatLng location, string stationName)
        {
            Location = location;
            StationName = stationName;
        }

        public PointLatLng Location
        {
            get => Get<PointLatLng>();
            set => Set(value);
        }

        public string StationName
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
