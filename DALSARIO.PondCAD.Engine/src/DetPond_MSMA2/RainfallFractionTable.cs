/*
 * Holds fixed rainfall patterns per region: for each region a dictionary maps a storm duration key
 * to a RainfallFraction, which gives the number of time blocks and one fraction per block. The
 * static constructor fills every dictionary once, before any member of the class is used. GetTable
 * picks a dictionary by Region and falls back to the Brunei table for any value it does not test.
 * GetValue looks a duration up in that dictionary; when the key is absent, it returns the entry
 * for the nearer of the two neighbouring keys from ValuesInBetween.InBetween and reports the key
 * it used. All callers receive the same shared dictionaries, entries and arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    /// <summary>
    /// Has no instance state. Every table lives in a static field, so lookups need no setup call
    /// and all callers read the same data.
    /// </summary>
    public static class RainfallFractionTable
    {
        /// <summary>
        /// One entry for one duration: TimeIntervalCount is the number of blocks and Fractions
        /// holds one value per block. The internal setters mean only code in this assembly can
        /// assign them. The array's elements can still be written by anyone who reads Fractions.
        /// </summary>
        public sealed class RainfallFraction
        {
            /// <summary>
            /// In every 15.0 entry below this is 3 and Fractions has 3 values, and in the 60.0
            /// entries it is 12 with 12 values. Keep the two in step when adding rows.
            /// </summary>
            public int TimeIntervalCount { get; internal set; }
            /// <summary>
            /// In the rows checked here the values add to 1, for example 0.316 + 0.368 + 0.316 =
            /// 1.000 for the first 15.0 entry.
            /// </summary>
            public double[] Fractions { get; internal set; }
        }
        /// <summary>
        /// One dictionary per region, keyed by duration as a double. The trailing comments tag 60.0
        /// as 1 hour and 1440.0 as 24 hour, so the keys read as minutes.
        /// </summary>
        static Dictionary<double, RainfallFraction> tableTerengganuKelantan;
        static Dictionary<double, RainfallFraction> tableJohorNegeriSembilanMalaccaSelangorPahang;
        static Dictionary<double, RainfallFraction> tablePerakKedahPenangPerlis;
        static Dictionary<double, RainfallFraction> tableMountainousArea;
        static Dictionary<double, RainfallFraction> tableUrbanArea;
        static Dictionary<double, RainfallFraction> tableSouthernSarawak;
        /// <summary>
        /// Also the table GetTable returns for any Region value that none of its tests match.
        /// </summary>
        static Dictionary<double, RainfallFraction> tableBrunei;
        /// <summary>
        /// The nine tableSarawakRegion fields are returned for BorneoRegion1 to BorneoRegion9,
        /// matched by number.
        /// </summary>
        static Dictionary<double, RainfallFraction> tableSarawakRegion1;
        static Dictionary<double, RainfallFraction> tableSarawakRegion2;
        static Dictionary<double, RainfallFraction> tableSarawakRegion3;
        static Dictionary<double, RainfallFraction> tableSarawakRegion4;
        static Dictionary<double, RainfallFraction> tableSarawakRegion5;
        static Dictionary<double, RainfallFraction> tableSarawakRegion6;
        static Dictionary<double, RainfallFraction> tableSarawakRegion7;
        static Dictionary<double, RainfallFraction> tableSarawakRegion8;
        static Dictionary<double, RainfallFraction> tableSarawakRegion9;
        static void Verification(Dictionary<double, RainfallFraction> tableArea)
        {
            foreach (var item in tableArea)
            {
            }
        }
        static void Verification()
        {
            List<Dictionary<double, RainfallFraction>> tableRegion = new List<Dictionary<double, RainfallFraction>>() {
                 tableSarawakRegion1,
                 tableSarawakRegion2,
                 tableSarawakRegion3,
                 tableSarawakRegion4,
                 tableSarawakRegion5,
                 tableSarawakRegion6,
                 tableSarawakRegion7,
                 tableSarawakRegion8,
                 tableSarawakRegion9,
            };
            foreach (var item in tableRegion)
            {
                Verification(item);
            }
        }
        /// <summary>
        /// Tests the region against each known value in turn and returns on the first match. It
        /// hands back the live static dictionary, not a copy, so anything a caller adds, removes or
        /// replaces through the IDictionary changes every later lookup for every caller.
        /// </summary>
        public static IDictionary<double, RainfallFraction> GetTable(Region region)
        {
            Verification();
            if (region == Region.TerengganuKelantan)
                return tableTerengganuKelantan;
            if (region == Region.JohorNegeriSembilanMalaccaSelangorPahang)
                return tableJohorNegeriSembilanMalaccaSelangorPahang;
            if (region == Region.PerakKedahPenangPerlis)
                return tablePerakKedahPenangPerlis;
            if (region == Region.MountainousArea)
                return tableMountainousArea;
            // UrbanAreaKualaLumpur is the value that selects the field named tableUrbanArea.
            if (region == Region.UrbanAreaKualaLumpur)
                return tableUrbanArea;
            // Each BorneoRegion number selects the tableSarawakRegion field with the same number,
            // so BorneoRegion4 returns tableSarawakRegion4.
            if (region == Region.BorneoRegion1)
                return tableSarawakRegion1;
            if (region == Region.BorneoRegion2)
                return tableSarawakRegion2;
            if (region == Region.BorneoRegion3)
                return tableSarawakRegion3;
            if (region == Region.BorneoRegion4)
                return tableSarawakRegion4;
            if (region == Region.BorneoRegion5)
                return tableSarawakRegion5;
            if (region == Region.BorneoRegion6)
                return tableSarawakRegion6;
            if (region == Region.BorneoRegion7)
                return tableSarawakRegion7;
            if (region == Region.BorneoRegion8)
                return tableSarawakRegion8;
            if (region == Region.BorneoRegion9)
                return tableSarawakRegion9;
            // Reached for any Region value not tested above, including an integer cast to Region
            // that names no member. Such a value gets the Brunei table instead of an exception.
            return tableBrunei;//default
        }
        /// <summary>
        /// Returns the entry for key from the region's table, or the entry for a neighbouring key
        /// when there is no exact match. realkey reports which key supplied the result, so a caller
        /// can tell an exact hit from a substitution and read the duration actually used.
        /// </summary>
        public static RainfallFraction GetValue(double key, out double realkey, Region region)
        {
            // Resolved on every call, so the region may differ from call to call with no cached
            // state between calls.
            var table = GetTable(region);
            // Preset to the requested key so that an exact hit reports it unchanged. The two later
            // branches overwrite it.
            realkey = key;
            // This is an exact comparison on a double: 60.0 hits, but 59.999 goes through the
            // neighbour search below.
            if (table.ContainsKey(key))
            {
                return table[key];
            }
            double downKey, upKey;
            // InBetween receives all keys of the chosen table plus the requested key, and returns
            // the two candidate keys through downKey and upKey. Both must be keys of this table,
            // or the Dictionary indexers below throw KeyNotFoundException.
            ValuesInBetween.InBetween(table.Keys.ToArray(), key, out downKey, out upKey);
            // The strict less-than sends ties to upKey. With candidates 30 and 60, key 45 gives 15
            // against 15, so 60 is used; key 40 gives 10 against 20, so 30 is used.
            if (Math.Abs(downKey - key) < Math.Abs(upKey - key))
            {
                realkey = downKey;
                return table[downKey];
            }
            // Reached when upKey is nearer to key than downKey, or equally near.
            realkey = upKey;
            return table[upKey];
        }
        /// <summary>
        /// Same lookup as the overload above for callers that do not need to know which key was
        /// used; the substituted key is discarded.
        /// </summary>
        public static RainfallFraction GetValue(double key, Region region)
        {
            double real = 0;
            return GetValue(key, out real, region);
        }
        /// <summary>
        /// Runs once, before the first access to any static member, so GetTable never sees an
        /// unfilled field. Add throws ArgumentException on a repeated key. Thrown here, it becomes
        /// a TypeInitializationException and every later use of the class fails, so each key may
        /// appear only once per table.
        /// </summary>
        static RainfallFractionTable()
        {
            // A single local is reused. Each region gets a fresh dictionary, which is filled,
            // stored into its field and then replaced, so no two fields share a dictionary.
            var table = new Dictionary<double, RainfallFraction>();
            //--north east monsoon
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.316, 0.368, 0.316 } });//half hour
            // Key divided by TimeIntervalCount gives the block length: 30 / 6 = 5 minutes, the
            // same as 15 / 3 and 60 / 12. The six values here add to 1.000.
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.133, 0.193, 0.211, 0.202, 0.161, 0.100 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.060, 0.062, 0.084, 0.087, 0.097, 0.120, 0.115, 0.091, 0.087, 0.082, 0.061, 0.054 } });//1 hour
            // From 180 up the count stays at 12, so the blocks grow longer: 180 / 12 = 15, 360 /
            // 12 = 30 and 720 / 12 = 60 minutes.
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.060, 0.061, 0.071, 0.080, 0.110, 0.132, 0.120, 0.100, 0.078, 0.069, 0.060, 0.059 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.059, 0.067, 0.071, 0.082, 0.119, 0.130, 0.123, 0.086, 0.073, 0.069, 0.063, 0.057 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.070, 0.073, 0.083, 0.084, 0.097, 0.106, 0.099, 0.086, 0.084, 0.083, 0.070, 0.064 } });//12 hour
            // Here the count doubles to 24, which keeps 60-minute blocks: 1440 / 24 = 60. The
            // 2880.0 and 4320.0 rows also have 24 blocks, giving 120 and 180 minutes.
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.019, 0.022, 0.027, 0.036, 0.042, 0.044, 0.048, 0.049, 0.050, 0.056, 0.058, 0.068, 0.058, 0.057, 0.050, 0.050, 0.048, 0.046, 0.043, 0.039, 0.028, 0.025, 0.022, 0.016 } });//24 hour 
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.027, 0.028, 0.029, 0.033, 0.037, 0.040, 0.046, 0.048, 0.049, 0.054, 0.058, 0.065, 0.060, 0.055, 0.053, 0.048, 0.046, 0.044, 0.038, 0.034, 0.030, 0.029, 0.028, 0.019 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.021, 0.029, 0.030, 0.033, 0.037, 0.038, 0.042, 0.048, 0.053, 0.055, 0.058, 0.067, 0.059, 0.056, 0.053, 0.052, 0.047, 0.041, 0.038, 0.036, 0.033, 0.030, 0.022, 0.020 }//72 hour
            });
            // Stores the finished table before the local is pointed at a new dictionary; storing
            // after the reassignment would lose this table.
            tableTerengganuKelantan = table;
            // Uses the same nine keys and block counts as the table above, so a given duration
            // resolves to the same key in both regions.
            table = new Dictionary<double, RainfallFraction>();
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.255, 0.376, 0.370 } });//half hour>> MSMA2#
            // The six values add to 1.000: 0.124 + 0.130 + 0.365 + 0.152 + 0.126 + 0.103.
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.124, 0.130, 0.365, 0.152, 0.126, 0.103 } });//half hour >> MSMA2#
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.053, 0.059, 0.063, 0.087, 0.103, 0.153, 0.110, 0.088, 0.069, 0.060, 0.057, 0.046 } });//1 hour >> MSMA2
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.053, 0.061, 0.063, 0.080, 0.128, 0.151, 0.129, 0.097, 0.079, 0.062, 0.054, 0.042 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.044, 0.081, 0.083, 0.090, 0.106, 0.115, 0.114, 0.090, 0.085, 0.081, 0.074, 0.037 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.045, 0.048, 0.064, 0.106, 0.124, 0.146, 0.127, 0.116, 0.081, 0.056, 0.046, 0.041 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.022, 0.024, 0.029, 0.031, 0.032, 0.035, 0.039, 0.042, 0.050, 0.054, 0.065, 0.093, 0.083, 0.057, 0.052, 0.047, 0.040, 0.039, 0.033, 0.031, 0.029, 0.028, 0.024, 0.020 } });//24 hour >> MSMA2
            // These numbers match the 2880.0 row of the TerengganuKelantan table, but they sit in
            // a separate array, so editing one leaves the other unchanged.
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.027, 0.028, 0.029, 0.033, 0.037, 0.040, 0.046, 0.048, 0.049, 0.054, 0.058, 0.065, 0.060, 0.055, 0.053, 0.048, 0.046, 0.044, 0.038, 0.034, 0.030, 0.029, 0.028, 0.019 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.016, 0.023, 0.027, 0.033, 0.036, 0.043, 0.047, 0.049, 0.049, 0.051, 0.067, 0.079, 0.068, 0.057, 0.050, 0.049, 0.048, 0.043, 0.038, 0.035, 0.030, 0.024, 0.022, 0.016 } });//72 hour >> MSMA2#
            tableJohorNegeriSembilanMalaccaSelangorPahang = table;
            // Uses the same nine keys, from 15.0 to 4320.0, and the same block counts of 3, 6, 12
            // and 24.
            table = new Dictionary<double, RainfallFraction>();
            // The three values add to 1.000: 0.215 + 0.395 + 0.390.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.215, 0.395, 0.390 } });//half hour >> MSMA2#
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.158, 0.161, 0.210, 0.173, 0.158, 0.141 } });//half hour >> MSMA2#
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.068, 0.074, 0.077, 0.087, 0.099, 0.106, 0.104, 0.098, 0.078, 0.075, 0.072, 0.064 } });//1 hour >> 
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.060, 0.085, 0.086, 0.087, 0.100, 0.100, 0.100, 0.088, 0.087, 0.085, 0.063, 0.059 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.045, 0.070, 0.078, 0.099, 0.113, 0.129, 0.121, 0.099, 0.081, 0.076, 0.047, 0.041 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.040, 0.060, 0.066, 0.092, 0.114, 0.166, 0.119, 0.113, 0.081, 0.066, 0.046, 0.036 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.027, 0.031, 0.033, 0.034, 0.035, 0.036, 0.039, 0.042, 0.044, 0.053, 0.056, 0.080, 0.076, 0.055, 0.048, 0.044, 0.041, 0.039, 0.036, 0.034, 0.033, 0.032, 0.031, 0.023 } });//24 hour >> MSMA2#
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.015, 0.020, 0.026, 0.028, 0.038, 0.039, 0.045, 0.046, 0.052, 0.057, 0.069, 0.086, 0.073, 0.060, 0.056, 0.046, 0.045, 0.044, 0.039, 0.035, 0.028, 0.021, 0.017, 0.014 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.021, 0.023, 0.024, 0.025, 0.028, 0.031, 0.044, 0.049, 0.058, 0.063, 0.074, 0.081, 0.078, 0.070, 0.058, 0.050, 0.044, 0.044, 0.030, 0.026, 0.025, 0.024, 0.022, 0.008 } });//72 hour >> MSMA2#
            tablePerakKedahPenangPerlis = table;
            // Uses the same key set. The largest single fractions sit in the middle blocks of each
            // row, for example 0.677 of 3 blocks here and 0.390 of 12 blocks at 360.0.
            table = new Dictionary<double, RainfallFraction>();
            // The three values add to 1.000: 0.146 + 0.677 + 0.177.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.146, 0.677, 0.177 } });//half hour >> MSMA2#
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.117, 0.130, 0.374, 0.152, 0.121, 0.107 } });//half hour >> MSMA2#
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.028, 0.052, 0.064, 0.073, 0.106, 0.280, 0.119, 0.079, 0.066, 0.058, 0.042, 0.028 } });//1 hour >> MSMA2#
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.019, 0.019, 0.055, 0.098, 0.164, 0.197, 0.169, 0.132, 0.095, 0.027, 0.019, 0.006 } });//3 hour >> MSMA2#
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.019, 0.040, 0.045, 0.060, 0.082, 0.390, 0.171, 0.062, 0.054, 0.041, 0.020, 0.016 } });//6 hour >> MSMA2#
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.041, 0.052, 0.056, 0.059, 0.120, 0.253, 0.157, 0.065, 0.058, 0.052, 0.048, 0.038 } });//12 hour >> MSMA2#
            // Zero fractions are ordinary values: the first and last of the 24 blocks in this row
            // hold 0.000.
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.000, 0.002, 0.007, 0.009, 0.023, 0.026, 0.027, 0.040, 0.049, 0.055, 0.112, 0.227, 0.142, 0.060, 0.050, 0.048, 0.034, 0.027, 0.026, 0.023, 0.008, 0.007, 0.001, 0.000 } });//24 hour >> MSMA2#
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.002, 0.007, 0.018, 0.024, 0.027, 0.033, 0.037, 0.043, 0.053, 0.062, 0.080, 0.204, 0.081, 0.066, 0.057, 0.047, 0.037, 0.036, 0.031, 0.026, 0.018, 0.007, 0.003, 0.000 } });//48 hour >> MSMA2#
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.005, 0.006, 0.011, 0.014, 0.018, 0.027, 0.028, 0.035, 0.056, 0.065, 0.116, 0.171, 0.127, 0.096, 0.060, 0.039, 0.034, 0.028, 0.023, 0.016, 0.011, 0.009, 0.005, 0.000 } });//72 hour >> MSMA2#
            tableMountainousArea = table;
            // Uses the same nine keys. Its 720.0 to 4320.0 rows hold the same numbers as the
            // BorneoRegion1 table, in separate arrays.
            table = new Dictionary<double, RainfallFraction>();
            // The three values add to 1.000: 0.184 + 0.448 + 0.368.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.184, 0.448, 0.368 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.097, 0.161, 0.400, 0.164, 0.106, 0.072 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.056, 0.061, 0.065, 0.096, 0.106, 0.164, 0.108, 0.103, 0.068, 0.065, 0.058, 0.050 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.048, 0.060, 0.078, 0.095, 0.097, 0.175, 0.116, 0.096, 0.093, 0.062, 0.050, 0.030 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.033, 0.045, 0.092, 0.096, 0.107, 0.161, 0.118, 0.102, 0.096, 0.091, 0.037, 0.023 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.003, 0.051, 0.074, 0.086, 0.140, 0.206, 0.180, 0.107, 0.081, 0.064, 0.007, 0.003 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.003, 0.011, 0.015, 0.021, 0.025, 0.032, 0.047, 0.052, 0.055, 0.076, 0.087, 0.103, 0.091, 0.080, 0.075, 0.054, 0.048, 0.035, 0.027, 0.023, 0.017, 0.012, 0.009, 0.002 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.001, 0.011, 0.015, 0.018, 0.024, 0.027, 0.031, 0.033, 0.041, 0.068, 0.129, 0.142, 0.132, 0.096, 0.053, 0.036, 0.033, 0.030, 0.026, 0.020, 0.017, 0.012, 0.004, 0.001 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.006, 0.014, 0.019, 0.023, 0.027, 0.040, 0.049, 0.050, 0.054, 0.067, 0.072, 0.110, 0.087, 0.070, 0.060, 0.052, 0.050, 0.047, 0.031, 0.025, 0.022, 0.014, 0.009, 0.003 } });//72 hour
            tableUrbanArea = table;
            // This key set differs from the other tables: it starts at 10.0, adds 120.0 and stops
            // at 360.0. Block lengths vary by row: 10 / 2 = 5, 120 / 8 = 15, 180 / 6 = 30 and 360
            // / 6 = 60 minutes.
            table = new Dictionary<double, RainfallFraction>();
            table.Add(10.0, new RainfallFraction() { TimeIntervalCount = 2, Fractions = new double[] { 0.529, 0.471 } });//Sep 2013
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.266, 0.496, 0.139 } });//Sep 2013
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.090, 0.234, 0.260, 0.207, 0.147, 0.063 } });//Sep 2013
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.026, 0.064, 0.100, 0.121, 0.146, 0.133, 0.143, 0.110, 0.071, 0.044, 0.026, 0.014 } });//Sep 2013
            // Has 8 blocks, fewer than the 12 blocks of the 60.0 row above it, so the block count
            // does not rise with the key in this table.
            table.Add(120.0, new RainfallFraction() { TimeIntervalCount = 8, Fractions = new double[] { 0.103, 0.240, 0.206, 0.200, 0.129, 0.069, 0.037, 0.021 } });//Sep 2013
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.230, 0.290, 0.204, 0.143, 0.086, 0.047 } });//Sep 2013
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.276, 0.214, 0.184, 0.174, 0.091, 0.060 } });//Sep 2013
            tableSouthernSarawak = table;
            // The smallest key here is 180.0 and there is no 2880.0 key, so shorter or in-between
            // durations miss the exact lookup and go through the neighbour search. Because
            // GetTable falls back to this table, unmatched regions get these keys too.
            table = new Dictionary<double, RainfallFraction>();
            // The three values add to 1.000: 0.273 + 0.542 + 0.185.
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.273, 0.542, 0.185 } });//SID4.43#
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.158, 0.282, 0.278, 0.161, 0.083, 0.038 } });//SID4.44#
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.125, 0.081, 0.092, 0.182, 0.168, 0.120, 0.085, 0.071, 0.025, 0.011, 0.021, 0.019 } });//SID4.45#
            // 1440 / 8 gives 180-minute blocks. The 4320.0 row below has 3 blocks, giving 4320 / 3
            // = 1440 minutes each.
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 8, Fractions = new double[] { 0.277, 0.239, 0.169, 0.134, 0.039, 0.035, 0.048, 0.059 } });//SID4.46#
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.298, 0.387, 0.315 } });//SID4.47#
            tableBrunei = table;

            // Returned for BorneoRegion1. Its rows from 720.0 to 4320.0 carry the same values as
            // the urban table's rows, each in its own array, so changing one table leaves the
            // other as it is.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion1
            // The three values add to 1.000: 0.288 + 0.401 + 0.311.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.288, 0.401, 0.311 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.147, 0.161, 0.170, 0.200, 0.164, 0.158 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.049, 0.071, 0.083, 0.089, 0.092, 0.099, 0.101, 0.096, 0.090, 0.084, 0.077, 0.069 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.039, 0.059, 0.076, 0.095, 0.105, 0.112, 0.116, 0.108, 0.099, 0.089, 0.062, 0.040 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.035, 0.049, 0.077, 0.088, 0.108, 0.114, 0.119, 0.111, 0.098, 0.084, 0.075, 0.042 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.003, 0.051, 0.074, 0.086, 0.140, 0.206, 0.180, 0.107, 0.081, 0.064, 0.007, 0.003 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.003, 0.011, 0.015, 0.021, 0.025, 0.032, 0.047, 0.052, 0.055, 0.076, 0.087, 0.103, 0.091, 0.080, 0.075, 0.054, 0.048, 0.035, 0.027, 0.023, 0.017, 0.012, 0.009, 0.002 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.001, 0.011, 0.015, 0.018, 0.024, 0.027, 0.031, 0.033, 0.041, 0.068, 0.129, 0.142, 0.132, 0.096, 0.053, 0.036, 0.033, 0.030, 0.026, 0.020, 0.017, 0.012, 0.004, 0.001 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.006, 0.014, 0.019, 0.023, 0.027, 0.040, 0.049, 0.050, 0.054, 0.067, 0.072, 0.110, 0.087, 0.070, 0.060, 0.052, 0.050, 0.047, 0.031, 0.025, 0.022, 0.014, 0.009, 0.003 } });//72 hour
            tableSarawakRegion1 = table;


            // Returned for BorneoRegion2. It uses the same nine keys and block counts as the
            // peninsular tables, so a duration picks the same key here as there.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion2
            // The three values add to 1.000: 0.321 + 0.354 + 0.325.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.321, 0.354, 0.325 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.136, 0.168, 0.179, 0.183, 0.178, 0.156 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.053, 0.072, 0.082, 0.086, 0.095, 0.098, 0.098, 0.096, 0.093, 0.084, 0.076, 0.067 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.046, 0.063, 0.075, 0.089, 0.103, 0.108, 0.108, 0.104, 0.099, 0.087, 0.069, 0.049 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.056, 0.069, 0.082, 0.088, 0.091, 0.097, 0.102, 0.092, 0.091, 0.087, 0.081, 0.064 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.039, 0.074, 0.085, 0.089, 0.095, 0.100, 0.103, 0.100, 0.092, 0.086, 0.078, 0.059 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.029, 0.029, 0.033, 0.034, 0.038, 0.039, 0.043, 0.047, 0.048, 0.048, 0.050, 0.054, 0.059, 0.050, 0.048, 0.048, 0.047, 0.045, 0.043, 0.038, 0.036, 0.033, 0.032, 0.029 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.030, 0.031, 0.033, 0.034, 0.036, 0.037, 0.043, 0.044, 0.047, 0.048, 0.051, 0.059, 0.064, 0.051, 0.048, 0.047, 0.044, 0.044, 0.040, 0.037, 0.035, 0.034, 0.032, 0.031 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.026, 0.031, 0.033, 0.036, 0.039, 0.040, 0.041, 0.042, 0.046, 0.049, 0.052, 0.054, 0.058, 0.053, 0.050, 0.048, 0.045, 0.042, 0.041, 0.039, 0.039, 0.036, 0.033, 0.027 } });//72 hour
            tableSarawakRegion2 = table;

            // Returned for BorneoRegion3. It has the same keys and counts; in its 24-block rows
            // the largest fraction sits in block 13, for example 0.211 at 1440.0.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion3
            // The three values add to 1.000: 0.324 + 0.351 + 0.325.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.324, 0.351, 0.325 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.136, 0.169, 0.181, 0.184, 0.173, 0.157 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.052, 0.067, 0.081, 0.091, 0.093, 0.102, 0.105, 0.097, 0.091, 0.086, 0.076, 0.059 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.037, 0.049, 0.074, 0.089, 0.107, 0.117, 0.129, 0.116, 0.090, 0.088, 0.063, 0.041 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.023, 0.041, 0.066, 0.075, 0.110, 0.148, 0.168, 0.143, 0.076, 0.067, 0.050, 0.033 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.013, 0.024, 0.048, 0.081, 0.113, 0.150, 0.206, 0.138, 0.108, 0.057, 0.046, 0.016 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.005, 0.012, 0.014, 0.017, 0.021, 0.027, 0.030, 0.037, 0.041, 0.048, 0.051, 0.135, 0.211, 0.080, 0.051, 0.043, 0.038, 0.032, 0.028, 0.021, 0.018, 0.016, 0.013, 0.011 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.009, 0.012, 0.015, 0.020, 0.022, 0.026, 0.036, 0.047, 0.050, 0.062, 0.064, 0.077, 0.175, 0.065, 0.062, 0.055, 0.047, 0.041, 0.029, 0.025, 0.020, 0.016, 0.014, 0.011 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.007, 0.010, 0.019, 0.021, 0.024, 0.033, 0.037, 0.041, 0.044, 0.056, 0.073, 0.080, 0.170, 0.076, 0.064, 0.045, 0.043, 0.038, 0.034, 0.024, 0.022, 0.021, 0.010, 0.008 } });//72 hour
            tableSarawakRegion3 = table;

            // Returned for BorneoRegion4, with the same nine keys and block counts as the other
            // Borneo tables.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion4
            // The three values add to 1.000: 0.293 + 0.354 + 0.353.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.293, 0.354, 0.353 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.137, 0.162, 0.184, 0.186, 0.169, 0.162 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.048, 0.060, 0.076, 0.087, 0.104, 0.106, 0.109, 0.104, 0.103, 0.087, 0.065, 0.051 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.029, 0.049, 0.073, 0.098, 0.109, 0.123, 0.130, 0.113, 0.108, 0.075, 0.062, 0.031 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.057, 0.069, 0.076, 0.080, 0.099, 0.113, 0.116, 0.099, 0.080, 0.076, 0.074, 0.061 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.041, 0.068, 0.078, 0.081, 0.087, 0.132, 0.133, 0.088, 0.081, 0.079, 0.070, 0.062 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.025, 0.028, 0.034, 0.036, 0.037, 0.039, 0.041, 0.045, 0.048, 0.050, 0.051, 0.058, 0.058, 0.053, 0.050, 0.048, 0.046, 0.044, 0.040, 0.039, 0.037, 0.034, 0.033, 0.026 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.017, 0.021, 0.027, 0.030, 0.034, 0.038, 0.043, 0.045, 0.047, 0.049, 0.058, 0.075, 0.080, 0.067, 0.051, 0.048, 0.046, 0.044, 0.041, 0.037, 0.030, 0.029, 0.025, 0.018 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.016, 0.022, 0.028, 0.031, 0.036, 0.040, 0.042, 0.046, 0.048, 0.049, 0.057, 0.068, 0.078, 0.059, 0.055, 0.049, 0.048, 0.042, 0.041, 0.039, 0.035, 0.028, 0.024, 0.019 } });//72 hour
            tableSarawakRegion4 = table;

            // Returned for BorneoRegion5, with the same nine keys and block counts.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion5
            // The three values add to 1.000: 0.287 + 0.391 + 0.322.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.287, 0.391, 0.322 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.156, 0.154, 0.171, 0.178, 0.170, 0.161 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.053, 0.068, 0.075, 0.085, 0.097, 0.107, 0.108, 0.099, 0.091, 0.084, 0.069, 0.064 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.043, 0.060, 0.083, 0.086, 0.097, 0.108, 0.114, 0.103, 0.094, 0.083, 0.078, 0.051 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.042, 0.057, 0.078, 0.090, 0.102, 0.106, 0.122, 0.105, 0.095, 0.085, 0.069, 0.049 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.029, 0.054, 0.069, 0.091, 0.101, 0.115, 0.154, 0.107, 0.093, 0.090, 0.055, 0.042 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.010, 0.017, 0.025, 0.025, 0.030, 0.035, 0.046, 0.050, 0.058, 0.058, 0.062, 0.069, 0.069, 0.064, 0.060, 0.058, 0.052, 0.049, 0.043, 0.034, 0.028, 0.025, 0.019, 0.014 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.012, 0.019, 0.028, 0.029, 0.029, 0.030, 0.033, 0.033, 0.044, 0.056, 0.080, 0.089, 0.092, 0.082, 0.070, 0.046, 0.039, 0.033, 0.032, 0.029, 0.029, 0.028, 0.024, 0.014 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.015, 0.020, 0.021, 0.023, 0.029, 0.032, 0.038, 0.046, 0.049, 0.052, 0.066, 0.086, 0.103, 0.076, 0.058, 0.050, 0.047, 0.042, 0.035, 0.031, 0.025, 0.021, 0.020, 0.015 } });//72 hour
            tableSarawakRegion5 = table;

            // Returned for BorneoRegion6, with the same nine keys and block counts.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion6
            // The three values add to 1.000: 0.325 + 0.349 + 0.326.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.325, 0.349, 0.326 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.143, 0.162, 0.188, 0.196, 0.163, 0.148 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.056, 0.069, 0.080, 0.085, 0.096, 0.101, 0.104, 0.098, 0.092, 0.085, 0.072, 0.062 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.034, 0.055, 0.076, 0.098, 0.105, 0.113, 0.121, 0.105, 0.100, 0.082, 0.068, 0.043 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.024, 0.039, 0.062, 0.089, 0.109, 0.137, 0.140, 0.127, 0.106, 0.083, 0.051, 0.033 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.019, 0.038, 0.054, 0.076, 0.124, 0.151, 0.153, 0.148, 0.095, 0.055, 0.049, 0.038 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.016, 0.023, 0.024, 0.027, 0.030, 0.031, 0.035, 0.037, 0.037, 0.053, 0.069, 0.089, 0.123, 0.077, 0.054, 0.042, 0.037, 0.037, 0.031, 0.031, 0.029, 0.027, 0.023, 0.018 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.019, 0.020, 0.022, 0.027, 0.028, 0.030, 0.033, 0.039, 0.042, 0.044, 0.059, 0.111, 0.144, 0.060, 0.046, 0.043, 0.042, 0.037, 0.032, 0.030, 0.027, 0.023, 0.022, 0.020 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.012, 0.018, 0.032, 0.034, 0.035, 0.038, 0.039, 0.041, 0.045, 0.046, 0.046, 0.062, 0.139, 0.061, 0.046, 0.045, 0.043, 0.041, 0.038, 0.038, 0.034, 0.032, 0.021, 0.014 } });//72 hour
            tableSarawakRegion6 = table;

            // Returned for BorneoRegion7, with the same nine keys and block counts.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion7
            // The three values add to 1.000: 0.322 + 0.341 + 0.337.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.322, 0.341, 0.337 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.136, 0.164, 0.184, 0.188, 0.173, 0.155 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.051, 0.060, 0.079, 0.086, 0.101, 0.104, 0.104, 0.103, 0.095, 0.086, 0.073, 0.058 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.022, 0.040, 0.074, 0.100, 0.115, 0.125, 0.128, 0.120, 0.106, 0.084, 0.057, 0.029 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.029, 0.044, 0.055, 0.081, 0.116, 0.140, 0.154, 0.137, 0.091, 0.067, 0.046, 0.040 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.014, 0.044, 0.050, 0.084, 0.103, 0.159, 0.193, 0.129, 0.087, 0.066, 0.046, 0.025 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.014, 0.025, 0.029, 0.033, 0.035, 0.036, 0.037, 0.039, 0.040, 0.042, 0.050, 0.081, 0.110, 0.072, 0.050, 0.042, 0.040, 0.038, 0.036, 0.035, 0.034, 0.032, 0.028, 0.022 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.026, 0.028, 0.030, 0.030, 0.032, 0.033, 0.035, 0.038, 0.042, 0.042, 0.045, 0.064, 0.165, 0.045, 0.043, 0.042, 0.041, 0.036, 0.033, 0.032, 0.031, 0.030, 0.030, 0.027 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.028, 0.031, 0.032, 0.033, 0.036, 0.037, 0.039, 0.039, 0.043, 0.044, 0.050, 0.053, 0.109, 0.050, 0.046, 0.044, 0.043, 0.039, 0.038, 0.037, 0.034, 0.033, 0.031, 0.031 } });//72 hour
            tableSarawakRegion7 = table;

            // Returned for BorneoRegion8, with the same nine keys and block counts.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion8
            // The three values add to 1.000: 0.302 + 0.384 + 0.314.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.302, 0.384, 0.314 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.152, 0.166, 0.172, 0.181, 0.170, 0.156 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.058, 0.075, 0.079, 0.084, 0.092, 0.102, 0.105, 0.094, 0.087, 0.080, 0.077, 0.067 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.052, 0.069, 0.080, 0.090, 0.096, 0.107, 0.109, 0.097, 0.093, 0.080, 0.070, 0.057 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.056, 0.071, 0.079, 0.089, 0.092, 0.103, 0.103, 0.096, 0.091, 0.089, 0.072, 0.059 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.044, 0.062, 0.081, 0.088, 0.093, 0.110, 0.116, 0.095, 0.091, 0.088, 0.070, 0.062 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.026, 0.029, 0.032, 0.036, 0.037, 0.041, 0.045, 0.045, 0.046, 0.050, 0.051, 0.055, 0.058, 0.051, 0.051, 0.049, 0.045, 0.045, 0.042, 0.038, 0.037, 0.034, 0.030, 0.027 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.029, 0.033, 0.033, 0.034, 0.039, 0.041, 0.044, 0.045, 0.047, 0.047, 0.050, 0.052, 0.055, 0.051, 0.049, 0.047, 0.047, 0.044, 0.042, 0.040, 0.035, 0.034, 0.033, 0.029 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.024, 0.027, 0.031, 0.033, 0.034, 0.041, 0.045, 0.046, 0.049, 0.050, 0.053, 0.058, 0.050, 0.057, 0.052, 0.050, 0.048, 0.046, 0.042, 0.038, 0.033, 0.032, 0.028, 0.024 } });//72 hour
            tableSarawakRegion8 = table;

            // Returned for BorneoRegion9. It is the last table built, using the same nine keys and
            // block counts.
            table = new Dictionary<double, RainfallFraction>();//BorneoRegion9
            // The three values add to 1.000: 0.296 + 0.355 + 0.349.
            table.Add(15.0, new RainfallFraction() { TimeIntervalCount = 3, Fractions = new double[] { 0.296, 0.355, 0.349 } });//half hour
            table.Add(30.0, new RainfallFraction() { TimeIntervalCount = 6, Fractions = new double[] { 0.147, 0.167, 0.175, 0.175, 0.170, 0.166 } });//half hour 
            table.Add(60.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.052, 0.074, 0.083, 0.086, 0.092, 0.098, 0.101, 0.093, 0.087, 0.085, 0.082, 0.067 } });//1 hour
            table.Add(180.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.037, 0.050, 0.067, 0.086, 0.111, 0.120, 0.131, 0.113, 0.107, 0.079, 0.060, 0.039 } });//3 hour
            table.Add(360.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.024, 0.049, 0.068, 0.084, 0.113, 0.128, 0.144, 0.115, 0.100, 0.082, 0.060, 0.033 } });//6 hour
            table.Add(720.0, new RainfallFraction() { TimeIntervalCount = 12, Fractions = new double[] { 0.037, 0.062, 0.076, 0.077, 0.091, 0.140, 0.149, 0.092, 0.079, 0.077, 0.066, 0.054 } });//12 hour
            table.Add(1440.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.012, 0.027, 0.029, 0.031, 0.033, 0.033, 0.037, 0.041, 0.043, 0.049, 0.056, 0.072, 0.110, 0.063, 0.054, 0.046, 0.042, 0.040, 0.035, 0.033, 0.032, 0.030, 0.028, 0.024 } });//24 hour
            table.Add(2880.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.015, 0.023, 0.032, 0.033, 0.036, 0.038, 0.040, 0.043, 0.046, 0.049, 0.057, 0.058, 0.102, 0.058, 0.050, 0.046, 0.043, 0.040, 0.038, 0.037, 0.035, 0.033, 0.030, 0.018 } });//48 hour 
            table.Add(4320.0, new RainfallFraction() { TimeIntervalCount = 24, Fractions = new double[] { 0.018, 0.022, 0.025, 0.028, 0.032, 0.036, 0.037, 0.041, 0.042, 0.049, 0.056, 0.075, 0.117, 0.075, 0.051, 0.045, 0.042, 0.037, 0.037, 0.033, 0.030, 0.028, 0.023, 0.021 } });//72 hour
            // After this assignment every field that GetTable can return holds a filled
            // dictionary, so no lookup sees null.
            tableSarawakRegion9 = table;


        }
    }
}
