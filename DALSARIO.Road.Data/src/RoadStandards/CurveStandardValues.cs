/*
 * Derives the design standard values for one curve (minimum radius, proposed superelevation type
 * and rate, and minimum spiral runoff length) by combining the inherited DesignParam with the
 * curve's design speed and radius. Each property names the values it depends on in Delegator
 * attributes. The heavier ones compute inside GetCached under a fixed key. The superelevation and
 * runoff lookups swallow exceptions and fall back to 0, 0.025 or Invalid.
 * MinLengthRunoffSpiralCurve builds on MinRadius, which builds on MinRadiusCalc, so the whole
 * chain yields 0 until DesignParam is set.
 */
namespace DALSARIO.Road.Data.RoadStandards
{
    using RenviTra.Engine;
    using RenviTra.Engine.Standards;
    using RenviTra.Engine.Superelevation;
    using Library.Mvvm;
    using MiTS.Common.Data.Serialization;
    using Library.Serialization;
    using Entities.Horizontal;
    using Entities.Superelevation;
    using Parameters.Design;

    /// <summary>
    /// Provides access to values against the relevant design standard for a curve
    /// Prepares standard from current cartesian values
    /// Control visibility and availability of settings can be extracted from this class
    /// </summary>
    public class CurveStandardValues : RoadStandardValues
    {
        /// <summary>
        /// Destination - parent class for all constrained parameters
        /// Is essentially a curve within an alignment element
        /// </summary>
        private ICurveStandardsConstrained Curve { get; set; }

        /// <summary>
        /// Created once in the constructor and read only by SuggestedRunoutLength, keyed on the
        /// curve's design speed.
        /// </summary>
        private RunoutTable _roundoutTable;


        public CurveStandardValues(ICurveStandardsConstrained parent)
        {
            Curve = parent;
            RaisePropertyChanged(() => Curve);
            _roundoutTable = new RunoutTable();
        }

        // NOTE - Road parameters specific
        [Delegator("DesignParam", "DesignStandards")]
        [Delegator("DesignParam", "Horizontal", "MinRadiusStandards")]
        public ICurveRoadRadius MinRadiusCalc
        {
            get
            {
                // With no design parameter there is no standard to consult, so this returns null,
                // which MinRadius turns into 0.
                if (DesignParam == null)
                {
                    return null;
                }

                // When radius standards are switched off, a VoidRadiusCalc is returned instead of
                // null, so MinRadius still has a calculator to call.
                if (DesignParam.Horizontal.MinRadiusStandards != HorizontalAlignmentParams.RadiusStandards.None)
                {
                    return DesignParam.GetStandards().MinRadiusCalc;
                }

                return new VoidRadiusCalc();
            }
        }


        [Delegator("DesignParam", "Superelevation")]
        public SuperelevationParams SuperelevationSettings => DesignParam?.Superelevation;

        // NOTE - Road parameters specific
        [Delegator("DesignParam", "DesignStandards")]
        public IRSCSuperevelationTableFactory SuperelvationTableProvider => DesignParam?.GetStandards().MinLengthRSCCalc;

        [Delegator("SuperelevationSettings", "MaxSupereRural")]
        [Delegator("SuperelevationSettings", "MaxSupereUrban")]
        [Delegator("LocationType")]
        public double MaxSuperElevationRate
        {
            get
            {
                // SuperelevationSettings is null whenever DesignParam is null, and the maximum
                // rate is then 0.
                if(SuperelevationSettings == null)
                {
                    return 0;
                }

                // Only Rural uses the rural maximum; every other location type falls through to
                // the urban maximum.
                if(LocationType == TypeOfLocation.Rural)
                {
                    return SuperelevationSettings.MaxSupereRural;
                }

                return SuperelevationSettings.MaxSupereUrban;
            }
        }

        [Delegator("SuperelevationSettings", "SuperETable")]
        [Delegator("SuperelvationTableProvider")]
        [Delegator("LocationType")]
        [Delegator("Curve", "DesignSpeed")]
        [Delegator("Curve", "Radius")]
        public SuperelevationValueType ProposedSuperElevationType
        {
            get
            {
                // The result starts as Invalid and changes only if the table lookup returns. A
                // missing provider or any exception leaves it Invalid.
                return GetCached(
                    () =>
                    {
                        // The value is unsupported, unless we say otherwise later on
                        var result = SuperelevationValueType.Invalid;
                        if(SuperelvationTableProvider == null)
                        {
                            return result;
                        }

                        try
                        {
                            double rate;
                            // Only the returned type is kept here; the rate written to the out
                            // parameter is ignored, and ProposedSuperElevationRate repeats the
                            // same lookup for it.
                            result = SuperelvationTableProvider.Table(SuperelevationSettings.SuperETable).GetSuperelevation(
                                Curve.DesignSpeed, 
                                Curve.Radius, 
                                out rate);
                        }
                        catch
                        {
                        }

                        return result;
                    }, "ProposedSuperElevationType");
            }
        }

