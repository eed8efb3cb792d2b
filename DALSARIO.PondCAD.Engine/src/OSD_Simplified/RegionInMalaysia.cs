using System.Collections.Generic;
using System.Linq;
using GMap.NET;

namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    /// <summary>
    /// The rainfall region of each district of CitiesInMalaysia, by state and place: West Coast,
    /// East Coast, Northern, Highlands and Southern, with the district town's position.
    /// </summary>
    public static class RegionInMalaysia
    {
        /// <summary>
        /// Rows are matched to tables by plain string equality on these values, so the text must be
        /// the same here and wherever a region is named.
        /// </summary>
        public static readonly string Region1 = "Region 1 - West Coast";
        public static readonly string Region2 = "Region 2 - East Coast";
        public static readonly string Region3 = "Region 3 - Northen";
        public static readonly string Region4 = "Region 4 - Highlands";
        public static readonly string Region5 = "Region 5 - Southern";

        /// <summary>
        /// The order of this table sets the indices of FC4UrbanCentre.List and getClosestCityIndex.
        /// Each Location must appear once, or GetAllLocations throws on the duplicate key.
        /// </summary>
        internal static readonly (string Location, string Region, PointLatLng Position)[] Table =
        {
            (CitiesInMalaysia.PerakBatangPadang, Region1, new PointLatLng(4.20, 101.26)),
            (CitiesInMalaysia.PerakIpoh, Region1, new PointLatLng(4.60, 101.08)),
            (CitiesInMalaysia.PerakKualaKangar, Region1, new PointLatLng(4.77, 100.94)),
            (CitiesInMalaysia.PerakTelukIntan, Region1, new PointLatLng(4.02, 101.02)),
            (CitiesInMalaysia.SelangorGombak, Region1, new PointLatLng(3.26, 101.57)),
            (CitiesInMalaysia.SelangorHuluSelangor, Region4, new PointLatLng(3.47, 101.64)),
            (CitiesInMalaysia.SelangorKualaKubuBahru, Region4, new PointLatLng(3.57, 101.66)),
            (CitiesInMalaysia.SelangorKualaSelangor, Region1, new PointLatLng(3.34, 101.25)),
            (CitiesInMalaysia.SelangorSabakBernam, Region1, new PointLatLng(3.77, 100.99)),
            (CitiesInMalaysia.SelangorSepang, Region1, new PointLatLng(2.69, 101.75)),
            (CitiesInMalaysia.SelangorShahAlam, Region1, new PointLatLng(3.07, 101.52)),
            (CitiesInMalaysia.SelangorHuluLangat, Region1, new PointLatLng(2.99, 101.79)),
            (CitiesInMalaysia.KualaLumpur, Region1, new PointLatLng(3.14, 101.69)),
            (CitiesInMalaysia.NegeriSembilanJelebu, Region1, new PointLatLng(2.94, 102.07)),
            (CitiesInMalaysia.NegeriSembilanJempol, Region1, new PointLatLng(2.81, 102.41)),
            (CitiesInMalaysia.NegeriSembilanKualaPilah, Region1, new PointLatLng(2.74, 102.25)),
            (CitiesInMalaysia.NegeriSembilanSeremban, Region1, new PointLatLng(2.73, 101.94)),
            (CitiesInMalaysia.NegeriSembilanTampin, Region1, new PointLatLng(2.47, 102.23)),
            (CitiesInMalaysia.MelakaAlorGajah, Region1, new PointLatLng(2.38, 102.21)),
            (CitiesInMalaysia.MelakaBandarMelaka, Region1, new PointLatLng(2.19, 102.25)),
            (CitiesInMalaysia.MelakaJasin, Region1, new PointLatLng(2.31, 102.43)),
            (CitiesInMalaysia.PahangKuantan, Region2, new PointLatLng(3.81, 103.33)),
            (CitiesInMalaysia.PahangMaran, Region2, new PointLatLng(3.59, 102.77)),
            (CitiesInMalaysia.PahangPekan, Region2, new PointLatLng(3.49, 103.39)),
            (CitiesInMalaysia.PahangRompin, Region2, new PointLatLng(2.81, 103.49)),
            (CitiesInMalaysia.KelantanKotaBahru, Region2, new PointLatLng(6.13, 102.24)),
            (CitiesInMalaysia.KelantanKualaKrai, Region2, new PointLatLng(5.53, 102.20)),
            (CitiesInMalaysia.KelantanPasirPuteh, Region2, new PointLatLng(5.83, 102.40)),
            (CitiesInMalaysia.KelantanTanahMerah, Region2, new PointLatLng(5.81, 102.15)),
            (CitiesInMalaysia.TerengganuKualaTerengganu, Region2, new PointLatLng(5.33, 103.14)),
            (CitiesInMalaysia.TerengganuBesut, Region2, new PointLatLng(5.74, 102.49)),
            (CitiesInMalaysia.TerengganuHuluTerengganu, Region2, new PointLatLng(5.07, 103.01)),
            (CitiesInMalaysia.TerengganuKemaman, Region2, new PointLatLng(4.23, 103.42)),
            (CitiesInMalaysia.TerengganuMarang, Region2, new PointLatLng(5.21, 103.21)),
            (CitiesInMalaysia.PerlisKangar, Region3, new PointLatLng(6.44, 100.20)),
            (CitiesInMalaysia.KedahAlorStar, Region3, new PointLatLng(6.12, 100.37)),
            (CitiesInMalaysia.KedahKubangPasu, Region3, new PointLatLng(6.27, 100.42)),
            (CitiesInMalaysia.KedahKulim, Region3, new PointLatLng(5.37, 100.56)),
            (CitiesInMalaysia.KedahPadangTerap, Region3, new PointLatLng(6.25, 100.61)),
            (CitiesInMalaysia.KedahPendang, Region3, new PointLatLng(5.99, 100.48)),
            (CitiesInMalaysia.KedahPulauLangkawi, Region3, new PointLatLng(6.32, 99.85)),
            (CitiesInMalaysia.PulauPinangGeorgetown, Region3, new PointLatLng(5.41, 100.33)),
            (CitiesInMalaysia.PerakHuluPerak, Region3, new PointLatLng(5.43, 101.13)),
            (CitiesInMalaysia.PahangBentong, Region4, new PointLatLng(3.52, 101.91)),
            (CitiesInMalaysia.PahangBera, Region2, new PointLatLng(3.24, 102.41)),
            (CitiesInMalaysia.PahangCameronHighlands, Region4, new PointLatLng(4.47, 101.38)),
            (CitiesInMalaysia.PahangJerantut, Region2, new PointLatLng(3.94, 102.36)),
            (CitiesInMalaysia.PahangTemerloh, Region2, new PointLatLng(3.45, 102.42)),
            (CitiesInMalaysia.PahangRaub, Region4, new PointLatLng(3.79, 101.86)),
            (CitiesInMalaysia.KelantanGuaMusang, Region2, new PointLatLng(4.88, 101.97)),
            (CitiesInMalaysia.KelantanJeli, Region2, new PointLatLng(5.70, 101.84)),
            (CitiesInMalaysia.JohorBatuPahat, Region5, new PointLatLng(1.85, 102.93)),
            (CitiesInMalaysia.JohorJohorBahru, Region5, new PointLatLng(1.49, 103.74)),
            (CitiesInMalaysia.JohorKotaTinggi, Region5, new PointLatLng(1.73, 103.90)),
            (CitiesInMalaysia.JohorMersing, Region5, new PointLatLng(2.43, 103.84)),
            (CitiesInMalaysia.JohorMuar, Region5, new PointLatLng(2.04, 102.57)),
            (CitiesInMalaysia.JohorPontian, Region5, new PointLatLng(1.49, 103.39)),
            (CitiesInMalaysia.JohorSegamat, Region5, new PointLatLng(2.51, 102.82)),
        };

        /// <summary>
        /// Every district with its region, in the order of CitiesInMalaysia.
        /// </summary>
        public static Dictionary<string, string> GetAllLocations()
        {
            return Table.ToDictionary(t => t.Location, t => t.Region);
        }

        /// <summary>
        /// The region of the district, or an empty string for a name that is not listed.
        /// </summary>
        public static string ContainsCity(string location)
        {
            // For a name that is not listed, FirstOrDefault returns a default tuple whose Region
            // is null, and ?? turns that into an empty string. The match is exact and
            // case-sensitive.
            return Table.FirstOrDefault(t => t.Location == location).Region ?? string.Empty;
        }
    }

    /// <summary>
    /// The districts as a list of names, with the nearest one to a position.
    /// </summary>
    public sealed class FC4UrbanCentre
    {
        /// <summary>
        /// Built from Table in the same order, so an index from getClosestCityIndex names the same
        /// district here.
        /// </summary>
        public List<string> List { get; } = RegionInMalaysia.Table.Select(t => t.Location).ToList();

        /// <summary>
        /// Index in List of the district town nearest the position in decimal degrees, with its
        /// distance in km; the first one wins a tie.
        /// </summary>
        public int getClosestCityIndex(double latitude, double longitude, out double distance)
        {
            var site = new PointLatLng(latitude, longitude);
            // Dividing by 1000 gives the kilometres stated in the summary. There is one distance
            // per Table row, in Table order.
            var distances = RegionInMalaysia.Table.Select(t => PointLatLngHelpers.GetDistance(t.Position, site) / 1000).ToList();
            distance = distances.Min();
            // IndexOf finds the first entry equal to the minimum, which is what settles a tie.
            return distances.IndexOf(distance);
        }
    }
}
