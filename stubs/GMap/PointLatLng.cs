// Stand-in for GMap.NET's PointLatLng: a latitude/longitude pair in degrees, a value type
// (the callers keep it in dictionaries and key/value pairs and compare it by value).
namespace GMap.NET
{
    public partial struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; }

        public double Lng { get; }
    }
}