        private const double DEFAULT_SUPERE_RATE = 0.025;

        [Delegator("SuperelevationSettings", "SuperETable")]
        [Delegator("SuperelvationTableProvider")]
        [Delegator("LocationType")]
        [Delegator("Curve", "DesignSpeed")]
        [Delegator("Curve", "Radius")]
        public double ProposedSuperElevationRate
        {
            get
            {
                // There are three outcomes. With no provider, or when the lookup throws, the
                // result is 0.0. When the lookup returns Value, the looked-up rate is used. Any
                // other type gives DEFAULT_SUPERE_RATE. For example, Value with 0.06 gives 0.06,
                // while Invalid gives 0.025.
                return GetCached(
                    () =>
                    {
                        if(SuperelvationTableProvider == null)
                        {
                            return 0.0;
                        }

                        var result = DEFAULT_SUPERE_RATE;

                        try
                        {
                            double value;

                            var superelevation_type = SuperelvationTableProvider.Table(SuperelevationSettings.SuperETable).GetSuperelevation(
                                Curve.DesignSpeed,
                                Curve.Radius,
                                out value);

                            // The out value is trusted only when the table says it holds a real
                            // rate.
                            if(superelevation_type == SuperelevationValueType.Value)
                            {
                                result = value;
                            }
                        }
                        catch
                        {
                            result = 0.0;
                        }

                        return result;
                    }, "ProposedSuperElevationRate");
            }
        }


        [Delegator("MinRadiusCalc")]
        [Delegator("Curve", "DesignSpeed")]
        [Delegator("MaxSuperElevationRate")]
        public int MinRadius
        {
            get
            {
                return GetCached(
                    () =>
                    {
                        // This yields 0 without DesignParam. Unlike the superelevation lookups, it
                        // is not wrapped in a try, so an exception from GetMinRadius reaches the
                        // caller.
                        return MinRadiusCalc == null ? 0 : MinRadiusCalc.GetMinRadius(Curve.DesignSpeed, LocationType);
                    }, "MinRadius");
            }
        }

        [Delegator("Curve", "DesignSpeed")]
        public double SuggestedRunoutLength
        {
            get
            {
                // Depends only on design speed, and it is not cached or guarded against
                // exceptions.
                return _roundoutTable.GetValue(Curve.DesignSpeed);
            }
        }

        [Delegator("MinRadius")]
        [Delegator("Curve", "Radius")]
        [Delegator("SuperelvationTableProvider")]
        [Delegator("LocationType")]
        [Delegator("Curve", "DesignSpeed")]
        [Delegator("SuperelevationSettings", "SuperETable")]
        [Delegator("DesignParam", "Horizontal", "SpiralRunoffCalculation")]
        [Delegator("DesignParam", "Horizontal", "RunOutCalculation")]
        public double MinLengthRunoffSpiralCurve
        {
            get
            {
                return GetCached(
                    () =>
                    {
                        try
                        {
                            if(SuperelvationTableProvider == null)
                            {
                                return 0.0;
                            }

                            // The radius is clamped up to the standard minimum before the spiral
                            // lookup. For example, radius 150 with MinRadius 200 looks up 200. A
                            // MinRadius of 0 leaves the radius unchanged.
                            var min_radius = MinRadius;
                            var radius = Curve.Radius;

                            if(radius < min_radius)
                            {
                                radius = min_radius;
                            }

                            // In UserDefinedUnaltered mode the runout table value by design speed
                            // is returned, ignoring radius and the superelevation table.
                            if(DesignParam.Horizontal.SpiralRunoffCalculation == SpiralRunoffCalculation.UserDefinedUnaltered)
                            {
                                return SuggestedRunoutLength;
                            }

                            // DesignParam is not null-checked here, but a non-null
                            // SuperelvationTableProvider implies it was set.
                            return SuperelvationTableProvider.Table(SuperelevationSettings.SuperETable).GetSpiralLength(Curve.DesignSpeed, radius);
                        }
                        catch
                        {
                            // Any failure in the lookups above gives a minimum length of 0.
                            return 0.0;
                        }
                    }, "MinLengthRunoffSpiralCurve");
            }
        }

    }
}
