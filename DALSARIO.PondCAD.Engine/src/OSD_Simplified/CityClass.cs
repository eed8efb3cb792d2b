/*
 * Looks up storage volume, inlet and outlet diameters and weir area for a site from tables held in
 * memory. A district label from CitiesInMalaysia goes to getData, which asks
 * RegionInMalaysia.ContainsCity for a region label and picks one of five table sets.
 * NearestGaugeLocation separately turns a position into decimal degrees and asks FC4UrbanCentre
 * for the closest centre. table5A3RegionItem builds every region, terrain and discharge table once
 * in its constructor, so later calls on the same instance share them. getData clamps the area,
 * finds four bracketing rows and interpolates first by impervious percentage and then by area.
 * getDataDischargeMethod reads a per-terrain discharge table and clamps at its ends, and both
 * methods use interpolateValue for each straight-line step.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DALSARIO.PondCAD.Engine.OSD_Simplified
{
    /// <summary>
    /// District names in "State - District" form, used as the Location argument of
    /// table5A3RegionItem.getData. RegionInMalaysia.ContainsCity receives the text as given, so
    /// editing a value here changes which lookups it takes part in.
    /// </summary>
    public static class CitiesInMalaysia
    {
        /// <summary>
        /// Every field here is static readonly rather than const, so its text is read from this
        /// class at run time instead of being copied into callers when they compile. Only the text
        /// reaches getData; the field name plays no part in the region lookup.
        /// </summary>
        public static readonly string PerakBatangPadang        = "Perak - Batang Padang";
        public static readonly string PerakIpoh                = "Perak - Ipoh";
        public static readonly string PerakKualaKangar         = "Perak - Kuala Kangar";
        public static readonly string PerakTelukIntan          = "Perak - Teluk Intan";
        /// <summary>
        /// Selangor has eight labels in this class, each a separate value. Nothing here groups
        /// labels by state: the state prefix is only part of the text.
        /// </summary>
        public static readonly string SelangorGombak           = "Selangor - Gombak";
        public static readonly string SelangorHuluSelangor     = "Selangor - Hulu Selangor";
        public static readonly string SelangorKualaKubuBahru   = "Selangor - Kuala Kubu Bahru";
        public static readonly string SelangorKualaSelangor    = "Selangor - Kuala Selangor";
        public static readonly string SelangorSabakBernam      = "Selangor - Sabak Bernam";
        public static readonly string SelangorSepang           = "Selangor - Sepang";
        public static readonly string SelangorShahAlam         = "Selangor - Shah Alam";
        public static readonly string SelangorHuluLangat       = "Selangor - Hulu Langat";
        /// <summary>
        /// Unlike every other label in this class, this one has no state part and no " - "
        /// separator, so any handling that splits a label at the hyphen gets a single piece here.
        /// </summary>
        public static readonly string KualaLumpur              = "Kuala Lumpur";
        public static readonly string NegeriSembilanJelebu     = "Negeri Sembilan - Jelebu";
        public static readonly string NegeriSembilanJempol     = "Negeri Sembilan - Jempol";
        public static readonly string NegeriSembilanKualaPilah = "Negeri Sembilan - Kuala Pilah";
        public static readonly string NegeriSembilanSeremban   = "Negeri Sembilan - Seremban";
        public static readonly string NegeriSembilanTampin     = "Negeri Sembilan - Tampin";
        public static readonly string MelakaAlorGajah          = "Melaka - Alor Gajah";
        public static readonly string MelakaBandarMelaka       = "Melaka - Bandar Melaka";
        public static readonly string MelakaJasin              = "Melaka - Jasin";
        /// <summary>
        /// Pahang labels are split between this group and the later one. Both groups are ordinary
        /// fields of the same class, so the split has no effect on the text getData receives.
        /// </summary>
        public static readonly string PahangKuantan            = "Pahang - Kuantan";
        public static readonly string PahangMaran              = "Pahang - Maran";
        public static readonly string PahangPekan              = "Pahang - Pekan";
        public static readonly string PahangRompin             = "Pahang - Rompin";
        /// <summary>
        /// Labels are passed on character for character, so spelling, capitals and the single
        /// spaces around the hyphen are all part of the value. Two labels that look alike but
        /// differ in one character are different inputs to ContainsCity.
        /// </summary>
        public static readonly string KelantanKotaBahru        = "Kelantan - Kota Bahru";
        public static readonly string KelantanKualaKrai        = "Kelantan - Kuala Krai";
        public static readonly string KelantanPasirPuteh       = "Kelantan - Pasir Puteh";
        public static readonly string KelantanTanahMerah       = "Kelantan - Tanah Merah";
        public static readonly string TerengganuKualaTerengganu= "Terengganu - Kuala Terengganu";
        public static readonly string TerengganuBesut          = "Terengganu - Besut";
        public static readonly string TerengganuHuluTerengganu = "Terengganu - Hulu Terengganu";
        public static readonly string TerengganuKemaman        = "Terengganu - Kemaman";
        public static readonly string TerengganuMarang         = "Terengganu - Marang";
        /// <summary>
        /// Perlis has a single label here, as do Pulau Pinang and Kuala Lumpur, so a location in
        /// those areas can only be passed as that one text.
        /// </summary>
        public static readonly string PerlisKangar             = "Perlis - Kangar";
        public static readonly string KedahAlorStar            = "Kedah - Alor Star";
        public static readonly string KedahKubangPasu          = "Kedah - Kubang Pasu";
        public static readonly string KedahKulim               = "Kedah - Kulim";
        public static readonly string KedahPadangTerap         = "Kedah - Padang Terap";
        public static readonly string KedahPendang             = "Kedah - Pendang";
        public static readonly string KedahPulauLangkawi       = "Kedah - Pulau Langkawi";
        public static readonly string PulauPinangGeorgetown    = "Pulau Pinang - Georgetown";
        /// <summary>
        /// This Perak label is declared after the Pulau Pinang one, apart from the other Perak
        /// labels. Its text follows the same form, and getData receives only the text, never its
        /// position in the class.
        /// </summary>
        public static readonly string PerakHuluPerak           = "Perak - Hulu Perak";

        /// <summary>
        /// These districts follow the same "State - District" form as those above.
        /// </summary>
        public static readonly string PahangBentong            = "Pahang - Bentong";
        /// <summary>
        /// The second group adds six Pahang, two Kelantan and seven Johor labels in the same form.
        /// The Pahang and Kelantan entries here extend states that already appear above, and Johor
        /// appears only in this group.
        /// </summary>
        public static readonly string PahangBera               = "Pahang - Bera";
        public static readonly string PahangCameronHighlands   = "Pahang - Cameron Highlands";
        public static readonly string PahangJerantut           = "Pahang - Jerantut";
        public static readonly string PahangTemerloh           = "Pahang - Temerloh";
        public static readonly string PahangRaub               = "Pahang - Raub";
        public static readonly string KelantanGuaMusang        = "Kelantan - Gua Musang";
        public static readonly string KelantanJeli             = "Kelantan - Jeli";
        public static readonly string JohorBatuPahat           = "Johor - Batu Pahat";
        public static readonly string JohorJohorBahru          = "Johor - Johor Bahru";
        public static readonly string JohorKotaTinggi          = "Johor - Kota Tinggi";
        public static readonly string JohorMersing             = "Johor - Mersing";
        public static readonly string JohorMuar                = "Johor - Muar";
        public static readonly string JohorPontian             = "Johor - Pontian";
        public static readonly string JohorSegamat             = "Johor - Segamat";
    }

    /// <summary>
    /// Holds one site position and, after calculate() runs, the index and distance that
    /// FC4UrbanCentre reports for the closest urban centre.
    /// </summary>
    public class NearestGaugeLocation
    {
        /// <summary>
        /// Set only by the two constructors and never changed afterwards, so calculate() always
        /// searches from the position the instance was built with. A different position needs a new
        /// instance.
        /// </summary>
        double Latitude;
        /// <summary>
        /// Like Latitude, this is held in decimal degrees once either constructor has run, so
        /// calculate() does not need to know which constructor was used.
        /// </summary>
        double Longitude;
        /// <summary>
        /// Takes the position in decimal degrees and keeps it as given.
        /// </summary>
        public NearestGaugeLocation(double latitude, double longitude)
        {
            // No range check is made: a latitude beyond ±90 or a longitude beyond ±180 is stored
            // and later passed to the search unchanged.
            Latitude = latitude;
            Longitude = longitude;           
        }

        /// <summary>
        /// Converts degrees, minutes and seconds to decimal degrees. For example, 3° 8' 30" becomes
        /// 3 + 8/60 + 30/3600 = 3.141666... Each part is added as given, so a negative position
        /// needs the sign on every part, not only on the degrees.
        /// </summary>
        public NearestGaugeLocation(double latDeg, double latMin, double latSec,
                                       double longDeg, double longMin, double longSec)
        {
            // A southern latitude written as -2° 30' 0" with the sign only on the degrees gives -2
            // + 30/60 = -1.5, not -2.5. Passing -2, -30, 0 gives -2.5.
            Latitude = latDeg + latMin / 60 + latSec / 3600;
            // Minutes and seconds are doubles, so the divisions keep their fractions: 101° 30' 0"
            // becomes 101 + 30/60 = 101.5. Nothing limits minutes or seconds to below 60, so 0°
            // 90' 0" is accepted as 1.5.
            Longitude = longDeg + longMin / 60 + longSec / 3600;
        }

        /// <summary>
        /// Stays 0 until calculate() has run.
        /// </summary>
        public double distance { get; internal set; }
        /// <summary>
        /// Stays 0 until calculate() has run. A default of 0 can look like a real index, so read
        /// this only after calculate().
        /// </summary>
        public int NearestLocation { get; internal set; }

        /// <summary>
        /// Runs the closest-centre search again on each call. The lookup object is created fresh
        /// every time, so no state is carried between calls.
        /// </summary>
        public void calculate()
        {
            // Only getClosestCityIndex is called on this object, and no reference to it is kept
            // once the method ends.
            FC4UrbanCentre uc = new FC4UrbanCentre();
            // The starting 0 is never read. An out argument must be assigned by the called method
            // before it returns, so dist always holds the value set by getClosestCityIndex.
            double dist = 0;
            // Latitude is passed before Longitude. Both are double, so a swapped order would still
            // compile, and the argument order must match the order getClosestCityIndex declares.
            this.NearestLocation = uc.getClosestCityIndex(Latitude, Longitude,out dist);
            // Both properties are written only after getClosestCityIndex returns. If that call
            // throws, NearestLocation and distance keep their earlier values, which are 0 on a
            // first call.
            this.distance = dist;
        }
    }

    /// <summary>
    /// Design tables for each rainfall region. Each region has one table per terrain, and each row
    /// gives impervious percentage and site area against volume, inlet and outlet diameters and
    /// weir area. regionDischarge is a separate set of tables keyed by discharge, used only by
    /// getDataDischargeMethod.
    /// </summary>
    public class table5A3RegionItem
    {
        /// <summary>
        /// The property has no setter, but it hands out the list itself. A caller that adds,
        /// removes or reorders entries changes what later getData calls on this instance find, and
        /// the same holds for Region2 to Region5.
        /// </summary>
        public List<table5A3TerrainItem> Region1 { get; } = new List<table5A3TerrainItem>();
        public List<table5A3TerrainItem> Region2 { get; } = new List<table5A3TerrainItem>();
        public List<table5A3TerrainItem> Region3 { get; } = new List<table5A3TerrainItem>();
        public List<table5A3TerrainItem> Region4 { get; } = new List<table5A3TerrainItem>();
        public List<table5A3TerrainItem> Region5 { get; } = new List<table5A3TerrainItem>();
        /// <summary>
        /// Read only by getDataDischargeMethod. It holds one entry per terrain and is shared by
        /// every region, because the constructor fills it once with discharge tables that take no
        /// region.
        /// </summary>
        List<table5A3TerrainItem> regionDischarge = new List<table5A3TerrainItem>();
        /// <summary>
        /// Every region list holds Lowlying, Mild and Steep in that order. Lookups find a terrain
        /// by TerrainType, not by position, so the order itself does not matter.
        /// </summary>
        public table5A3RegionItem()
        {
            // The constructor assignment replaces the empty list from the property initializer. A
            // get-only auto-property allows this only inside a constructor, so after construction
            // Region1 always refers to this filled list.
            Region1 = new List<table5A3TerrainItem>();
            // Each entry pairs a Terrain value with the List of a newly created table object. Only
            // that List is kept; the table object itself is not stored.
            Region1.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingRegion1().List));
            Region1.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildSlopeRegion1().List));
            Region1.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepSlopeRegion1().List));

            // Region2 is filled the same way as Region1, with the Region2 tables for each terrain.
            // getData reads it only for the label "Region 2 - East Coast".
            Region2 = new List<table5A3TerrainItem>();
            Region2.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingRegion2().List));
            Region2.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildSlopeRegion2().List));
            Region2.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepSlopeRegion2().List));

            // Region3 is read by getData only for the label "Region 3 - Northen", written exactly
            // as it is compared there.
            Region3 = new List<table5A3TerrainItem>();
            Region3.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingRegion3().List));
            Region3.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildSlopeRegion3().List));
            Region3.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepSlopeRegion3().List));

            // Region4 is read by getData only for the label "Region 4 - Highlands".
            Region4 = new List<table5A3TerrainItem>();
            Region4.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingRegion4().List));
            Region4.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildSlopeRegion4().List));
            Region4.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepSlopeRegion4().List));

            // Region5 is also the fallback: getData uses it for any region label that is not one
            // of the four compared earlier.
            Region5 = new List<table5A3TerrainItem>();
            Region5.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingRegion5().List));
            Region5.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildSlopeRegion5().List));
            Region5.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepSlopeRegion5().List));

            // The discharge tables do not depend on region, only on terrain.
            regionDischarge = new List<table5A3TerrainItem>();
            // getDataDischargeMethod finds the entry by TerrainType, so a Terrain value outside
            // these three has no matching entry here.
            regionDischarge.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Lowlying,
                new LowlyingDischarge().List));
            regionDischarge.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Mild,
                new MildDischarge().List));
            regionDischarge.Add(new table5A3TerrainItem(DALSARIO.PondCAD.Engine.OSD_Simplified.Terrain.Steep,
                new SteepDischarge().List));
        }

        /// <summary>
        /// Finds the storage volume, inlet and outlet diameters and weir area for a site by
        /// interpolating bilinearly in the region and terrain table. The location picks the region;
        /// percentage and area pick the rows. When the rows needed to bracket the inputs cannot be
        /// found, all four outputs are set to NaN.
        /// </summary>
        public void getData(string Location, Terrain terrainType, 
                            double ImperviousAreaPercentage, double ImperviousArea,
                            out double volume, out double InletDia, out double outletDia,out double weirArea)
        {
            // Keeps the area inside the table range 0.1 to 5. For example, 7 becomes 5 and 0.05
            // becomes 0.1. Everything after this line uses the clamped value, including the area
            // == 5 checks below.
            ImperviousArea = Math.Min(5, Math.Max(0.1, ImperviousArea));
            // The region label is compared as exact text in the branches below. Any label other
            // than the first four, including a location that matches no region, uses the Region5
            // tables.
            string sRegion = RegionInMalaysia.ContainsCity(Location);

            // All four row indices start at -1, which is the "not found" value the guard before
            // interpolation checks for.
            int terrainIndex = -1;
            // In the code, indexBigPercentageSmall and indexBigPercentageBig bracket the
            // percentage on the lower area line. indexSmallPercentageSmall and
            // indexSmallPercentageBig bracket it on the next area line up. Within each pair, the
            // Small index is the row with the lower percentage and the Big index the row above it.
            int indexBigPercentageBig = -1, indexBigPercentageSmall = -1,
                indexSmallPercentageBig = -1, indexSmallPercentageSmall = -1;
            // String == compares ordinally and is case sensitive. A label that differs in case,
            // spacing or spelling from the text here does not match and falls through toward the
            // Region5 branch.
            if (sRegion == "Region 1 - West Coast") // west coast
            {
                // The terrain entry is found first because every row index below refers to
                // positions inside this terrain's list, not inside Region1.
                terrainIndex = Region1.FindIndex(x => x.TerrainType == terrainType);
                // Gives the lower row: the last row whose percentage and area are both no larger
                // than the inputs. If no row has an area that small, it falls back to the last row
                // at or below the percentage alone.
                indexBigPercentageSmall = GetIndex2Small(Region1[terrainIndex].List, ImperviousAreaPercentage, ImperviousArea);
                // At 90 percent there is no row above to pair with, so the lower row is used
                // twice. Interpolating between a row and itself gives back that row's value.
                // Above 90 percent no row brackets the input, so the index stays -1.
                if (ImperviousAreaPercentage < 90)
                    indexBigPercentageBig = indexBigPercentageSmall + 1;
                else if (ImperviousAreaPercentage == 90)
                    indexBigPercentageBig = indexBigPercentageSmall;
                // At the 5 area limit, the second area bracket copies the first. The final area
                // interpolation then receives valueBigPercentage == valueSmallPercentage and returns it
                // unchanged. At 90 percent below that limit, the second bracket is the 90 percent row
                // of the next larger area, used twice like the first.
                if (ImperviousArea == 5)
                {
                    // Worked case at area 5 and 50 percent: if the lower pair is rows 40 and 41,
                    // the second pair becomes 40 and 41 too. Both percentage passes then give the
                    // same value, and the area pass returns it. Above 90 percent,
                    // indexBigPercentageBig is still -1, so the copy is -1 as well and the guard
                    // yields NaN.
                    indexSmallPercentageBig = indexBigPercentageBig;
                    indexSmallPercentageSmall = indexBigPercentageSmall;
                }
                else if (ImperviousAreaPercentage == 90)
                {
                    // The percentage test is exact double equality and is reached only when the
                    // input itself equals 90, so only rows whose Percentage is exactly 90 qualify.
                    // FindIndex scans from the start, so the first such row with a larger area
                    // wins. That is the next area line up when rows are ordered by ascending area.
                    indexSmallPercentageBig = Region1[terrainIndex].List.FindIndex(x => x.Percentage == ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    // Both corners of the second bracket are the same row, so the percentage pass
                    // on that line returns the row's value unchanged, as on the first line.
                    indexSmallPercentageSmall = indexSmallPercentageBig;
                }
                else
                {
                    // Upper corner of the second bracket: the first row with both percentage and
                    // area strictly above the inputs. Its lower partner is taken as the row just
                    // before it, so the table rows must be ordered so that this neighbour lies on
                    // the same area line. If no such row exists, FindIndex returns -1, its partner
                    // becomes -2, and the guard below catches both.
                    indexSmallPercentageBig = Region1[terrainIndex].List.FindIndex(x => x.Percentage > ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    // Example for a table laid out by area and then by percentage in steps of 10,
                    // with an input of 35 percent at area 1.5. The lower pair is (area 1, 30) and
                    // (area 1, 40). FindIndex returns the first row with percentage above 35 and
                    // area above 1.5, which is (area 2, 40), and its partner is (area 2, 30). All
                    // four corners then surround the input.
                    indexSmallPercentageSmall = indexSmallPercentageBig - 1;
                }
                // All five indices must be valid, or none of the four outputs is calculated.
                if (terrainIndex != -1 && indexBigPercentageBig != -1 && indexBigPercentageSmall != -1
                    && indexSmallPercentageBig != -1 && indexSmallPercentageSmall != -1)
                {
                    // First pass: interpolate by percentage in each of the two rows, giving valueBigPercentage
                    // and valueSmallPercentage.
                    double valueBigPercentage = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageSmall].Volume,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].Volume,
                                                     ImperviousAreaPercentage);

                    // When the area is 5, these are the same indices as the first pair. This value
                    // then equals valueBigPercentage, and the area pass leaves it unchanged.
                    double valueSmallPercentage = interpolateValue(Region1[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].Volume,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].Volume,
                                                     ImperviousAreaPercentage);
                    // Second pass: interpolate by area between the two row results. For example,
                    // valueBigPercentage = 100 at area 1 and valueSmallPercentage = 200 at area 2 give 150 at area 1.5.
                    volume = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    // The same two-pass interpolation is repeated for inlet diameter, reusing the
                    // same four row indices.
                    valueBigPercentage = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageSmall].InletDiameter,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);

                    // valueBigPercentage and valueSmallPercentage are reused as scratch variables.
                    // Their volume values are no longer needed once volume has been assigned.
                    valueSmallPercentage = interpolateValue(Region1[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].InletDiameter,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);
                    // The area pass takes each line's area from its lower-percentage row,
                    // indexBigPercentageSmall and indexSmallPercentageSmall. This relies on both
                    // rows of a pair sharing one area, which the row layout has to provide.
                    InletDia = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    // The same two-pass interpolation is repeated for outlet diameter.
                    valueBigPercentage = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageSmall].OutletDiameter,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region1[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].OutletDiameter,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);
                    // Outlet diameter comes from the OutletDiameter column of the same four rows,
                    // so a table edit that moves rows changes all four outputs together.
                    outletDia = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    // The same two-pass interpolation is repeated for weir area.
                    valueBigPercentage = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageSmall].WeirArea,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexBigPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);

                    // Each column is interpolated on its own, so no output is derived from
                    // another. Only the four row indices are shared.
                    valueSmallPercentage = interpolateValue(Region1[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].WeirArea,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);
                    // Every out parameter is assigned on both sides of the guard, which the
                    // compiler requires before the method can return; weirArea completes the set.
                    weirArea = interpolateValue(Region1[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region1[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);
                }
                else
                {
                    // NaN in every output tells the caller that the inputs fell outside what the
                    // table can bracket.
                    volume = double.NaN; InletDia = double.NaN; outletDia = double.NaN; weirArea = double.NaN;
                }
                // Returns here so that no later region branch runs.
                return;
            }
            else if (sRegion == "Region 2 - East Coast") // east coast
            {
                // This branch repeats the Region1 steps on the Region2 tables. A change to the
                // lookup rules must be made in all five branches.
                terrainIndex = Region2.FindIndex(x => x.TerrainType == terrainType);
                // GetIndex2Small is static and reads only the list passed in, so each branch gets
                // its lower row from its own region's table.
                indexBigPercentageSmall = GetIndex2Small(Region2[terrainIndex].List, ImperviousAreaPercentage, ImperviousArea);
                // Worked case at exactly 90 percent: if GetIndex2Small returns row 8,
                // indexBigPercentageBig is also 8, and interpolateValue gets the same point twice.
                // Because y1 equals y2, it returns that row's value without dividing.
                if (ImperviousAreaPercentage < 90)
                    indexBigPercentageBig = indexBigPercentageSmall + 1;
                else if (ImperviousAreaPercentage == 90)
                    indexBigPercentageBig = indexBigPercentageSmall;
                // This test sees the clamped area, so any input of 5 or more lands here. An input
                // below 0.1 is raised to 0.1 and goes to one of the other two cases.
                if (ImperviousArea == 5)
                {
                    indexSmallPercentageBig = indexBigPercentageBig;
                    indexSmallPercentageSmall = indexBigPercentageSmall;
                }
                else if (ImperviousAreaPercentage == 90)
                {
                    // Example at 90 percent and area 2.5 with one 90 percent row per area line.
                    // This finds the first 90 percent row whose area exceeds 2.5, and both corners
                    // of the second line point at it.
                    indexSmallPercentageBig = Region2[terrainIndex].List.FindIndex(x => x.Percentage == ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig;
                }
                else
                {
                    indexSmallPercentageBig = Region2[terrainIndex].List.FindIndex(x => x.Percentage > ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    // If the FindIndex above misses, this becomes -2. The guard still rejects the
                    // case because indexSmallPercentageBig itself is -1.
                    indexSmallPercentageSmall = indexSmallPercentageBig - 1;
                }
                // The guard is checked after every index is set, so each branch reaches either
                // full interpolation or the NaN block, never a mix of the two.
                if (terrainIndex != -1 && indexBigPercentageBig != -1 && indexBigPercentageSmall != -1
                          && indexSmallPercentageBig != -1 && indexSmallPercentageSmall != -1)
                {
                    double valueBigPercentage = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageSmall].Volume,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].Volume,
                                                     ImperviousAreaPercentage);

                    double valueSmallPercentage = interpolateValue(Region2[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].Volume,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].Volume,
                                                     ImperviousAreaPercentage);
                    volume = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageSmall].InletDiameter,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region2[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].InletDiameter,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);
                    InletDia = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageSmall].OutletDiameter,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region2[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].OutletDiameter,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);
                    outletDia = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageSmall].WeirArea,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexBigPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region2[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].WeirArea,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);
                    weirArea = interpolateValue(Region2[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region2[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);
                }
                else
                {
                    // NaN carries through any arithmetic the caller does, and NaN never compares
                    // equal to itself. A caller testing these outputs needs double.IsNaN rather
                    // than ==.
                    volume = double.NaN; InletDia = double.NaN; outletDia = double.NaN; weirArea = double.NaN;
                }
                // Each of the first four branches ends with its own return. The fallback branch
                // needs none because it is the last statement of the method.
                return;
            }
            else if (sRegion == "Region 3 - Northen") // Northen
            {
                // This branch repeats the Region1 steps on the Region3 tables.
                terrainIndex = Region3.FindIndex(x => x.TerrainType == terrainType);
                // Region3 uses its own table lists, so the results for the same percentage, area
                // and terrain depend on which region the label maps to.
                indexBigPercentageSmall = GetIndex2Small(Region3[terrainIndex].List, ImperviousAreaPercentage, ImperviousArea);
                // A percentage above 90 matches neither branch. indexBigPercentageBig stays at -1,
                // and the whole call ends in NaN.
                if (ImperviousAreaPercentage < 90)
                    indexBigPercentageBig = indexBigPercentageSmall + 1;
                else if (ImperviousAreaPercentage == 90)
                    indexBigPercentageBig = indexBigPercentageSmall;
                if (ImperviousArea == 5)
                {
                    indexSmallPercentageBig = indexBigPercentageBig;
                    indexSmallPercentageSmall = indexBigPercentageSmall;
                }
                else if (ImperviousAreaPercentage == 90)
                {
                    indexSmallPercentageBig = Region3[terrainIndex].List.FindIndex(x => x.Percentage == ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig;
                }
                else
                {
                    indexSmallPercentageBig = Region3[terrainIndex].List.FindIndex(x => x.Percentage > ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig - 1;
                }
                if (terrainIndex != -1 && indexBigPercentageBig != -1 && indexBigPercentageSmall != -1
                           && indexSmallPercentageBig != -1 && indexSmallPercentageSmall != -1)
                {
                    double valueBigPercentage = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageSmall].Volume,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].Volume,
                                                     ImperviousAreaPercentage);

                    double valueSmallPercentage = interpolateValue(Region3[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].Volume,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].Volume,
                                                     ImperviousAreaPercentage);
                    volume = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageSmall].InletDiameter,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region3[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].InletDiameter,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);
                    InletDia = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageSmall].OutletDiameter,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region3[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].OutletDiameter,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);
                    outletDia = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageSmall].WeirArea,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexBigPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region3[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].WeirArea,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);
                    weirArea = interpolateValue(Region3[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region3[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);
                }
                else
                {
                    volume = double.NaN; InletDia = double.NaN; outletDia = double.NaN; weirArea = double.NaN;
                }
                return;
            }
            else if (sRegion == "Region 4 - Highlands") // Highlands
            {
                // This branch repeats the Region1 steps on the Region4 tables.
                terrainIndex = Region4.FindIndex(x => x.TerrainType == terrainType);
                // A percentage below every row's percentage makes GetIndex2Small return -1.
                // indexBigPercentageBig then becomes 0 for inputs under 90, but the guard still
                // rejects the call because the lower index is -1.
                indexBigPercentageSmall = GetIndex2Small(Region4[terrainIndex].List, ImperviousAreaPercentage, ImperviousArea);
                if (ImperviousAreaPercentage < 90)
                    indexBigPercentageBig = indexBigPercentageSmall + 1;
                else if (ImperviousAreaPercentage == 90)
                    indexBigPercentageBig = indexBigPercentageSmall;
                if (ImperviousArea == 5)
                {
                    indexSmallPercentageBig = indexBigPercentageBig;
                    indexSmallPercentageSmall = indexBigPercentageSmall;
                }
                else if (ImperviousAreaPercentage == 90)
                {
                    indexSmallPercentageBig = Region4[terrainIndex].List.FindIndex(x => x.Percentage == ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig;
                }
                else
                {
                    // The second bracket is searched separately from the first. Only the table's
                    // row order ties it to the area line just above indexBigPercentageSmall.
                    indexSmallPercentageBig = Region4[terrainIndex].List.FindIndex(x => x.Percentage > ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig - 1;
                }
                if (terrainIndex != -1 && indexBigPercentageBig != -1 && indexBigPercentageSmall != -1
                           && indexSmallPercentageBig != -1 && indexSmallPercentageSmall != -1)
                {
                    double valueBigPercentage = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageSmall].Volume,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].Volume,
                                                     ImperviousAreaPercentage);

                    double valueSmallPercentage = interpolateValue(Region4[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].Volume,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].Volume,
                                                     ImperviousAreaPercentage);
                    // The area pass is an ordinary straight line, so each line is weighted by the
                    // input area's distance from it. At area 1.25 between lines at 1 and 2, the
                    // lower line contributes three quarters and the upper one a quarter.
                    volume = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageSmall].InletDiameter,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region4[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].InletDiameter,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);
                    InletDia = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageSmall].OutletDiameter,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region4[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].OutletDiameter,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);
                    outletDia = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageSmall].WeirArea,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexBigPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region4[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].WeirArea,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);
                    weirArea = interpolateValue(Region4[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region4[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);
                }
                else
                {
                    volume = double.NaN; InletDia = double.NaN; outletDia = double.NaN; weirArea = double.NaN;
                }
                return;
            }
            else
            {
                // Any region label not matched above lands here and uses the Region5 tables.
                terrainIndex = Region5.FindIndex(x => x.TerrainType == terrainType);
                // If ContainsCity returns null, == against each literal above is false, so a null
                // label reaches this branch without throwing.
                indexBigPercentageSmall = GetIndex2Small(Region5[terrainIndex].List, ImperviousAreaPercentage, ImperviousArea);
                if (ImperviousAreaPercentage < 90)
                    indexBigPercentageBig = indexBigPercentageSmall + 1;
                else if (ImperviousAreaPercentage == 90)
                    indexBigPercentageBig = indexBigPercentageSmall;
                if (ImperviousArea == 5)
                {
                    indexSmallPercentageBig = indexBigPercentageBig;
                    indexSmallPercentageSmall = indexBigPercentageSmall;
                }
                else if (ImperviousAreaPercentage == 90)
                {
                    indexSmallPercentageBig = Region5[terrainIndex].List.FindIndex(x => x.Percentage == ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig;
                }
                else
                {
                    indexSmallPercentageBig = Region5[terrainIndex].List.FindIndex(x => x.Percentage > ImperviousAreaPercentage
                             && x.Area > ImperviousArea);
                    indexSmallPercentageSmall = indexSmallPercentageBig - 1;
                }
                if (terrainIndex != -1 && indexBigPercentageBig != -1 && indexBigPercentageSmall != -1
                           && indexSmallPercentageBig != -1 && indexSmallPercentageSmall != -1)
                {
                    double valueBigPercentage = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageSmall].Volume,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].Volume,
                                                     ImperviousAreaPercentage);

                    double valueSmallPercentage = interpolateValue(Region5[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].Volume,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].Volume,
                                                     ImperviousAreaPercentage);
                    // Volume is computed before the diameters and weir area. The four outputs
                    // share no intermediate value apart from the row indices, so their order could
                    // change without affecting results.
                    volume = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageSmall].InletDiameter,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region5[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].InletDiameter,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].InletDiameter,
                                                     ImperviousAreaPercentage);
                    InletDia = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageSmall].OutletDiameter,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region5[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].OutletDiameter,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].OutletDiameter,
                                                     ImperviousAreaPercentage);
                    outletDia = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);

                    valueBigPercentage = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageSmall].WeirArea,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexBigPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);

                    valueSmallPercentage = interpolateValue(Region5[terrainIndex].List[indexSmallPercentageSmall].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].WeirArea,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].Percentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageBig].WeirArea,
                                                     ImperviousAreaPercentage);
                    weirArea = interpolateValue(Region5[terrainIndex].List[indexBigPercentageSmall].Area,
                                                     valueBigPercentage,
                                                     Region5[terrainIndex].List[indexSmallPercentageSmall].Area,
                                                     valueSmallPercentage,
                                                     ImperviousArea);
                }
                else
                {
                    // This NaN block is the last statement of the method, so the fallback branch
                    // ends here without an explicit return.
                    volume = double.NaN; InletDia = double.NaN; outletDia = double.NaN; weirArea = double.NaN;
                }
            }
        }

        /// <summary>
        /// Returns the index of the lower row for interpolation. It prefers a row at or below both
        /// the percentage and the area. If none exists, it ignores area, so very small sites still
        /// find a row. It returns -1 only when the percentage is below every row.
        /// </summary>
        private static int GetIndex2Small(List<table5A3Item> list, double ImperviousAreaPercentage, double ImperviousArea)
        {
            // FindLastIndex scans from the end, so the highest-index qualifying row wins. Take
            // rows ordered by area and then percentage in steps of 10, with lines at areas 1 and
            // 2. An input of 35 percent at area 1.5 gives the area 1, 30 percent row: area 2 rows
            // fail the area test, and later area 1 rows fail the percentage test.
            int indexSmallPercentageSmall = list.FindLastIndex(x => x.Percentage <= ImperviousAreaPercentage
                            && x.Area <= ImperviousArea);
            // The fallback runs when no row has an area at or below the input, which happens when
            // the smallest tabulated area is above the clamped input.
            if (indexSmallPercentageSmall == -1)
                indexSmallPercentageSmall = list.FindLastIndex(x => x.Percentage <= ImperviousAreaPercentage);

            // The caller adds 1 to this index to get the upper-percentage row, so the value must
            // be a position in the same list the caller passed in.
            return indexSmallPercentageSmall;
        }

        /// <summary>
        /// Sizes the inlet and weir from the Inlet flow, and the outlet from the permitted
        /// discharge PSD, using the terrain's discharge table. Inputs below the first row take the
        /// first row's values, and inputs at or above the last row take the last row's values.
        /// There is no extrapolation and no NaN once a terrain with rows is found; a terrain whose
        /// table has no rows leaves all three outputs NaN.
        /// </summary>
        public void getDataDischargeMethod(Terrain terrainType, double Inlet, double PSD, 
            out double inletDia, out double outletDia, out double weirArea)
        {
            // The outputs start as NaN so each is defined before any branch assigns it.
            inletDia = double.NaN;
            weirArea = double.NaN;
            outletDia = double.NaN;
            // The terrain entry is looked up by TerrainType rather than by position, the same way
            // getData finds terrains.
            int terrainIndex = regionDischarge.FindIndex(x => x.TerrainType == terrainType);
            // An empty table returns at once with all three outputs still NaN, before any row is
            // indexed.
            if (regionDischarge[terrainIndex].List.Count == 0)
                return;
            // The last row at or below the inflow. This assumes the rows are in ascending order of
            // Discharge.
            int indexOutletSmall = regionDischarge[terrainIndex].List.FindLastIndex(x =>  x.Discharge <= Inlet);
            // indexOutletBig is read only inside the interpolation branch, where indexOutletSmall
            // is below the last index, so adding 1 stays within the list.
            int indexOutletBig = indexOutletSmall + 1;
            // Interpolates only when there is a row above to pair with. An inflow exactly equal to
            // the last row's discharge takes the clamped branch.
            if (indexOutletSmall != -1 && indexOutletSmall != regionDischarge[terrainIndex].List.Count()-1)
            {
                // The inlet diameter is read from the OutletDiameter column, looked up by the
                // inflow value.
                inletDia = interpolateValue(regionDischarge[terrainIndex].List[indexOutletSmall].Discharge,
                                                 regionDischarge[terrainIndex].List[indexOutletSmall].OutletDiameter,
                                                 regionDischarge[terrainIndex].List[indexOutletBig].Discharge,
                                                 regionDischarge[terrainIndex].List[indexOutletBig].OutletDiameter,
                                                 Inlet);

                // Weir area uses the same pair of rows and the same inflow as the inlet diameter,
                // so the two always come from one position in the table.
                weirArea = interpolateValue(regionDischarge[terrainIndex].List[indexOutletSmall].Discharge,
                                                 regionDischarge[terrainIndex].List[indexOutletSmall].WeirArea,
                                                 regionDischarge[terrainIndex].List[indexOutletBig].Discharge,
                                                 regionDischarge[terrainIndex].List[indexOutletBig].WeirArea,
                                                 Inlet);
            }
            else if (indexOutletSmall == -1)
            {
                // Below the smallest tabulated discharge, the first row is used as is.
                inletDia = regionDischarge[terrainIndex].List[0].OutletDiameter;
                // Worked case: if the first row's Discharge is above the inflow, FindLastIndex
                // returns -1, and the first row's OutletDiameter and WeirArea are copied as they
                // stand.
                weirArea = regionDischarge[terrainIndex].List[0].WeirArea;
            }
            else
            {
                // At or above the largest tabulated discharge, the last row is used as is.
                inletDia = regionDischarge[terrainIndex].List[regionDischarge[terrainIndex].List.Count() - 1].OutletDiameter;
                // Reached when the last row is at or below the inflow, for example an inflow equal
                // to the largest tabulated Discharge. No extrapolation past the table takes place.
                weirArea = regionDischarge[terrainIndex].List[regionDischarge[terrainIndex].List.Count() - 1].WeirArea;
            }

            // The outlet lookup uses the same table and the same clamping rules as the inlet,
            // keyed by PSD instead of inflow.
            int indexPSDSmall = regionDischarge[terrainIndex].List.FindLastIndex(x => x.Discharge <= PSD);
            // The PSD search is separate from the inflow search, so the inlet and outlet values
            // can come from different rows of the same table.
            int indexPSDBig = indexPSDSmall + 1;
            // This is the same test as for the inflow: interpolation needs both a row at or below
            // PSD and one after it.
            if (indexPSDSmall != -1 && indexPSDSmall != regionDischarge[terrainIndex].List.Count() - 1)
            {
                // Only OutletDiameter is read for the PSD. WeirArea was already set from the
                // inflow and is not touched again.
                outletDia = interpolateValue(regionDischarge[terrainIndex].List[indexPSDSmall].Discharge,
                                                 regionDischarge[terrainIndex].List[indexPSDSmall].OutletDiameter,
                                                 regionDischarge[terrainIndex].List[indexPSDBig].Discharge,
                                                 regionDischarge[terrainIndex].List[indexPSDBig].OutletDiameter,
                                                 PSD);
            }
            else if (indexPSDSmall == -1)
            {
                // A PSD below the smallest tabulated Discharge takes the first row's
                // OutletDiameter.
                outletDia = regionDischarge[terrainIndex].List[0].OutletDiameter;
            }
            else
            {
                // A PSD at or above the largest tabulated Discharge takes the last row's
                // OutletDiameter.
                outletDia = regionDischarge[terrainIndex].List[regionDischarge[terrainIndex].List.Count() - 1].OutletDiameter;
            }
        }

        /// <summary>
        /// Straight-line interpolation through (x1, y1) and (x2, y2). For example, (10, 2) and (20,
        /// 4) at x = 15 give 3. An x outside x1..x2 is extrapolated along the same line. When y1
        /// equals y2 it returns y1 without dividing, which covers a row paired with itself.
        /// </summary>
        private double interpolateValue(double x1, double y1,
                                        double x2, double y2, double x)
        {
            // The comparison is exact, so only identical y values skip the arithmetic. y values
            // that differ only by rounding still go through the formula, which gives nearly the
            // same result.
            if (y2 != y1)
            {
                // When y1 and y2 differ but x1 equals x2, difX is zero, and double division yields
                // infinity or NaN rather than throwing.
                double difX = x2 - x1; double difY = y2 - y1;
                // Extrapolation example: (10, 2) and (20, 4) at x = 25 give 2 + (15 / 10) × 2 = 5.
                return y1 + (((x - x1) / difX) * difY);
            }
            else
                return y1;
        }
    }
}
