/*
 * Builds report totals over pairs of platform and condensed mesh: footprint area, pavement volume,
 * bank cut and fill, and a slash-joined list of distinct pavement thicknesses. The comparer lets
 * Distinct treat two pairs as duplicates when their platforms share a pavement thickness. The
 * Direction overloads filter sub-platforms by slope direction before summing.
 */
using DALSARIO.EW3D.EWData;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.Presenter {
    /// <summary>
    /// Equality and hash both use only the key's pavement thickness, so the mesh values and
    /// platform identity are ignored.
    /// </summary>
    internal class PlatformPavementThickComparer : IEqualityComparer<KeyValuePair<Platform, CondensedMeshWithPlatForm>> {
        public static PlatformPavementThickComparer Create() => new PlatformPavementThickComparer();

        public bool Equals(KeyValuePair<Platform, CondensedMeshWithPlatForm> x, KeyValuePair<Platform, CondensedMeshWithPlatForm> y) =>
            x.Key.PavementThickness == y.Key.PavementThickness;
        public int GetHashCode(KeyValuePair<Platform, CondensedMeshWithPlatForm> obj) => obj.Key.PavementThickness.GetHashCode();
    }
    internal static class ExpressionHelper {
        /// <summary>
        /// Area is taken from each platform's bounding polygon.
        /// </summary>
        public static double SumPlatformArea(this IEnumerable<KeyValuePair<Platform, CondensedMeshWithPlatForm>> platforms) =>
            platforms.Sum(pl => pl.Key.PolyBound().Area);
        public static double SumPavementVolume(this IEnumerable<KeyValuePair<Platform, CondensedMeshWithPlatForm>> platforms) =>
            platforms.Sum(pl => pl.Key.PavementVolume);
        /// <summary>
        /// Each distinct thickness is divided by 1000 and written with two decimals, in
        /// first-occurrence order, with "/" only between entries; empty input gives "".
        /// </summary>
        public static string SumPavementThickness(this IEnumerable<KeyValuePair<Platform, CondensedMeshWithPlatForm>> platforms) {
            string result = "";
            var unqiqueList = platforms.Distinct(PlatformPavementThickComparer.Create()).ToList();
            for(int i = 0; i < unqiqueList.Count(); i++) {
                result += (unqiqueList[i].Key.PavementThickness / 1000).ToString("0.00");
                if(i != unqiqueList.Count - 1) {
                    result += "/";
                }
            }
            return result;
        }
        /// <summary>
        /// Only sub-platforms whose slope direction matches contribute; with no match the sum is 0.
        /// </summary>
        public static double SumBankCut(this IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> platforms, Direction direction) =>
            platforms.Where(pl => pl.Key.CutFillOption.SlopeDirection == direction)
                     .Sum(pl => pl.Value.BankCut());
        public static double SumBankFill(this IEnumerable<KeyValuePair<ISubPlatform, CondensedMeshWithPlatForm>> platforms, Direction direction) =>
            platforms.Where(pl => pl.Key.CutFillOption.SlopeDirection == direction)
                     .Sum(pl => pl.Value.BankFill());

        /// <summary>
        /// These generic forms sum over every pair with no direction filter.
        /// </summary>
        public static double SumBankCut<T>(this IEnumerable<KeyValuePair<T, CondensedMeshWithPlatForm>> platforms) where T : IPlatform =>
            platforms.Sum(pl => pl.Value.BankCut());
        public static double SumBankFill<T>(this IEnumerable<KeyValuePair<T, CondensedMeshWithPlatForm>> platforms) where T : IPlatform =>
            platforms.Sum(pl => pl.Value.BankFill());
    }
}
