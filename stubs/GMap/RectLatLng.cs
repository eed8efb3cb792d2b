// Stand-in for GMap.NET's RectLatLng and SizeLatLng: a geographic rectangle given by its top-left
// corner (Lat is the top edge, Lng the left edge) and its extent in degrees, and such an extent.
namespace GMap.NET
{
    public struct RectLatLng
    {
        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat;
            Lng = lng;
            WidthLng = widthLng;
            HeightLat = heightLat;
        }

        public double Lat { get; }

        public double Lng { get; }

        public double WidthLng { get; }

        public double HeightLat { get; }

        public double Left => Lng;

        public double Bottom => Lat - HeightLat;

        public PointLatLng LocationRightBottom => new PointLatLng(Bottom, Lng + WidthLng);
    }

    public struct SizeLatLng
    {
        public SizeLatLng(double heightLat, double widthLng)
        {
            HeightLat = heightLat;
            WidthLng = widthLng;
        }

        public double HeightLat { get; }

        public double WidthLng { get; }
    }
}

namespace GMap.NET
{
    public partial struct PointLatLng
    {
        /// <summary>The extent from the second point to the first, in degrees.</summary>
        public static SizeLatLng operator -(PointLatLng pt1, PointLatLng pt2) =>
            new SizeLatLng(pt1.Lat - pt2.Lat, pt1.Lng - pt2.Lng);
    }
}
