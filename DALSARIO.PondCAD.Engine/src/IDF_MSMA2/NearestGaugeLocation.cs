/*
 * Finds the entry in FC4UrbanCentre.Instance.List closest to a position given in decimal degrees,
 * or in degrees, minutes and seconds. After calculate runs, distance holds the great-circle
 * distance in km and NearestLocation holds that entry's index in the list.
 */
using DALSARIO.PondCAD.Engine.IDF;
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
    public class NearestGaugeLocation
    {
        private Double Latitude;
        private Double Longitude;

        public NearestGaugeLocation(double latitude, double longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
        }

        public NearestGaugeLocation(double latDeg, double latMin, double latSec, double longDeg, double longMin, double longSec)
        {
            // Each part is added as decimal degrees; for example, 3° 30' 36" gives 3 + 0.5 + 0.01
            // = 3.51.
            this.Latitude = latDeg + (latMin / 60d) + (latSec / 3600d);
            this.Longitude = longDeg + (longMin / 60d) + (longSec / 3600d);
        }

        public double distance { get; internal set; }
        public int NearestLocation { get; internal set; }

        public void calculate()
        {
            System.Collections.Generic.List<Double> DistanceToEachGaugeKM = new System.Collections.Generic.List<double>();
            foreach (FCDetail location in FC4UrbanCentre.Instance.List)
            {
                // Uses the spherical law of cosines on a sphere of radius 6371 km. The stored
                // position is converted from degrees to radians here, while each gauge already
                // supplies radians.
                var d = Math.Acos(Math.Sin(this.Latitude * Math.PI / 180) * Math.Sin(location.latValue.rad) + Math.Cos(this.Latitude * Math.PI / 180) * Math.Cos(location.latValue.rad) * Math.Cos(location.longValue.rad - (this.Longitude * Math.PI / 180))) * 6371;
                DistanceToEachGaugeKM.Add(d);
            }

            //nearest gauge to user position
            this.distance = DistanceToEachGaugeKM.Min();              //distance of nearest gauge to user position in km
            // IndexOf returns the first match, so when two gauges are equally close the earlier
            // one in the list wins. An empty gauge list makes Min throw.
            this.NearestLocation = DistanceToEachGaugeKM.IndexOf(DistanceToEachGaugeKM.Min());     //location of nearest guage
        }
    }
}
