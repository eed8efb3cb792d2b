/*
 * Turns a GPS point into metre offsets from an origin point using a flat-earth approximation, and
 * gives the straight-line distance from those offsets.
 */
using System;
using GMap.NET;

using Point = System.Tuple<double, double>;

namespace DALSARIO.PondCAD.Engine
{
    public static class PointLatLngHelpers
    {
        //Returns Metres
        public static System.Tuple<double, double> GetXYCoordinate(PointLatLng currGps, PointLatLng originGps)
        {
            // The latitude difference times 111111.11 m per degree gives the north offset, e.g.
            // 0.001° gives about 111.1 m. The longitude difference is also scaled by the cosine of
            // the mean latitude, because degrees of longitude shrink away from the equator.
            var θ = currGps.Lat - originGps.Lat;
            var avgLat = (currGps.Lat + originGps.Lat) / 2;
            var φ = currGps.Lng - originGps.Lng;

            //Metres
            var latMetres = 111111.11111111111 * θ; //Convert to metres
            var lonMetres = 111111.11111111111 * Math.Cos(avgLat * (Math.PI / 180)) * φ; //Convert to metres

            // Item1 is the latitude-based offset and Item2 the longitude-based one, both in
            // metres.
            return Tuple.Create(latMetres, lonMetres);
        }

        public static double GetDistance(PointLatLng currGps, PointLatLng originGps)
        {
            var XYCoordinates = GetXYCoordinate(currGps, originGps);

            // Pythagoras on the two offsets, e.g. 30 m and 40 m give 50 m.
            return Math.Sqrt(XYCoordinates.Item1 * XYCoordinates.Item1 + 
                XYCoordinates.Item2 * XYCoordinates.Item2);
        }
    }
}
