using DALSARIO.Library.Mvvm;
using DALSARIO.PondCAD.Data.Entities.ESCP;
using System;

namespace DALSARIO.PondCAD.Data.Engines.ESCP
{
    public class SoilDataEngine : ObservableObject
    {
        public SoilData SoilData { get; }
        public RainfallInfo RainfallInfo { get; }
        public SoilZoneCondition SoilZoneCondition { get; }
        public SoilDataEngine(SoilData soilData, SoilZoneCondition soilZoneCondition,
             RainfallInfo rainfallInfo)
        {
            SoilData = soilData;
            SoilZoneCondition = soilZoneCondition;
            RainfallInfo = rainfallInfo;

            // Change notifications are raised for all three inputs once they are assigned.
            RaisePropertyChanged(nameof(SoilData));
            RaisePropertyChanged(nameof(SoilZoneCondition));
            RaisePropertyChanged(nameof(RainfallInfo));
        }

        [Delegator(nameof(RainfallInfo), nameof(Entities.ESCP.RainfallInfo.R))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.K))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.LS))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.CFactor))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.PFactor))]
        public double A => RainfallInfo.R * SoilData.K * SoilData.LS * SoilData.CFactor * SoilData.PFactor;

        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.RunoffCoefficient))]
        [Delegator(nameof(RainfallInfo), nameof(Entities.ESCP.RainfallInfo.I))]
        [Delegator(nameof(SoilZoneCondition), nameof(Entities.ESCP.SoilZoneCondition.Area))]
        public double Q => SoilData.RunoffCoefficient * RainfallInfo.I * SoilZoneCondition.Area / 360d; //360 here for unit conversion

        /// <summary>
        /// A triangle with base 2·Tc, converted to seconds by ×60, and height Q, so it reduces to
        /// Tc·60·Q. Example: Tc 15 and Q 0.2 give 0.5 × 1800 × 0.2 = 180.
        /// </summary>
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.Tc))]
        [Delegator(nameof(Q))]
        public double Volume => 0.5 * (2 * SoilData.Tc * 60) * Q;

        /// <summary>
        /// Raises Volume·Q to the power 0.56, then multiplies by 89.6 and by the four soil factors
        /// used in A, without R. Since Volume is proportional to Q, Y grows as Q to the power 1.12.
        /// </summary>
        [Delegator(nameof(Volume))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.K))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.LS))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.CFactor))]
        [Delegator(nameof(SoilData), nameof(Entities.ESCP.SoilData.PFactor))]
        public double Y => 89.6 * Math.Pow(Volume * Q, 0.56) * (SoilData.K * SoilData.LS * SoilData.CFactor * SoilData.PFactor);
    }
}
