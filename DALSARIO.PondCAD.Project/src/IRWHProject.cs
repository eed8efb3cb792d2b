/*
 * Declares the rainwater harvesting project contracts: IRWHProject, IRWHProject_MSMA2 and
 * IRWHProject_MSMA2_WaterBalance. Settable properties carry the inputs, such as monthly rainfall,
 * catchment areas, coefficients, demand figures and tank dimensions, while getter-only properties
 * carry results. The void Calc and Calculate methods return nothing, so their outcome can only be
 * read back through those getters and the Get methods. IRWHProject and the water balance interface
 * declare the same members. The MSMA 2 interface drops the graph settings and the split catchment
 * inputs and adds per-capita demand and total capita.
 */
using System.Collections.Generic;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public interface IRWHProject : IPMProject
    {
        bool[] GraphShowPoint { get; set; }
        bool[] GraphShowValue { get; set; }
        // Calculation Data
        double[] AvgMonthlyRainfallData { get; set; }
        /// <summary>
        /// Unlike the monthly array above it, this has no setter, so callers can only read it.
        /// </summary>
        double AvgYearlyRainfall { get; }

        // Determination of Effective Catchment Area
        double RoofFootprint { get; set; }
        double ImpPavementCA { get; set; }
        double LandscapeCA { get; set; }

        // Determination of Rational Coefficient C Factor
        double RoofRCC { get; set; }
        double ImpPavementRCC { get; set; }
        double LandscapeRCC { get; set; }

        // Determination of Harvested Rainfall
        double AvgDaysPerMonth { get; set; }
        double HarvestedRainfallRooftop { get; }
        double HarvestedRainfallImpPavement { get; }
        double HarvestedRainfallLandscape { get; }
        double TotalYearlyHarvestedRainfall { get; }
        /// <summary>
        /// HarvestedRainfallCalculated is getter-only, while RequiredTankStorageCalculated below it
        /// has a setter, so a caller can change that second flag directly.
        /// </summary>
        bool HarvestedRainfallCalculated { get; }

        //Determination of Water Demand
        bool RequiredTankStorageCalculated { get; set; }
        /// <summary>
        /// Only the list reference is getter-only; an IList may still accept Add or Remove if the
        /// implementation returns a mutable list. Separately, AddIndoorAppliance and
        /// AddOutdoorAppliance take an appliance name, unit, average water used and frequency.
        /// </summary>
        IList<WaterUsagePerAppliance> Indoor { get; }
        IList<WaterUsagePerAppliance> Outdoor { get; }
        double TotalIndoorWaterDemand { get; }
        double TotalOutdoorWaterDemand { get; }
        double AvgDailyWaterDemand { get; }
        double AvgMonthlyWaterDemand { get; }
        double AvgYearlyWaterDemand { get; }
        double MaxDailyWaterDemand { get; }
        double EstimatedMonthlyWaterDemand { get; }

        double EstimatedMonthlyReducedWaterDemand { get; }
        double AvgDailyReducedWaterDemand { get; }
        double AvgMonthlyReducedWaterDemand { get; }
        double AvgYearlyReducedWaterDemand { get; }
        double RequiredTankStorage { get; }
        double ProvidedTankStorage { get; }

        // Details on How to Obtain at Different Location
        RWHDetailingType TypeOfTank { get; set; }

        // Rectangular
        double Length { get; set; }
        double Width { get; set; }
        double DepthRect { get; set; }
        int NosRect { get; set; }

        // Trapezoidal
        double Dtop { get; set; }
        double Dbottom { get; set; }
        double DepthCircular { get; set; }
        int NosCircular { get; set; }

        void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        /// <summary>
        /// CalculateHarvestedRainfall, CalcRequiredTankStorage and CalculateTankStorage take no
        /// arguments, so any input they use must already be set on the project.
        /// </summary>
        void CalculateHarvestedRainfall();
        void CalcRequiredTankStorage();
        void CalculateTankStorage();

        double[] GetRooftopAvgHarvestedRainfallValues();
        double[] GetImpPavementAvgHarvestedRainfallValues();
        double[] GetLandscapeAvgHarvestedRainfallValues();
        double[] GetAverageHarvestedRainfallValues();
        double[] GetReducedWaterDemandValues();
        double[] GetCumulativeHarvestedRainfallValues();
        double[] GetCumulativeReducedWaterDemandValues();
        /// <summary>
        /// GetStartingMonth and GetMonthWithOptimizedSize return int, the same type the month
        /// parameters below take; the interface sets no month range or base.
        /// </summary>
        int GetStartingMonth();
        int GetMonthWithOptimizedSize();
        double[] GetWaterDemandDifferenceValues();
        /// <summary>
        /// Each of these three takes the month as an argument and returns a result for it: an
        /// array, a storage figure and an int.
        /// </summary>
        double[] GetIteratedArrayValues(int month);
        double GetMinRequiredTankStorage(int month);
        int GetNumberOfEmptyTank(int month);
        void ResetGraphSetting();
    }

    /// <summary>
    /// The Description text equals ModuleProjectDescription.MSMA2.RWH, just as the water balance
    /// interface's text equals MSMA2.RWHWaterBalance.
    /// </summary>
    [System.ComponentModel.Description("RWH MSMA 2")]
    public interface IRWHProject_MSMA2 : IPMProject
    {
        // Calculation Data
        double[] AvgMonthlyRainfallData { get; set; }
        int RainfallTableSelectedIndex { get; set; }
        /// <summary>
        /// Location here is a settable string with no SetLocation method, unlike the OSD and
        /// sediment basin contracts.
        /// </summary>
        string Location { get; set; }
        double AverageAnnualRainfallYieldDetail { get; set; }

        // Determination of Effective Catchment Area
        double RoofFootprint { get; set; }

        //Determination of Water Demand
        double AvgDaysPerMonth { get; set; }
        double WaterDemandPerCapita { get; set; }
        double TotalCapita { get; set; }
        double AverageAnnualRainwaterYield { get; }
        double AnnualWaterDemand { get; }
        double PercentageOfARRYOverAnnualWaterDemand { get; }
        double PercentageOfARRYOverAnnualRainwaterDemand { get; }

        /// <summary>
        /// These two getter-only flags sit beside the parameterless CalcAnnualWaterDemand and
        /// CalcAvgYearlyWaterDemand, neither of which returns a value.
        /// </summary>
        bool AnnualWaterDemandCalculated { get; }
        bool AvgYearlyWaterDemandCalculated { get; }
        IList<WaterUsagePerAppliance> Indoor { get; }
        IList<WaterUsagePerAppliance> Outdoor { get; }
        double TotalIndoorWaterDemand { get; }
        double TotalOutdoorWaterDemand { get; }
        double AvgDailyWaterDemand { get; }
        double AvgMonthlyWaterDemand { get; }
        double AvgYearlyWaterDemand { get; }
        double RequiredTankStorage { get; }
        double ProvidedTankStorage { get; }

        // Details on How to Obtain at Different Location
        RWHDetailingType TypeOfTank { get; set; }

        // Rectangular
        double Length { get; set; }
        double Width { get; set; }
        double DepthRect { get; set; }
        int NosRect { get; set; }

        // Trapezoidal
        double Dtop { get; set; }
        double Dbottom { get; set; }
        double DepthCircular { get; set; }
        int NosCircular { get; set; }

        void CalcAnnualWaterDemand();
        void CalcAvgYearlyWaterDemand();
        void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        void CalculateTankStorage();

        /// <summary>
        /// The MSMA 2 interface keeps the same chart-value Get methods as IRWHProject but declares
        /// no GraphShowPoint, GraphShowValue or ResetGraphSetting.
        /// </summary>
        double[] GetRooftopAvgHarvestedRainfallValues();
        double[] GetImpPavementAvgHarvestedRainfallValues();
        double[] GetLandscapeAvgHarvestedRainfallValues();
        double[] GetAverageHarvestedRainfallValues();
        double[] GetReducedWaterDemandValues();
        double[] GetCumulativeHarvestedRainfallValues();
        double[] GetCumulativeReducedWaterDemandValues();
        int GetStartingMonth();
        int GetMonthWithOptimizedSize();
        double[] GetWaterDemandDifferenceValues();
        double[] GetIteratedArrayValues(int month);
        double GetMinRequiredTankStorage(int month);
        int GetNumberOfEmptyTank(int month);
    }

    /// <summary>
    /// This interface declares exactly the members of IRWHProject, member for member. The two are
    /// still unrelated types, so a reference of one cannot be assigned to the other without a cast
    /// that the implementing class must support.
    /// </summary>
    [System.ComponentModel.Description("RWH Water Balance MSMA 2")]
    public interface IRWHProject_MSMA2_WaterBalance : IPMProject
    {
        bool[] GraphShowPoint { get; set; }
        bool[] GraphShowValue { get; set; }
        // Calculation Data
        double[] AvgMonthlyRainfallData { get; set; }
        double AvgYearlyRainfall { get; }

        // Determination of Effective Catchment Area
        double RoofFootprint { get; set; }
        double ImpPavementCA { get; set; }
        double LandscapeCA { get; set; }

        // Determination of Rational Coefficient C Factor
        double RoofRCC { get; set; }
        double ImpPavementRCC { get; set; }
        double LandscapeRCC { get; set; }

        // Determination of Harvested Rainfall
        double AvgDaysPerMonth { get; set; }
        double HarvestedRainfallRooftop { get; }
        double HarvestedRainfallImpPavement { get; }
        double HarvestedRainfallLandscape { get; }
        double TotalYearlyHarvestedRainfall { get; }
        bool HarvestedRainfallCalculated { get; }

        //Determination of Water Demand
        bool RequiredTankStorageCalculated { get; set; }
        IList<WaterUsagePerAppliance> Indoor { get; }
        IList<WaterUsagePerAppliance> Outdoor { get; }
        double TotalIndoorWaterDemand { get; }
        double TotalOutdoorWaterDemand { get; }
        double AvgDailyWaterDemand { get; }
        double AvgMonthlyWaterDemand { get; }
        double AvgYearlyWaterDemand { get; }
        double MaxDailyWaterDemand { get; }
        double EstimatedMonthlyWaterDemand { get; }

        double EstimatedMonthlyReducedWaterDemand { get; }
        double AvgDailyReducedWaterDemand { get; }
        double AvgMonthlyReducedWaterDemand { get; }
        double AvgYearlyReducedWaterDemand { get; }
        double RequiredTankStorage { get; }
        double ProvidedTankStorage { get; }

        // Details on How to Obtain at Different Location
        RWHDetailingType TypeOfTank { get; set; }

        // Rectangular
        double Length { get; set; }
        double Width { get; set; }
        double DepthRect { get; set; }
        int NosRect { get; set; }

        // Trapezoidal
        double Dtop { get; set; }
        double Dbottom { get; set; }
        double DepthCircular { get; set; }
        int NosCircular { get; set; }

        void AddIndoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        void AddOutdoorAppliance(string appliance, string unit, double avgWtrUsed, double frequency);
        void CalculateHarvestedRainfall();
        void CalcRequiredTankStorage();
        void CalculateTankStorage();

        double[] GetRooftopAvgHarvestedRainfallValues();
        double[] GetImpPavementAvgHarvestedRainfallValues();
        double[] GetLandscapeAvgHarvestedRainfallValues();
        double[] GetAverageHarvestedRainfallValues();
        double[] GetReducedWaterDemandValues();
        double[] GetCumulativeHarvestedRainfallValues();
        double[] GetCumulativeReducedWaterDemandValues();
        int GetStartingMonth();
        int GetMonthWithOptimizedSize();
        double[] GetWaterDemandDifferenceValues();
        double[] GetIteratedArrayValues(int month);
        double GetMinRequiredTankStorage(int month);
        int GetNumberOfEmptyTank(int month);
        void ResetGraphSetting();
    }
}
