/*
 * Supplies runoff-coefficient lookup tables and a harvested-rainfall formula, and sizes a
 * rainwater tank from each month's surplus or deficit against a fixed monthly demand. A caller
 * sets EstimatedMonthlyWaterDemand, then passes per-month harvested rainfall to
 * CalcRequiredTankStorage. That method derives WaterDemandDifference and simulates the year once
 * per starting month, keeping each simulated row in tankStorageArray. RequiredTankStorage is the
 * highest level found in any row, and NumberOfEmptyTank and GetIteratedArray read those rows
 * afterwards. Serialize and Deserialize write and read the demand, the result, the differences and
 * the rows in one fixed order.
 */
using System;
using System.Linq;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.RWH
{
    public static class RoofSurfaceRunoffCoefficient
    {
        /// <summary>
        /// Keys must match exactly, spelling and case included, because the dictionary uses the
        /// default string comparer. GetTable hands out this same instance, so edits made through it
        /// change what GetNames and GetValue return for every caller.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, double> table = new System.Collections.Generic.Dictionary<string, double>
        {
            { "Pitch Metal", 1.0 },
            { "Concerete/Asphalt", 0.9 },
            { "Flat Tar/Gravel", 0.85 },
            { "Other Materials", 0.75 }
        };

        public static System.Collections.Generic.IDictionary<string, double> GetTable() => table;

        public static string[] GetNames() => table.Keys.ToArray();

        public static double GetValue(string key)
        {
            // An unknown name yields 0 rather than an exception, so a misspelt material gives zero
            // runoff. A null key makes ContainsKey throw ArgumentNullException.
            if (table.ContainsKey(key))
            {
                return table[key];
            }
            return 0;
        }
    }

    public sealed class ImperviousPavementRunoffCoefficient
    {
        public string Pavement { get; set; }

        public string Range { get; set; }

        /// <summary>
        /// A fresh list is built on every call, and Range is free text, not parsed numbers.
        /// </summary>
        public static System.Collections.Generic.List<ImperviousPavementRunoffCoefficient> GetList()
        {
            return new System.Collections.Generic.List<ImperviousPavementRunoffCoefficient>
            {
                new ImperviousPavementRunoffCoefficient{ Pavement = "Concerete/Asphalt", Range="0.70 to 0.95" },
                new ImperviousPavementRunoffCoefficient{ Pavement = "Brick", Range="0.70 to 0.85" }
            };
        }
    }

    public sealed class LandscapeRunoffCoefficient
    {
        public string LandscapeSurface { get; set; }

        public string Range { get; set; }

        public static System.Collections.Generic.List<LandscapeRunoffCoefficient> GetList()
        {
            // Several rows have an empty Range, and the names "Flat (2% or less)" and "Average (2%
            // to 7%)" each occur twice, so a row can be told apart only by its position in the
            // list.
            return new System.Collections.Generic.List<LandscapeRunoffCoefficient>
            {
                new LandscapeRunoffCoefficient{ LandscapeSurface="Gravel", Range="0.25 to 0.70"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Soil", Range=""},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Flat (2% or less), bare", Range="0.20 to 0.75"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Flat (2% or less), with vegetation", Range="0.10 to 0.60"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Lawns, Sandy Soil", Range=""},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Flat (2% or less)", Range="0.05 to 0.10"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Average (2% to 7%)", Range="0.10 to 0.15"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Lawns, Heavy Soil", Range=""},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Flat (2% or less)", Range="0.13 to 0.17"},
                new LandscapeRunoffCoefficient{ LandscapeSurface="Average (2% to 7%)", Range="0.18 to 0.22"}
            };
        }
    }

    public sealed class HarvestedRainfallCalculator
    {
        public double CalcAverageHarvestedRainfall(double Pt, double A, double C)
        {
            // For example, Pt = 200, A = 100 and C = 0.9 give 200 × 100 × 0.9 / 1000 = 18.
            return Pt * A * C / 1000;
        }
    }

    public abstract class RWHTankStorageCalculator : IMESSerialize
    {
        public abstract void CalcRequiredTankStorage(double[] harvestedRainfallDataSum);

        public double EstimatedMonthlyWaterDemand { get; set; }

        public double RequiredTankStorage { get; set; }

        public abstract void Serialize(System.IO.BinaryWriter writer);

        public abstract void Deserialize(System.IO.BinaryReader reader);
    }

    public class RWHTankStorageCalculatorEnough : RWHTankStorageCalculator
    {
        public RWHTankStorageCalculatorEnough()
        {
            this.Increment = 0.25;
        }

        public RWHTankStorageCalculatorEnough(double increment)
        {
            this.Increment = increment;
        }

        /// <summary>
        /// Any value of zero or less is replaced by 0.25 when CalcRequiredTankStorage runs.
        /// Serialize does not write Increment, so a deserialized object keeps whatever its
        /// constructor set.
        /// </summary>
        public double Increment { get; set; }

        public double[] WaterDemandDifference { get; set; }

        /// <summary>
        /// Holds one row per starting month, each with 12 end-of-month storage levels. Rows stay
        /// null until CalcRequiredTankStorage or Deserialize fills them.
        /// </summary>
        private double[][] tankStorageArray = new double[12][];

        private int version = 1;

        public override void CalcRequiredTankStorage(double[] harvestedRainfallDataSum)
        {
            var mw = EstimatedMonthlyWaterDemand;
            // The input needs at least 12 entries, because the simulation indexes months 0 to 11.
            // Any extra entries appear in WaterDemandDifference but are not simulated.
            var diffList = new double[harvestedRainfallDataSum.Length];

            for (int i = 0; i < harvestedRainfallDataSum.Length; i++)
            {
                // A positive value marks a month with surplus and a negative one a month that
                // draws on the tank; for example, 30 harvested against a demand of 25 gives +5.
                diffList[i] = harvestedRainfallDataSum[i] - mw;
            }

            WaterDemandDifference = diffList;

            if (this.Increment <= 0)
            {
                // The reset is stored back on the property, so it stays in effect for later calls.
                this.Increment = 0.25;
            }

            // Each month in turn is used as the starting point with an empty tank, and for every
            // start the capacity search begins at the monthly demand mw.
            for (int i = 0; i < 12; i++)
            {
                tankStorageArray[i] = this.iterateRequiredTankStorage(diffList, i, this.Increment, mw);
            }

            // The result is the highest level reached in any row, and a level is never above the
            // capacity its row settled on.
            var max = tankStorageArray.Select(c => c.Max()).Max();

            this.RequiredTankStorage = max;
        }

        public int NumberOfEmptyTank(int month)
        {
            // The start month's own slot is never written by iterateRequiredTankStorage and stays
            // 0, so one zero is subtracted to count only simulated months that ended empty. The
            // row must already be filled.
            return tankStorageArray[month].Count(c => c == 0) - 1;
        }

        public double[] GetIteratedArray(int month)
        {
            // Returns the stored row itself, so any change to it also changes what
            // NumberOfEmptyTank and Serialize see.
            return tankStorageArray[month];
        }

        /// <summary>
        /// Raises the capacity from initialTankStorage in steps of increment until the simulated
        /// year passes the drain check, or until no month is held at capacity. It returns the
        /// end-of-month levels from the last pass.
        /// </summary>
        private double[] iterateRequiredTankStorage(double[] rainfallDiff, int month, double increment, double initialTankStorage)
        {
            var storageArray = new double[12];
            var tankStorage = initialTankStorage;
            var partialSumArray = new double[12];
            // Starting at 0 makes the first nonzero month open a new run, since Math.Sign(0) is 0.
            // Zero differences form runs of their own.
            var prevValue = 0.0;
            var sum = 0.0;

            // Walks the months in year order after month, wrapping round to month − 1, which fills
            // 11 slots and leaves slot month at 0. Months of the same sign form a run whose total
            // accumulates, and a change of sign restarts it. For differences +3, +2, −4, −1 the
            // partial sums are 3, 5, −4, −5, so the last slot of each run holds that run's total.
            for (int i = month + 1; i < 12; i++)
            {
                if (Math.Sign(prevValue) != Math.Sign(rainfallDiff[i]))
                {
                    sum = rainfallDiff[i];
                }
                else
                {
                    sum += rainfallDiff[i];
                }

                partialSumArray[i] = sum;

                prevValue = rainfallDiff[i];
            }

            // The run carries on across the year boundary, because sum and prevValue keep their
            // values from the first loop.
            for (int i = 0; i < month; i++)
            {
                if (Math.Sign(prevValue) != Math.Sign(rainfallDiff[i]))
                {
                    sum = rainfallDiff[i];
                }
                else
                {
                    sum += rainfallDiff[i];
                }

                partialSumArray[i] = sum;

                prevValue = rainfallDiff[i];
            }

            while (true)
            {
                // Each pass simulates the year again from an empty tank at the current capacity.
                sum = 0;
                var capped = false;
                for (int i = month + 1; i < 12; i++)
                {
                    sum += rainfallDiff[i];
                    // A deficit larger than the stored water leaves the tank at 0, never below it.
                    sum = Math.Max(0, sum);

                    // Water above capacity is dropped, and capped records that capacity limited at
                    // least one month.
                    if (sum > tankStorage)
                    {
                        sum = tankStorage;
                        capped = true;
                    }

                    storageArray[i] = sum;
                }

                for (int i = 0; i < month; i++)
                {
                    sum += rainfallDiff[i];
                    sum = Math.Max(0, sum);

                    if (sum > tankStorage)
                    {
                        sum = tankStorage;
                        capped = true;
                    }

                    storageArray[i] = sum;
                }

                var allnonzero = true;

                // Looks for a month that drains to 1 or less right after a month that still held
                // water, for months month + 1 to month + 11, with indices wrapped by % 12. The
                // month after the start is skipped because its pre is the unsimulated start slot.
                for (int i = month + 1; i < month + 12; i++)
                {
                    var index = i % 12;
                    var pre = (i - 1) % 12;

                    if (storageArray[index] <= 1 && pre != month && storageArray[pre] > 0)
                    {
                        // calculate partial sum
                        var partialSum1 = partialSumArray[index];
                        var partialSum2 = 0.0;

                        // Steps back to the nearest month whose partial sum has the opposite sign;
                        // that month ends the previous run, so its entry is that run's total. If
                        // no such month is found after the start, partialSum2 stays 0 and the
                        // check passes.
                        for (int j = i; j > month; j--)
                        {
                            var ind = j % 12;

                            if (Math.Sign(partialSum1) != Math.Sign(partialSumArray[ind]))
                            {
                                partialSum2 = partialSumArray[ind];
                                break;
                            }
                        }

                        // Example: surpluses of 8 and 6 (run total 14) followed by deficits of 5
                        // and 7 (running −5, −12) give levels 8, 10, 5, 0 at capacity 10. Because
                        // 14 exceeds 12, the preceding surplus could have covered the drain, so
                        // the check fails and capacity grows.
                        if (Math.Abs(partialSum2) > Math.Abs(partialSum1))
                        {
                            allnonzero = false;
                            break;
                        }
                    }
                }

                if (allnonzero || !capped)
                {
                    break;
                }
                else
                {
                    // No upper bound is set; the loop stops once the check passes or no month was
                    // held at capacity, since more storage would then change nothing. The
                    // answer is rounded up to a multiple of increment above the starting value.
                    tankStorage += increment;
                }
            }

            // Returns the levels, not the capacity found; the caller takes their maximum.
            return storageArray;
        }

        public override void Serialize(BinaryWriter writer)
        {
            // The write order must match Deserialize exactly: version, demand, result, the
            // difference flag with count and values, then the row flag and the row values.
            writer.Write(this.version);

            writer.Write(this.EstimatedMonthlyWaterDemand);
            writer.Write(this.RequiredTankStorage);
            writer.Write(this.WaterDemandDifference != null);

            if (this.WaterDemandDifference != null)
            {
                writer.Write(this.WaterDemandDifference.Length);

                foreach (var item in this.WaterDemandDifference)
                {
                    writer.Write(item);
                }
            }

            var hasRows = this.tankStorageArray != null && this.tankStorageArray.All(r => r != null);
            writer.Write(hasRows);

            if (hasRows)
            {
                // Every row is assumed to hold 12 elements, because reading back expects exactly
                // 144 values. If any row was never calculated, the flag is written as false.
                foreach (var item in this.tankStorageArray)
                {
                    foreach (var it in item)
                    {
                        writer.Write(it);
                    }
                }
            }
        }

        public override void Deserialize(BinaryReader reader)
        {
            // Any version other than 1 reads only the version number. It leaves every property
            // unchanged and the rest of that object's bytes unread in the stream.
            var ver = reader.ReadInt32();

            if (ver == 1)
            {
                this.EstimatedMonthlyWaterDemand = reader.ReadDouble();
                this.RequiredTankStorage = reader.ReadDouble();

                // When the flag is false, WaterDemandDifference keeps its previous value and is
                // not cleared.
                bool isNotNull = reader.ReadBoolean();

                if (isNotNull)
                {
                    var count = reader.ReadInt32();
                    this.WaterDemandDifference = new double[count];

                    for (int i = 0; i < count; i++)
                    {
                        WaterDemandDifference[i] = reader.ReadDouble();
                    }
                }

                // When this flag is false, tankStorageArray keeps its current rows.
                isNotNull = reader.ReadBoolean();

                if (isNotNull)
                {
                    this.tankStorageArray = new double[12][];
                    for (int i = 0; i < 12; i++)
                    {
                        this.tankStorageArray[i] = new double[12];
                        for (int j = 0; j < 12; j++)
                        {
                            this.tankStorageArray[i][j] = reader.ReadDouble();
                        }
                    }
                }
            }
        }
    }
}
