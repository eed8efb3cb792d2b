namespace DALSARIO.PondCAD.Project
{
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.OSD;
    using DALSARIO.PondCAD.Engine.RWH;
    using DALSARIO.Parameters;
    using DALSARIO.Utilities.Interface;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Previous project with MSMA approach for Storage Calc
    /// </summary>
    [Description("RWH MSMA 1")]
    public class BaseRWHProject : IRWHProject, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseRWHProject>
    {
        /// <summary>
        /// Show Point to Graph
        /// </summary>
        public bool[] GraphShowPoint { get; set; } = new bool[] { true, true, true };

        /// <summary>
        /// Show Value to Graph
        /// </summary>
        public bool[] GraphShowValue { get; set; } = new bool[3];

        private double[] avgMonthlyRainfallData = new double[12];                                       // I: average monthly rainfall data

        private double roofFtPrint;                 // I: rooftop footprint
        private double roofFtPrintRCC = 0.90;       // I: rooftop footprint runoff coefficient coefficient
        private double impPavement;                 // I: impervious pavement footprint
        private double impPavementRCC = 0.70;       // I: impervious pavement runoff coefficient coefficient
        private double landscapeCA;                 // I: land coverage
        private double landscapeCARCC = 0.15;       // I: landscape runoff coefficient coefficient

        private List<WaterUsagePerAppliance> indoorWaterUsage = new List<WaterUsagePerAppliance>();     // I: indoor appliance list
        private List<WaterUsagePerAppliance> outdoorWaterUsage = new List<WaterUsagePerAppliance>();    // I: outdoor appliance list

        private double[] harvestedRainfallDataRooftop;       // CALC: rainfall gained in each month
        private double[] harvestedRainfallDataImpPavement;   // CALC: rainfall gained in each month
        private double[] harvestedRainfallDataLandscape;     // CALC: rainfall gained in each month
        private double[] harvestedRainfallDataSum;

        private RWHTankStorageCalculator tnkCalc;

        private int sideSlopeRect = 1;
        private int nosRect = 1;

        private double diameterTopCircular = 1;
        private double diameterBottomCircular = 1;
        private double depthCircular = 1;
        private int nosCircular = 1;

        private double _AvgDaysPerMonth = 30.42;

        /// <summary>
        /// Create the project with default values
        /// </summary>
        public BaseRWHProject()
        {
            _AvgDaysPerMonth = 30.42;
            ProjectProgress = ProjectStateEnum.None;

            HarvestedRainfallCalculated = false;
            RequiredTankStorageCalculated = false;
        }

        /// <summary>
        /// Need to know whether legacy project or not
        /// </summary>
        public bool IsLegacyProject
        {
            get
            {
                // This class always reports itself as a legacy project.
                return true;
            }
        }

        /// <summary>
        /// Reset the Graph Setting
        /// </summary>
        public void ResetGraphSetting()
        {
            // These are the same values the property initializers use: values hidden, points shown
            // for all three series.
            GraphShowValue = new bool[] { false, false, false };
            GraphShowPoint = new bool[] { true, true, true };
        }

        /// <summary>
        /// Make sure project is ready
        /// </summary>
        public bool CanProceedToCalculation => true;

        /// <summary>
        /// Tooltip
        /// </summary>
        public string ToolTip => null;

        /// <summary>
        /// Interface INotifyPropertyChagnedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChange method
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Serialize consideration
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Format 2 differs from format 1 only by the three per-surface yearly totals written
            // after the arrays. Deserialize dispatches on this number, so a change to the layout
            // needs a new number and a new reader branch.
            int ver = 2;
            writer.Write(ver);

            // Each array is written as a presence flag, then its length, then its values. A null
            // array becomes a single false, so loading leaves that field null instead of creating
            // an empty array.
            if (harvestedRainfallDataRooftop != null)
            {
                writer.Write(true);
                writer.Write(harvestedRainfallDataRooftop.Length);
                foreach (var hrf in harvestedRainfallDataRooftop)
                {
                    writer.Write(hrf);
                }
            }
            else
            {
                writer.Write(false);
            }

            if (harvestedRainfallDataImpPavement != null)
            {
                writer.Write(true);
                writer.Write(harvestedRainfallDataImpPavement.Length);
                foreach (var hrf in harvestedRainfallDataImpPavement)
                {
                    writer.Write(hrf);
                }
            }
            else
            {
                writer.Write(false);
            }

            if (harvestedRainfallDataLandscape != null)
            {
                writer.Write(true);
                writer.Write(harvestedRainfallDataLandscape.Length);
                foreach (var hrf in harvestedRainfallDataLandscape)
                {
                    writer.Write(hrf);
                }
            }
            else
            {
                writer.Write(false);
            }

            if (harvestedRainfallDataSum != null)
            {
                writer.Write(true);
                writer.Write(harvestedRainfallDataSum.Length);
                foreach (var hrf in harvestedRainfallDataSum)
                {
                    writer.Write(hrf);
                }
            }
            else
            {
                writer.Write(false);
            }

            writer.Write(HarvestedRainfallRooftop);
            writer.Write(HarvestedRainfallImpPavement);
            writer.Write(HarvestedRainfallLandscape);
            writer.Write(ProvidedTankStorage);

            if (tnkCalc != null)
            {
                writer.Write(true);
                // The concrete calculator type is stored, not just its data. That lets loading
                // restore the NotEnough or Enough variant, and the Get* graph methods depend on
                // which variant it is.
                writer.Write(tnkCalc.GetType().AssemblyQualifiedName);
                tnkCalc.Serialize(writer);
                // RequiredTankStorage is written only inside the calculator block, so a project
                // saved before CalcRequiredTankStorage loads with this value unchanged.
                writer.Write(RequiredTankStorage);
            }
            else
            {
                writer.Write(false);
            }
        }

        /// <summary>
        /// Desrialize consideration
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            // Reads the format number that Serialize writes first. Any other number matches
            // neither case, so nothing more is read and every field keeps its current value.
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    deserialize01(reader);
                    break;
                case 2:
                    deserialize02(reader);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the calculator from the assembly-qualified type name stored in the file. It
        /// returns null when the name does not resolve or the type is not a
        /// RWHTankStorageCalculator. Activator.CreateInstance needs a public parameterless
        /// constructor on that type.
        /// </summary>
        private static RWHTankStorageCalculator createTankStorageCalculator(string qualifiedName)
        {
            Type calcType = Type.GetType(qualifiedName);
            if (calcType == null || !typeof(RWHTankStorageCalculator).IsAssignableFrom(calcType))
                return null;

            return Activator.CreateInstance(calcType) as RWHTankStorageCalculator;
        }

        /// <summary>
        /// Reads format 1, which has no per-surface yearly totals. HarvestedRainfallRooftop,
        /// ImpPavement and Landscape therefore keep whatever value they held before loading.
        /// </summary>
        private void deserialize01(BinaryReader reader)
        {
            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataRooftop = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataRooftop[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataImpPavement = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataLandscape = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataLandscape[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataSum = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataSum[i] = reader.ReadDouble();
                }
            }

            ProvidedTankStorage = reader.ReadDouble();

            if (reader.ReadBoolean() == true)
            {
                string qualifiedName = reader.ReadString();
                tnkCalc = createTankStorageCalculator(qualifiedName);
                // When the calculator cannot be rebuilt, its own data and the RequiredTankStorage
                // value that follows it are not read. Those bytes stay in the stream, and
                // RequiredTankStorage keeps its previous value.
                if (tnkCalc != null)
                {
                    tnkCalc.Deserialize(reader);
                    RequiredTankStorage = reader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Reads format 2. The order must match Serialize exactly: four optional arrays, then the
        /// three surface totals, the provided storage, and finally the optional calculator block.
        /// </summary>
        private void deserialize02(BinaryReader reader)
        {
            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataRooftop = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataRooftop[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataImpPavement = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataImpPavement[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataLandscape = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataLandscape[i] = reader.ReadDouble();
                }
            }

            if (reader.ReadBoolean() == true)
            {
                int n = reader.ReadInt32();
                harvestedRainfallDataSum = new double[n];
                for (int i = 0; i < n; i++)
                {
                    harvestedRainfallDataSum[i] = reader.ReadDouble();
                }
            }

            HarvestedRainfallRooftop = reader.ReadDouble();
            HarvestedRainfallImpPavement = reader.ReadDouble();
            HarvestedRainfallLandscape = reader.ReadDouble();
            ProvidedTankStorage = reader.ReadDouble();

            if (reader.ReadBoolean() == true)
            {
                string qualifiedName = reader.ReadString();
                tnkCalc = createTankStorageCalculator(qualifiedName);
                if (tnkCalc != null)
                {
                    tnkCalc.Deserialize(reader);
                    RequiredTankStorage = reader.ReadDouble();
                }
            }
        }

        /// <summary>
        /// Implement IMESCopy interface
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(BaseRWHProject target)
        {
            // Copying is done by a shared utility, so which fields are carried across depends on
            // that utility rather than on this class.
            DALSARIO.Utilities.Interface.Copy.CopyObject<BaseRWHProject>(this, target);
        }

        /// <summary>
        /// Implement IMESCopy interface
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(BaseRWHProject source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<BaseRWHProject>(source, this);
        }

        /// <summary>
        /// project state
        /// </summary>
        public ProjectStateEnum ProjectProgress { get; set; }

        /// <summary>
        /// Name of project
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Rectangular Tank Detailing : Length
        /// </summary>
        public double Length { get; set; } = 1;

        /// <summary>
        /// Rectangular Tank Detailing : Width
        /// </summary>
        public double Width { get; set; } = 1;

        /// <summary>
        /// Rectangular Tank Detailing : Depth
        /// </summary>
        public double DepthRect { get; set; } = 1;

        /// <summary>
        /// average monthly rainfall data
        /// </summary>
        public double[] AvgMonthlyRainfallData
        {
            get
            {
                return avgMonthlyRainfallData;
            }
            set
            {
                // A negative month rejects the whole array with no signal to the caller. An array
                // shorter than 12 overwrites only its first months, and one longer than 12 makes
                // CopyTo throw.
                if (value.Any(x => x < 0)) return;

                // Values are copied into the existing array, so the reference returned by the
                // getter stays the same for anyone holding it.
                value.CopyTo(avgMonthlyRainfallData, 0);
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;

                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// Sum of each monthly rainfall data, meaning average yearly rainfall
        /// </summary>
        public double AvgYearlyRainfall => AvgMonthlyRainfallData.Sum();

        /// <summary>
        /// rooftop footprint
        /// </summary>
        public double RoofFootprint
        {
            get
            {
                return roofFtPrint;
            }
            set
            {
                // Any accepted change clears both calculated flags, so the harvest and the tank
                // size must be recomputed.
                if (value < 0)
                    return;

                roofFtPrint = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// impervious pavement footprint
        /// </summary>
        public double ImpPavementCA
        {
            get
            {
                return impPavement;
            }
            set
            {
                if (value < 0)
                    return;

                impPavement = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// land coverage
        /// </summary>
        public double LandscapeCA
        {
            get
            {
                return landscapeCA;
            }
            set
            {
                if (value < 0)
                    return;

                landscapeCA = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// rooftop runoff coefficient
        /// </summary>
        public double RoofRCC
        {
            get
            {
                return roofFtPrintRCC;
            }
            set
            {
                // A runoff coefficient must lie in (0, 1]. Zero or out-of-range values are ignored
                // and the previous coefficient is kept.
                if (value <= 0 || value > 1)
                    return;

                roofFtPrintRCC = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// impervious pavement footprint runoff coefficient
        /// </summary>
        public double ImpPavementRCC
        {
            get
            {
                return impPavementRCC;
            }
            set
            {
                if (value <= 0 || value > 1)
                    return;

                impPavementRCC = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// land coverage runoff coefficient
        /// </summary>
        public double LandscapeRCC
        {
            get
            {
                return landscapeCARCC;
            }
            set
            {
                if (value <= 0 || value > 1)
                    return;

                landscapeCARCC = value;
                HarvestedRainfallCalculated = false;
                RequiredTankStorageCalculated = false;
                ProjectProgress = ProjectStateEnum.ParameterSet;
            }
        }

        /// <summary>
        /// Avg days per month
        /// </summary>
        public double AvgDaysPerMonth
        {
            get
            {
                return _AvgDaysPerMonth;
            }
            set
            {
                // No range check is made here. A value of zero would make MaxDailyWaterDemand
                // divide by zero and give infinity or NaN.
                _AvgDaysPerMonth = value;
                RequiredTankStorageCalculated = false;
                HarvestedRainfallCalculated = false;
            }
        }

        /// <summary>
        /// Harvested rainfall through rooftop
        /// </summary>
        public double HarvestedRainfallRooftop { get; set; }

        /// <summary>
        /// Harvested rainfall through impervious pavement
        /// </summary>
        public double HarvestedRainfallImpPavement { get; set; }

        /// <summary>
        /// Harvested rainfall through landscape
        /// </summary>
        public double HarvestedRainfallLandscape { get; set; }

        /// <summary>
        /// Total Yearly harvested rain fall
        /// </summary>
        public double TotalYearlyHarvestedRainfall
        {
            get
            {
                return HarvestedRainfallRooftop + HarvestedRainfallLandscape + HarvestedRainfallImpPavement;
            }
        }

        /// <summary>
        /// Provide user to build indoor water usage
        /// </summary>
        public IList<WaterUsagePerAppliance> Indoor
        {
            get
            {
                return indoorWaterUsage;
            }
        }

        /// <summary>
        /// Provide user to build outdoor water usage
        /// </summary>
        public IList<WaterUsagePerAppliance> Outdoor
        {
            get
            {
                return outdoorWaterUsage;
            }
        }

        /// <summary>
        /// Total Indoor Water Demand
        /// </summary>
        public double TotalIndoorWaterDemand
        {
            get
            {
                return indoorWaterUsage.Sum(x => x.TotalUsage);
            }
        }

        /// <summary>
        /// Total Outdoor Water Demand
        /// </summary>
        public double TotalOutdoorWaterDemand
        {
            get
            {
                return outdoorWaterUsage.Sum(x => x.TotalUsage);
            }
        }

        /// <summary>
        /// Average Daily Water demand
        /// </summary>
        public double AvgDailyWaterDemand
        {
            get
            {
                return TotalIndoorWaterDemand + TotalOutdoorWaterDemand;
            }
        }

        /// <summary>
        /// Average Monthly Water Demand (Based on avg days indicated)
        /// /1000 due to L -> m3 conversion
        /// </summary>
        public double AvgMonthlyWaterDemand
        {
            get
            {
                // Daily demand is in litres and the monthly figure is in m3. Example: 500 L/day ×
                // 30.42 days / 1000 = 15.21 m3.
                return AvgDailyWaterDemand * AvgDaysPerMonth / 1000;
            }
        }

        /// <summary>
        /// Average Yearly Water Demand
        /// </summary>
        public double AvgYearlyWaterDemand
        {
            get
            {
                // The year is taken as 12 average months, so it equals daily demand × 365.04 days
                // at the default of 30.42 days per month.
                return AvgMonthlyWaterDemand * 12;
            }
        }

        /// <summary>
        /// Max Daily Water Demand (Usually water demand supplied by rainfall)
        /// </summary>
        public double MaxDailyWaterDemand
        {
            get
            {
                // This is the inverse of the monthly conversion. The yearly harvest in m3 becomes
                // litres per day. Example: 120 m3 / 12 / 30.42 × 1000 ≈ 328.7 L/day.
                return TotalYearlyHarvestedRainfall / 12 / AvgDaysPerMonth * 1000;
            }
        }

        /// <summary>
        /// Estimated Monthly Water Demand (Yearly / 12)
        /// </summary>
        public double EstimatedMonthlyWaterDemand
        {
            get
            {
                return AvgYearlyWaterDemand / 12;
            }
        }

        /// <summary>
        /// Reduced Water demand after rainfall
        /// </summary>
        public double EstimatedMonthlyReducedWaterDemand
        {
            get
            {
                return TotalYearlyHarvestedRainfall / 12;
            }
        }

        /// <summary>
        /// Average Daily Reduced Water Demand (Supplied by Rainfall)
        /// </summary>
        public double AvgDailyReducedWaterDemand
        {
            get
            {
                return MaxDailyWaterDemand;
            }
        }

        /// <summary>
        /// Average Monthly Reduced Water Demand (Supplied by Rainfall)
        /// /1000 due to L -> m3 conversion
        /// </summary>
        public double AvgMonthlyReducedWaterDemand
        {
            get
            {
                return MaxDailyWaterDemand * AvgDaysPerMonth / 1000;
            }
        }

        /// <summary>
        /// Average Yearly Reduced Water Demand (Supplied by Rainfall)
        /// </summary>
        public double AvgYearlyReducedWaterDemand
        {
            get
            {
                return AvgMonthlyReducedWaterDemand * 12;
            }
        }

        /// <summary>
        /// Get Tank Sotrage Calculated
        /// </summary>
        public double RequiredTankStorage { get; set; }

        /// <summary>
        /// Type of Tank : For detailing purposes
        /// </summary>
        public RWHDetailingType TypeOfTank { get; set; }

        /// <summary>
        /// Total Provided Storage After Detailing By User
        /// </summary>
        public double ProvidedTankStorage { get; set; }

        /// <summary>
        /// Rectangular Tank Detailing
        /// </summary>
        public int NosRect
        {
            get
            {
                return nosRect;
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                nosRect = value;
            }
        }

        /// <summary>
        /// Circular Tank Detailing
        /// </summary>
        public double Dtop
        {
            get
            {
                return diameterTopCircular;
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                diameterTopCircular = value;
            }
        }

        /// <summary>
        /// Circular Tank Detailing
        /// </summary>
        public double Dbottom
        {
            get
            {
                return diameterBottomCircular;
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                diameterBottomCircular = value;
            }
        }

        /// <summary>
        /// Circular Tank Detailing
        /// </summary>
        public double DepthCircular
        {
            get
            {
                return depthCircular;
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                depthCircular = value;
            }
        }

        /// <summary>
        /// Circular Tank Detailing
        /// </summary>
        public int NosCircular
        {
            get
            {
                return nosCircular;
            }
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
        /// Get Tank Storage Calculator
        /// </summary>
        /// <returns></returns>
        public RWHTankStorageCalculator GetTankStorageCalculator()
        {
            return tnkCalc;
        }

        /// <summary>
        /// Method to add indoor appliances to the list
        /// The element of the list is used to calculate demands for indoor appliance
        /// </summary>
        public void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
        {
            indoorWaterUsage.Add(new WaterUsagePerAppliance() { Appliance = appliance, Unit = unit, AvgWaterUsed = avgWtrUsed, Frequency = frequency });
            // Adding an appliance changes demand but not harvest, so only the storage flag is
            // cleared.
            RequiredTankStorageCalculated = false;
            ProjectProgress = ProjectStateEnum.ParameterSet;
        }

        /// <summary>
        /// Method to add outdoor appliances to the list
        /// The element of the list is used to calculate demands for outdoor appliance
        /// </summary>
        public void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency)
        {
            outdoorWaterUsage.Add(new WaterUsagePerAppliance() { Appliance = appliance, Unit = unit, AvgWaterUsed = avgWtrUsed, Frequency = frequency });
            RequiredTankStorageCalculated = false;
            ProjectProgress = ProjectStateEnum.ParameterSet;
        }

        /// <summary>
        /// Harvested Rainfall Calculated or not
        /// </summary>
        public bool HarvestedRainfallCalculated { get; set; }

        /// <summary>
        /// Method to calculate Harvested Rainfall using RWHEngine method
        /// </summary>
        public void CalculateHarvestedRainfall()
        {
            HarvestedRainfallCalculator calc = new HarvestedRainfallCalculator();

            // The sum is rebuilt from zero and the three surfaces each add into it, so every
            // surface must use the same month index.
            harvestedRainfallDataSum = new double[12];

            // The setters reject negative values, so this test always passes and all three surface
            // arrays are filled.
            if (roofFtPrint >= 0)
            {
                harvestedRainfallDataRooftop = new double[12];
                // Loops over the rainfall array, whose length is always 12 because the setter
                // copies values into the existing 12-slot array.
                for (int i = 0; i < avgMonthlyRainfallData.Length; i++)
                {
                    harvestedRainfallDataRooftop[i] = calc.CalcAverageHarvestedRainfall(avgMonthlyRainfallData[i], roofFtPrint, roofFtPrintRCC);

                    harvestedRainfallDataSum[i] += harvestedRainfallDataRooftop[i];
                }

                HarvestedRainfallRooftop = harvestedRainfallDataRooftop.Sum();
            }

            if (impPavement >= 0)
            {
                harvestedRainfallDataImpPavement = new double[12];
                for (int i = 0; i < avgMonthlyRainfallData.Length; i++)
                {
                    harvestedRainfallDataImpPavement[i] = calc.CalcAverageHarvestedRainfall(avgMonthlyRainfallData[i], impPavement, impPavementRCC);

                    harvestedRainfallDataSum[i] += harvestedRainfallDataImpPavement[i];
                }

                HarvestedRainfallImpPavement = harvestedRainfallDataImpPavement.Sum();
            }

            if (landscapeCA >= 0)
            {
                harvestedRainfallDataLandscape = new double[12];
                for (int i = 0; i < avgMonthlyRainfallData.Length; i++)
                {
                    harvestedRainfallDataLandscape[i] = calc.CalcAverageHarvestedRainfall(avgMonthlyRainfallData[i], landscapeCA, landscapeCARCC);

                    harvestedRainfallDataSum[i] += harvestedRainfallDataLandscape[i];
                }

                HarvestedRainfallLandscape = harvestedRainfallDataLandscape.Sum();
            }

            // Only the harvest flag is set here. RequiredTankStorageCalculated stays false until
            // CalcRequiredTankStorage runs.
            HarvestedRainfallCalculated = true;
        }

        /// <summary>
        /// Whether or not required tank storage calculated yet
        /// </summary>
        public bool RequiredTankStorageCalculated { get; set; }

        /// <summary>
        /// Method to Calculate Required Tank Storage using RWHEngine method
        /// </summary>
        public void CalcRequiredTankStorage()
        {
            // Harvest is computed if it has never run, or if an input change has cleared
            // HarvestedRainfallCalculated since it last ran.
            if (harvestedRainfallDataSum == null || !HarvestedRainfallCalculated) CalculateHarvestedRainfall();

            // The demand used to size the tank depends on whether rain covers the need. When
            // yearly demand exceeds the yearly harvest, the tank is sized against the harvest
            // spread evenly over the months. Otherwise it is sized against the real demand.
            // Example: a harvest of 120 m3/yr with a demand of 150 m3/yr gives 10 m3 per month to
            // the NotEnough calculator.
            if (AvgYearlyWaterDemand > TotalYearlyHarvestedRainfall)
            {
                tnkCalc = new RWHTankStorageCalculatorNotEnough();
                // The value is rounded to 4 decimal places before the calculator uses it.
                // GetReducedWaterDemandValues later reports this rounded value.
                tnkCalc.EstimatedMonthlyWaterDemand = Math.Round(EstimatedMonthlyReducedWaterDemand, 4);
                tnkCalc.CalcRequiredTankStorage(harvestedRainfallDataSum);
                RequiredTankStorage = tnkCalc.RequiredTankStorage;
            }
            else
            {
                tnkCalc = new RWHTankStorageCalculatorEnough();
                tnkCalc.EstimatedMonthlyWaterDemand = Math.Round(EstimatedMonthlyWaterDemand, 4);
                tnkCalc.CalcRequiredTankStorage(harvestedRainfallDataSum);
                RequiredTankStorage = tnkCalc.RequiredTankStorage;
            }

            RequiredTankStorageCalculated = true;
        }

        /// <summary>
        /// Method to Calculate Tank Storage after Detailing performed by user
        /// </summary>
        public void CalculateTankStorage()
        {
            if (TypeOfTank == RWHDetailingType.Circular)
            {
                // Total provided storage is the volume of one tank times the number of identical
                // tanks. Any type other than circular is treated as rectangular.
                double singleTankStorage = (new AboveGroundCircularPondVolume(Dtop, Dbottom, DepthCircular)).GetVolume();
                ProvidedTankStorage = singleTankStorage * nosCircular;
            }
            else // RECTANGLE
            {
                // The last argument is passed as 0 and does not use the sideSlopeRect field.
                double singleTankStorage = (new AboveGroundRectangularPondVolume(Length, Width, DepthRect, 0) as IPondVolumeCalculator).GetVolume();

                ProvidedTankStorage = singleTankStorage * nosRect;
            }
        }

        /// <summary>
        /// Get Average Harvested Rainfall Values per month (Total)
        /// </summary>
        /// <returns></returns>
        public double[] GetAverageHarvestedRainfallValues()
        {
            // This returns the internal array itself, so a caller that changes it changes the
            // stored sum as well.
            if (harvestedRainfallDataSum != null)
            {
                return harvestedRainfallDataSum;
            }

            return new double[12];
        }

        /// <summary>
        /// Reduced Water Demand Values for Graphing
        /// </summary>
        /// <returns></returns>
        public double[] GetReducedWaterDemandValues()
        {
            if (tnkCalc != null)
            {
                double monthlyWater = tnkCalc.EstimatedMonthlyWaterDemand;
                // The graph shows a flat line at the monthly demand the calculator was given,
                // repeated for all 12 months.
                return new double[12] { monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater, monthlyWater };
            }

            return new double[12];
        }

        /// <summary>
        /// Cumulative Harvested Rainfall Values per month
        /// </summary>
        /// <returns></returns>
        public double[] GetCumulativeHarvestedRainfallValues()
        {
            // The cumulative series, the starting month and the optimized month exist only on the
            // NotEnough calculator. Otherwise the method returns zeros or -1.
            RWHTankStorageCalculatorNotEnough calc = tnkCalc as RWHTankStorageCalculatorNotEnough;

            if (calc != null)
            {
                return calc.RearrangedCumulatedHarvestedRF;
            }

            return new double[12];
        }

        /// <summary>
        /// Cumulative Reduced Water Demand Values per month
        /// </summary>
        /// <returns></returns>
        public double[] GetCumulativeReducedWaterDemandValues()
        {
            RWHTankStorageCalculatorNotEnough calc = tnkCalc as RWHTankStorageCalculatorNotEnough;

            if (calc != null)
            {
                return calc.RearrangedCumulatedReducedHarvestedRF;
            }

            return new double[12];
        }

        /// <summary>
        /// Get Starting Month
        /// </summary>
        public int GetStartingMonth()
        {
            RWHTankStorageCalculatorNotEnough calc = tnkCalc as RWHTankStorageCalculatorNotEnough;

            if (calc != null)
            {
                return calc.StartingMonth;
            }

            return -1;
        }

        /// <summary>
        /// Get the Optimized size base on the calculator
        /// </summary>
        public int GetMonthWithOptimizedSize()
        {
            RWHTankStorageCalculatorNotEnough calc = tnkCalc as RWHTankStorageCalculatorNotEnough;

            if (calc != null)
            {
                return calc.MaxCollectibleMonth;
            }

            return -1;
        }

        /// <summary>
        /// Get Water Demand Difference (Per Month) (Provided (Rainfall) - Demand) : (+) Deficit (-) Excess
        /// </summary>
        public double[] GetWaterDemandDifferenceValues()
        {
            // The differences and the iteration results exist only on the Enough calculator. When
            // another calculator or none is present, the method returns zeros, -1 or 0.
            RWHTankStorageCalculatorEnough calc = tnkCalc as RWHTankStorageCalculatorEnough;

            if (calc != null)
            {
                return calc.WaterDemandDifference;
            }

            return new double[12];
        }

        /// <summary>
        /// Iterated Results When Rainfall is Enough to Cover Monthly Water Usage
        /// </summary>
        public double[] GetIteratedArrayValues(int month)
        {
            RWHTankStorageCalculatorEnough calc = tnkCalc as RWHTankStorageCalculatorEnough;

            if (calc != null)
            {
                return calc.GetIteratedArray(month);
            }

            return new double[12];
        }

        /// <summary>
        /// Get Number of Empty Tank
        /// </summary>
        public int GetNumberOfEmptyTank(int month)
        {
            RWHTankStorageCalculatorEnough calc = tnkCalc as RWHTankStorageCalculatorEnough;

            if (calc != null)
            {
                return calc.NumberOfEmptyTank(month);
            }

            return -1;
        }

        /// <summary>
        /// Get Min Tank Storage Reccoreded During Iteration
        /// </summary>
        public double GetMinRequiredTankStorage(int month)
        {
            RWHTankStorageCalculatorEnough calc = tnkCalc as RWHTankStorageCalculatorEnough;

            if (calc != null)
            {
                // The largest value in the iteration for the given month is taken as that month's
                // minimum required storage.
                return calc.GetIteratedArray(month).Max();
            }

            return 0;
        }

        /// <summary>
        /// Rooftop Average Harvested Rainfall Values per month
        /// </summary>
        public double[] GetRooftopAvgHarvestedRainfallValues()
        {
            if (harvestedRainfallDataRooftop != null)
            {
                return harvestedRainfallDataRooftop;
            }

            return new double[12];
        }

        /// <summary>
        /// Impervious Pavement Average Harvested Rainfall Values per month
        /// </summary>
        public double[] GetImpPavementAvgHarvestedRainfallValues()
        {
            if (harvestedRainfallDataImpPavement != null)
            {
                return harvestedRainfallDataImpPavement;
            }

            return new double[12];
        }

        /// <summary>
        /// Landscape Average Harvested Rainfall Values per month
        /// </summary>
        public double[] GetLandscapeAvgHarvestedRainfallValues()
        {
            if (harvestedRainfallDataLandscape != null)
            {
                return harvestedRainfallDataLandscape;
            }

            return new double[12];
        }
    }
}
