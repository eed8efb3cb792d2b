/*
 * Models a rainwater-harvesting project: it holds rainfall, roof area and water-demand inputs,
 * derives demand and storage figures from them, and exposes month-by-month results from a tank
 * storage calculator. Input setters reject invalid values and mark ProjectProgress as
 * InputChanged. Demand totals come either from per-capita figures or from the indoor and outdoor
 * appliance lists, and each is stored only when its Calc method runs. The harvested-rainfall
 * arrays, the calculator and ProvidedTankStorage are written to a versioned binary stream and read
 * back. What each Get query returns depends on the runtime subtype of that calculator.
 * CalculateTankStorage fills ProvidedTankStorage from the circular or rectangular tank dimensions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.DraNet.Data;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.RWH;
using DALSARIO.Utilities.Interface;

//
//  Classes in this file
//  --------------------
//  BaseRWHProject_MSMA2
//
namespace DALSARIO.PondCAD.Project
{
    [Description("RWH MSMA 2")]
    public class BaseRWHProject_MSMA2: IRWHProject_MSMA2, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseRWHProject_MSMA2>
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// The default of -1 means no rainfall table is selected. While it stays at -1,
        /// AverageAnnualRainwaterYield returns 0.
        /// </summary>
        public int RainfallTableSelectedIndex { get; set; } = -1;
        //
        //  input parameters from excel/Legacy software input sheet
        //
        //  general, rainfall, water demand
        double[] avgMonthlyRainfallData = new double[12];
        /// <summary>
        /// Backing field for RoofFootprint. It is assigned only through that setter, which refuses
        /// negative areas.
        /// </summary>
        double roofFtPrint;
        /// <summary>
        /// Stays NaN until CalcAnnualWaterDemand runs. NaN compares unequal to everything, so
        /// AnnualWaterDemandCalculated is false until then.
        /// </summary>
        public double AnnualWaterDemand { get; set; } = double.NaN;
        public double AvgYearlyWaterDemand { get; set; } = double.NaN;
        //
        //  water demand
        //
        List<WaterUsagePerAppliance> indoorWaterUsage = new List<WaterUsagePerAppliance>();
        List<WaterUsagePerAppliance> outdoorWaterUsage = new List<WaterUsagePerAppliance>();
        /// <summary>
        /// Per-source monthly harvested rainfall. Within this class these arrays are assigned only
        /// when a saved stream is read, so they stay null on a fresh object.
        /// </summary>
        double[] harvestedRainfallDataRooftop;
        double[] harvestedRainfallDataImpPavement;
        double[] harvestedRainfallDataLandscape;
        double[] harvestedRainfallDataSum;
        /// <summary>
        /// Its runtime subtype decides which Get queries return real data. The NotEnough variant
        /// feeds the cumulative and month queries, and the Enough variant feeds the iterated-array
        /// and empty-tank queries.
        /// </summary>
        RWHTankStorageCalculator tnkCalc;
        //
        //  internal storage tank
        //
        int nosRect = 1, nosCircular = 1;
        public double Length { get; set; } = 1;
        public double Width { get; set; } = 1;
        public double DepthRect { get; set; } = 1;
        /// <summary>
        /// Circular tank dimensions start at 1, and their setters never let them drop to zero or
        /// below.
        /// </summary>
        double diameterTopCircular = 1;
        double diameterBottomCircular = 1;
        double depthCircular = 1;
        //
        //  constructor
        //
        public BaseRWHProject_MSMA2()
        {
            //
            //  general
            //
            AvgDaysPerMonth = 30.42;
            //
            //  initiate to non-existing parameters
            //
            ProjectProgress = ProjectStateEnum.None;
        }
        public bool CanProceedToCalculation => true;
        public string ToolTip => null;
        public bool IsLegacyProject { get; } = true;
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Writes the version, then four harvested-rainfall arrays, then the calculator, then
        /// ProvidedTankStorage. Each array is a presence flag followed, when present, by its length
        /// and its doubles. Deserialize must read in exactly this order.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // Version 3 differs from versions 1 and 2 only by the trailing ProvidedTankStorage
            // double.
            int version = 3;
            writer.Write(version);
            //
            //  RooftopAvgHarvestedRainfall
            //
            bool hasHarvestedRainfallDataRooftop = harvestedRainfallDataRooftop != null;
            writer.Write(hasHarvestedRainfallDataRooftop);
            if (hasHarvestedRainfallDataRooftop)
            {
                writer.Write(harvestedRainfallDataRooftop.Length);
                foreach (var item in harvestedRainfallDataRooftop)
                {
                    writer.Write(item);
                }
            }
            //
            //  impPavementAvgHarvestedRainfall
            //
            bool hasHarvestedRainfallDataImpPavement = harvestedRainfallDataImpPavement != null;
            writer.Write(hasHarvestedRainfallDataImpPavement);
            if (hasHarvestedRainfallDataImpPavement)
            {
                writer.Write(harvestedRainfallDataImpPavement.Length);
                foreach (var item in harvestedRainfallDataImpPavement)
                {
                    writer.Write(item);
                }
            }
            //
            //  landscapeAvgHarvestedRainfall
            //
            bool hasHarvestedRainfallDataLandscape = harvestedRainfallDataLandscape != null;
            writer.Write(hasHarvestedRainfallDataLandscape);
            if (hasHarvestedRainfallDataLandscape)
            {
                writer.Write(harvestedRainfallDataLandscape.Length);
                foreach (var item in harvestedRainfallDataLandscape)
                {
                    writer.Write(item);
                }
            }
            //
            //  avered harvested rainfall
            //
            bool hasAverageHarvestedRainfallValues = harvestedRainfallDataSum != null;
            writer.Write(hasAverageHarvestedRainfallValues);
            if (hasAverageHarvestedRainfallValues)
            {
                writer.Write(harvestedRainfallDataSum.Length);
                foreach (var item in harvestedRainfallDataSum)
                {
                    writer.Write(item);
                }
            }
            //
            //  RWH Storage Tank Data
            //
            bool hasTnkCalc = tnkCalc != null;
            writer.Write(hasTnkCalc);
            if (hasTnkCalc)
            {
                // The assembly-qualified type name is stored so that the reader can recreate the
                // same calculator subtype before handing it the rest of the stream.
                writer.Write(tnkCalc.GetType().AssemblyQualifiedName);
                tnkCalc.Serialize(writer);
            }
            //
            //  provided tank storage
            //
            writer.Write(ProvidedTankStorage);
        }
        /// <summary>
        /// Picks the reader that matches the stored version number. Any other number reads nothing
        /// more and leaves every field unchanged.
        /// </summary>
        public void Deserialize(System.IO.BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize01(reader);
                    break;
                case 2:
                    deserialize02(reader);
                    break;
                case 3:
                    deserialize03(reader);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Version 1 layout: four flagged arrays and a flagged calculator, with no trailing storage
        /// value. ProvidedTankStorage therefore keeps whatever value it already had.
        /// </summary>
        private void deserialize01(System.IO.BinaryReader reader)
        {
            // A false flag skips the assignment, so the existing array, possibly non-null, is kept
            // rather than cleared.
            if (reader.ReadBoolean())
            {
                var nR = reader.ReadInt32();
                harvestedRainfallDataRooftop = new double[nR];
                for (int i = 0; i < nR; i++)
                {
                    harvestedRainfallDataRooftop[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nI = reader.ReadInt32();
                harvestedRainfallDataImpPavement = new double[nI];
                for (int i = 0; i < nI; i++)
                {
                    harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nL = reader.ReadInt32();
                harvestedRainfallDataLandscape = new double[nL];
                for (int i = 0; i < nL; i++)
                {
                    harvestedRainfallDataLandscape[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nA = reader.ReadInt32();
                harvestedRainfallDataSum = new double[nA];
                for (int i = 0; i < nA; i++)
                {
                    harvestedRainfallDataSum[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var assemblyQualifiedName = reader.ReadString();
                // The calculator is created from its saved type name and then restores its own
                // state from the same reader.
                tnkCalc = createTankStorageCalculator(assemblyQualifiedName);
                tnkCalc?.Deserialize(reader);
            }
        }
        /// <summary>
        /// Reads the same layout as version 1.
        /// </summary>
        private void deserialize02(System.IO.BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                var nR = reader.ReadInt32();
                harvestedRainfallDataRooftop = new double[nR];
                for (int i = 0; i < nR; i++)
                {
                    harvestedRainfallDataRooftop[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nI = reader.ReadInt32();
                harvestedRainfallDataImpPavement = new double[nI];
                for (int i = 0; i < nI; i++)
                {
                    harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nL = reader.ReadInt32();
                harvestedRainfallDataLandscape = new double[nL];
                for (int i = 0; i < nL; i++)
                {
                    harvestedRainfallDataLandscape[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nA = reader.ReadInt32();
                harvestedRainfallDataSum = new double[nA];
                for (int i = 0; i < nA; i++)
                {
                    harvestedRainfallDataSum[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var assemblyQualifiedName = reader.ReadString();
                tnkCalc = createTankStorageCalculator(assemblyQualifiedName);
                tnkCalc?.Deserialize(reader);
            }
            //
            //  AvgMonthlyRainfallData - not needed for BaseProject_MSMA2
            //
        }
        /// <summary>
        /// Reads the version 1 layout and then one more double, ProvidedTankStorage.
        /// </summary>
        void deserialize03(System.IO.BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                var nR = reader.ReadInt32();
                harvestedRainfallDataRooftop = new double[nR];
                for (int i = 0; i < nR; i++)
                {
                    harvestedRainfallDataRooftop[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nI = reader.ReadInt32();
                harvestedRainfallDataImpPavement = new double[nI];
                for (int i = 0; i < nI; i++)
                {
                    harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nL = reader.ReadInt32();
                harvestedRainfallDataLandscape = new double[nL];
                for (int i = 0; i < nL; i++)
                {
                    harvestedRainfallDataLandscape[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var nA = reader.ReadInt32();
                harvestedRainfallDataSum = new double[nA];
                for (int i = 0; i < nA; i++)
                {
                    harvestedRainfallDataSum[i] = reader.ReadDouble();
                }
            }
            if (reader.ReadBoolean())
            {
                var assemblyQualifiedName = reader.ReadString();
                tnkCalc = createTankStorageCalculator(assemblyQualifiedName);
                tnkCalc?.Deserialize(reader);
            }
            // This value is written last by Serialize, so it must be read after the calculator's
            // data.
            ProvidedTankStorage = reader.ReadDouble();
        }
        /// <summary>
        /// Resolves a saved type name to a calculator instance. It returns null when the name does
        /// not resolve or names a type that does not derive from RWHTankStorageCalculator.
        /// </summary>
        private static RWHTankStorageCalculator createTankStorageCalculator(string assemblyQualifiedName)
        {
            var type = Type.GetType(assemblyQualifiedName);
            if (type == null || !typeof(RWHTankStorageCalculator).IsAssignableFrom(type))
            {
                return null;
            }
            // Activator.CreateInstance needs a public parameterless constructor on the resolved
            // type.
            return Activator.CreateInstance(type) as RWHTankStorageCalculator;
        }
        /// <summary>
        /// Both copy directions go through the same Copy.CopyObject helper, with the arguments
        /// swapped.
        /// </summary>
        public void CopyTo(BaseRWHProject_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }
        public void CopyFrom(BaseRWHProject_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        //
        // Interface of DALSARIOProject_RWHCalculator
        //
        public ProjectStateEnum ProjectProgress { get; set; }
        /// <summary>
        /// Exposes the live 12-element array that a Rainfall Table Selection writes into.
        /// </summary>
        public double[] AvgMonthlyRainfallData
        {
            get => avgMonthlyRainfallData;
            set
            {
                //
                //  check if any value is negative
                //
                if (value.Any(x => x < 0))
                {
                    return;
                }
                // Copies into the existing 12-slot array rather than replacing it, so callers that
                // hold the getter's array see the update. The input must have at most 12 values; a
                // shorter input leaves the remaining months as they were.
                value.CopyTo(avgMonthlyRainfallData, 0);
                ProjectProgress = ProjectStateEnum.InputChanged;
            }
        }
        public string Location { get; set; }
        public double AverageAnnualRainfallYieldDetail { get; set; }
        /// <summary>
        /// m^2
        /// </summary>
        public double RoofFootprint
        {
            // A negative area is ignored silently. Any other value is stored and flags the inputs
            // as changed.
            get => roofFtPrint; set
            {
                if (value < 0)
                {
                    return;
                }
                roofFtPrint = value;
                ProjectProgress = ProjectStateEnum.InputChanged;
            }
        }
        public double AvgDaysPerMonth { get; set; }
        /// <summary>
        /// This is the legacy interface.
        /// </summary>
        public double WaterDemandPerCapita { get; set; }
        public double TotalCapita { get; set; }
        /// <summary>
        /// Example: with a table selected, AverageAnnualRainfallYieldDetail 0.8 and RoofFootprint
        /// 200, RequiredTankStorage is 2, so the yield is 0.8 × 2 = 1.6.
        /// </summary>
        public double AverageAnnualRainwaterYield
        {
            get
            {
                if (RainfallTableSelectedIndex != -1)
                {
                    return AverageAnnualRainfallYieldDetail * RequiredTankStorage;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Before CalcAvgYearlyWaterDemand runs, AvgYearlyWaterDemand is NaN, so this percentage is
        /// NaN too. The next line behaves the same way with AnnualWaterDemand.
        /// </summary>
        public double PercentageOfARRYOverAnnualRainwaterDemand => AverageAnnualRainwaterYield / AvgYearlyWaterDemand * 100;
        public double PercentageOfARRYOverAnnualWaterDemand => AverageAnnualRainwaterYield / AnnualWaterDemand * 100;
        /// <summary>
        /// Exact double equality with a fresh recomputation. It is true only after
        /// CalcAnnualWaterDemand has run and neither input has changed since.
        /// </summary>
        public bool AnnualWaterDemandCalculated => AnnualWaterDemand == WaterDemandPerCapita * TotalCapita * 365 / 1000;
        public void CalcAnnualWaterDemand()
        {
            // Example: 150 per capita × 4 capita × 365 / 1000 = 219.
            AnnualWaterDemand = WaterDemandPerCapita * TotalCapita * 365 / 1000;
        }
        public IList<WaterUsagePerAppliance> Indoor => indoorWaterUsage;
        public IList<WaterUsagePerAppliance> Outdoor => outdoorWaterUsage;
        /// <summary>
        /// An empty appliance list sums to 0.
        /// </summary>
        public double TotalIndoorWaterDemand => indoorWaterUsage.Sum(x => x.TotalUsage);
        public double TotalOutdoorWaterDemand => outdoorWaterUsage.Sum(x => x.TotalUsage);
        public double AvgDailyWaterDemand => TotalIndoorWaterDemand + TotalOutdoorWaterDemand;
        /// <summary>
        /// Example: a daily demand of 500 × 30.42 / 1000 = 15.21.
        /// </summary>
        public double AvgMonthlyWaterDemand => AvgDailyWaterDemand * AvgDaysPerMonth / 1000;
        public void CalcAvgYearlyWaterDemand()
        {
            // The result is stored rather than recomputed, so it goes stale when appliances
            // change; AvgYearlyWaterDemandCalculated detects this.
            AvgYearlyWaterDemand = AvgMonthlyWaterDemand * 12;
        }
        public bool AvgYearlyWaterDemandCalculated => AvgYearlyWaterDemand == AvgMonthlyWaterDemand * 12;
        /// <summary>
        /// Example: a 200 m^2 roof gives 200 × 0.01 = 2.
        /// </summary>
        public double RequiredTankStorage => RoofFootprint * 0.01;
        public RWHDetailingType TypeOfTank { get; set; }
        public double ProvidedTankStorage { get; set; }
        /// <summary>
        /// Zero or negative counts are ignored, so there is always at least one rectangular tank.
        /// </summary>
        public int NosRect
        {
            get => nosRect;
            set
            {
                if (value <= 0)
                {
                    return;
                }
                nosRect = value;
            }
        }
        public double Dtop
        {
            get => diameterTopCircular;
            set
            {
                if (value <= 0)
                {
                    return;
                }
                diameterTopCircular = value;
            }
        }
        public double Dbottom
        {
            get => diameterBottomCircular;
            set
            {
                if (value <= 0)
                {
                    return;
                }
                diameterBottomCircular = value;
            }
        }
        public double DepthCircular
        {
            get => depthCircular;
            set
            {
                if (value <= 0)
                {
                    return;
                }
                depthCircular = value;
            }
        }
        public int NosCircular
        {
            get => nosCircular;
            set
            {
                if (value <= 0)
                {
                    return;
                }
                nosCircular = value;
            }
        }
        /// <summary>
        /// Returns null until a calculator has been restored by Deserialize.
        /// </summary>
        public RWHTankStorageCalculator GetTankStorageCalculator() => tnkCalc;
        /// <summary>
        /// Appends one appliance row and marks inputs as changed. AvgYearlyWaterDemand is not
        /// recalculated here.
        /// </summary>
        public void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
        {
            indoorWaterUsage.Add(new WaterUsagePerAppliance()
            {
                Appliance = appliance,
                Unit = unit,
                AvgWaterUsed = avgWtrUsed,
                Frequency = frequency
            });
            ProjectProgress = ProjectStateEnum.InputChanged;
        }
        public void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
        {
            outdoorWaterUsage.Add(new WaterUsagePerAppliance()
            {
                Appliance = appliance,
                Unit = unit,
                AvgWaterUsed = avgWtrUsed,
                Frequency = frequency
            });
            ProjectProgress = ProjectStateEnum.InputChanged;
        }
        /// <summary>
        /// Returns the stored array itself, so edits by the caller change the project's data.
        /// Without data it returns a fresh array of 12 zeros.
        /// </summary>
        public double[] GetAverageHarvestedRainfallValues()
        {
            if (harvestedRainfallDataSum == null)
            {
                return new double[12];
            }
            return harvestedRainfallDataSum;
        }
        public double[] GetReducedWaterDemandValues()
        {
            // Any calculator subtype qualifies here. Its single monthly demand value is repeated
            // across all 12 months.
            if (tnkCalc is RWHTankStorageCalculator cal)
            {
                var wDem = cal.EstimatedMonthlyWaterDemand;
                return new double[]
                {
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                    wDem,
                };
            }
            else
            {
                return new double[12];
            }
        }
        public double[] GetCumulativeHarvestedRainfallValues()
        {
            // Only the NotEnough calculator carries the rearranged cumulative series. Any other
            // state yields 12 zeros.
            if (tnkCalc is RWHTankStorageCalculatorNotEnough cal)
            {
                return cal.RearrangedCumulatedHarvestedRF;
            }
            return new double[12];
        }
        public double[] GetCumulativeReducedWaterDemandValues()
        {
            if (tnkCalc is RWHTankStorageCalculatorNotEnough cal)
            {
                return cal.RearrangedCumulatedReducedHarvestedRF;

            }
            return new double[12];
        }
        public int GetStartingMonth()
        {
            // Returns -1 as a "no month" marker when the calculator is not the NotEnough variant.
            if (tnkCalc is RWHTankStorageCalculatorNotEnough cal)
            {
                return cal.StartingMonth;
            }
            return -1;
        }
        public int GetMonthWithOptimizedSize()
        {
            if (tnkCalc is RWHTankStorageCalculatorNotEnough cal)
            {
                return cal.MaxCollectibleMonth;
            }
            return -1;
        }
        public double[] GetWaterDemandDifferenceValues()
        {
            // Only the Enough calculator carries the demand-difference series.
            if (tnkCalc is RWHTankStorageCalculatorEnough cal)
            {
                return cal.WaterDemandDifference;
            }
            return new double[12];
        }
        public double[] GetIteratedArrayValues(int month)
        {
            if (tnkCalc is RWHTankStorageCalculatorEnough cal)
            {
                return cal.GetIteratedArray(month);
            }
            return new double[12];
        }
        public int GetNumberOfEmptyTank(int month)
        {
            // Returns -1 when the calculator is not the Enough variant.
            if (tnkCalc is RWHTankStorageCalculatorEnough cal)
            {
                return cal.NumberOfEmptyTank(month);
            }
            return -1;
        }
        public double GetMinRequiredTankStorage(int month)
        {
            if (tnkCalc is RWHTankStorageCalculatorEnough cal)
            {
                var itt = cal.GetIteratedArray(month);
                // The minimum required storage for a starting month is the largest value in that
                // month's iterated array.
                return itt.Max();
            }
            return 0;
        }
        public double[] GetRooftopAvgHarvestedRainfallValues()
        {
            // As with the other per-source getters, this returns the live array when present and
            // otherwise a new array of 12 zeros.
            if (harvestedRainfallDataRooftop != null)
            {
                return harvestedRainfallDataRooftop;
            }
            return new double[12];
        }
        public double[] GetImpPavementAvgHarvestedRainfallValues()
        {
            if (harvestedRainfallDataImpPavement != null)
            {
                return harvestedRainfallDataImpPavement;
            }
            return new double[12];
        }
        public double[] GetLandscapeAvgHarvestedRainfallValues()
        {
            if (harvestedRainfallDataLandscape != null)
            {
                return harvestedRainfallDataLandscape;
            }
            return new double[12];
        }
        /// <summary>
        /// Sets ProvidedTankStorage to the volume of one tank multiplied by the tank count for the
        /// chosen shape. Dimensions and counts are read as they currently stand; this method does
        /// not change them.
        /// </summary>
        public void CalculateTankStorage()
        {
            // Every TypeOfTank value other than Circular falls through to the rectangular formula.
            if (TypeOfTank == RWHDetailingType.Circular)
            {
                var volume = (new AboveGroundCircularPondVolume(Dtop, Dbottom, DepthCircular)).GetVolume();
                ProvidedTankStorage = volume * nosCircular;
            }
            else
            {
                // The rectangular calculator is called through IPondVolumeCalculator.GetVolume,
                // with 0 passed as the fourth constructor argument.
                var volume = ((IPondVolumeCalculator)new AboveGroundRectangularPondVolume(Length, Width, DepthRect, 0)).GetVolume();
                ProvidedTankStorage = volume * nosRect;
            }
        }
    }
}
