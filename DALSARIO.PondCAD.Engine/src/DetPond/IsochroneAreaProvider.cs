/*
 * Keeps one array of isochrone slice areas for each duration in
 * InflowHydrograph.StdDurationValues, and each array should add up to CatchmentArea. Both
 * constructors run CreateDefault, which splits the area evenly using the slice count from
 * ValuePredictorHelper.SuggestTimeInterval. SetIsochrone can then replace arrays only for
 * durations already present, and Validate checks every sum against CatchmentArea. The table
 * round-trips through a versioned binary layout in Serialize and Deserialize.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class IsochroneAreaProvider : IMESSerialize, IMESCopy<IsochroneAreaProvider>
    {
        #region Errors

        /// <summary>
        /// Describes one validation problem; Validate fills AffectedDuration with the table key and
        /// sets AffectedIndex to 0.
        /// </summary>
        public sealed class IsochroneErrorReason
        {
            /// <summary>
            /// Shared instance with an empty message, a duration of 0 and an index of -1.
            /// </summary>
            public static readonly IsochroneErrorReason Empty = new IsochroneErrorReason();

            public double AffectedDuration { get; }

            public string Message { get; } = string.Empty;

            public int AffectedIndex { get; } = -1;

            IsochroneErrorReason()
            {
            }

            public IsochroneErrorReason(string errorMsg)
            {
                Message = errorMsg;
            }

            public IsochroneErrorReason(string errorMsg, double key, int index) : this(errorMsg)
            {
                AffectedDuration = key;
                AffectedIndex = index;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both constructors overwrite this through CreateDefault, and Deserialize replaces it from
        /// the stream.
        /// </summary>
        public double CatchmentArea { get; private set; } = 10;

        #endregion

        /// <summary>
        /// Maps each duration key to its slice areas; the key set fixes which durations
        /// SetIsochrone accepts.
        /// </summary>
        private Dictionary<double, double[]> table = new Dictionary<double, double[]>();

        #region Constructor
        
        public IsochroneAreaProvider()
        {
            CreateDefault(10);
        }

        public IsochroneAreaProvider(double catchmentArea)
        {
            CreateDefault(catchmentArea);
        }

        #endregion
        
        #region Behaviours
        
        public void CreateDefault(double catchmentArea)
        {
            CatchmentArea = catchmentArea;
            table.Clear();

            int intervalCount;
            double timeInterval;

            foreach (double tc in InflowHydrograph.StdDurationValues)
            {
                ValuePredictorHelper.SuggestTimeInterval(tc, out intervalCount, out timeInterval);
                var arr = new double[intervalCount];
                // Example: a catchment of 10 with a count of 3 gives 3.333... for every slice
                // except the last.
                var area = catchmentArea / intervalCount;
                for (int i = 0; i < intervalCount - 1; i++)
                {
                    arr[i] = area;
                }

                // The last slice takes the remainder, so the sum equals the catchment area despite
                // rounding; with one slice the loop is skipped and that slice gets the whole area.
                // A count of 0 leaves arr empty, and this index then throws.
                arr[intervalCount - 1] = catchmentArea - arr.Sum();
                table.Add(tc, arr);
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so writes through it change the table
        /// without any check.
        /// </summary>
        public double[] GetIsochrone(double key)
        {
            if (!table.ContainsKey(key))
            {
                throw new IsochroneDurationNotFoundException();
            }

            return table[key];
        }

        /// <summary>
        /// Stores a copy of areas, so later changes to the caller's array do not reach the table;
        /// length and sum are not checked here.
        /// </summary>
        public void SetIsochrone(double key, double[] areas)
        {
            if (!table.ContainsKey(key))
            {
                throw new IsochroneDurationNotFoundException("Isochrone only supports limited set of duration.");
            }

            table[key] = (double[])areas.Clone();
        }

        /// <summary>
        /// Yields the live entries lazily; changing the table while enumerating makes the
        /// Dictionary throw.
        /// </summary>
        public IEnumerable<KeyValuePair<double, double[]>> GetEnumerator()
        {
            foreach (var item in table)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Returns true when every array sums to CatchmentArea within tolerance. On success message
        /// stays null; otherwise it holds one reason per failing duration.
        /// </summary>
        public bool Validate(out IList<IsochroneErrorReason> message)
        {
            message = null;
            var list = new List<IsochroneErrorReason>();
            foreach (var item in table)
            {
                var catchArea = item.Value.Sum();
                // Allow for the rounding that entering and summing the slices can introduce,
                // bounded by the slice count and the double precision unit round-off.
                var tolerance = (item.Value.Length + 1) * Math.Pow(2, -52) *
                                (item.Value.Sum(v => Math.Abs(v)) + Math.Abs(CatchmentArea));
                // Example: 3 slices of 3.333... against a catchment of 10 give a tolerance of 4 *
                // 2^-52 * 20, about 1.8e-14. The negated <= also flags a NaN sum, because every
                // comparison with NaN is false.
                if (!(Math.Abs(catchArea - CatchmentArea) <= tolerance))
                {
                    list.Add(new IsochroneErrorReason("Area {" + catchArea.ToString("N2") + ") does not tally with Total Catchment Area.",
                                                      item.Key,
                                                      0));
                }
            }

            if (list.Count > 0)
            {
                message = list;
            }

            return list.Count == 0;
        }

        #endregion

        /// <summary>
        /// Layout: int version, catchment area and entry count, then for each entry the key, the
        /// array length and its values.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;

            writer.Write(version);
            writer.Write(CatchmentArea); //total catchment area
            writer.Write(table.Count);

            foreach (KeyValuePair<double, double[]> kvp in table)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value.Length);

                foreach (var value in kvp.Value)
                {
                    writer.Write(value);
                }
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();

            // Only version 1 is read. Any other version consumes just the version number and
            // leaves the object unchanged, and duplicate keys in the stream make table.Add throw.
            switch (version)
            {
                case 1:
                    CatchmentArea = reader.ReadDouble(); //total catchment area
                    table.Clear();
                    var count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        double key = reader.ReadDouble();
                        int length = reader.ReadInt32();
                        var array = new double[length];
                        for (int j = 0; j < length; j++)
                        {
                            array[j] = reader.ReadDouble();
                        }

                        table.Add(key, array);
                    }

                    break;
            }
        }
                
        /// <summary>
        /// CopyTo passes this as the source to Copy.CopyObject; CopyFrom below swaps the roles.
        /// </summary>
        public void CopyTo(IsochroneAreaProvider target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IsochroneAreaProvider source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
