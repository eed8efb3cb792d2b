/*
 * Sizes a detention pond by level-pool routing of rational-method inflow hydrographs through a
 * stage-storage table and stacked outlet curves. CalculateStorageRequirement builds one hydrograph
 * per distinct ARI and a storage table in 0.05 depth steps from the selected area provider. The
 * minor orifice, major orifice and weir steps each build a stage-discharge curve aligned row for
 * row with that table, derive K = 2S/Δt + Q, and rebuild the routing tables for every rational
 * duration. Later curves add onto earlier ones, so the resets cascade from storage to minor to
 * major to weir. Versioned binary serialization restores inputs and curves, then recomputes
 * hydrographs and tables.
 */
using DALSARIO.Geometry;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using IPondAreaProvider = DALSARIO.PondCAD.Engine.DetPond.IPondAreaProvider;
using RectangularPond = DALSARIO.PondCAD.Engine.DetPond.RectangularPond;
using IrregularPond = DALSARIO.PondCAD.Engine.DetPond.IrregularPond;
using DetDrainPond = DALSARIO.PondCAD.Engine.DetPond.DetDrainPond;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Holds both the design inputs (geometry choice, orifice and weir dimensions, levels) and the
    /// computed curves and routing tables. Computed lists may be null before their step runs or
    /// after a reset, so anything reading them must allow for null.
    /// </summary>
    public class DetPondSizingDevelopment_MSMA2_Rational
        : IMESSerialize, IOutputResettable, IMESCopy<DetPondSizingDevelopment_MSMA2_Rational>
    {
        /// <summary>
        /// Supplies the ARIs, IDF coefficients, pre- and post-development catchment data, outlet
        /// equation settings and the level-pool routing time step used throughout.
        /// </summary>
        private IDetPondProject_MSMA2_Rational _parent;
        /// <summary>
        /// Minor primary orifice stage-discharge rows, one per StorageRelations row. The major and
        /// weir curves add onto these discharges, so these rows must exist before either of those
        /// is built.
        /// </summary>
        private List<IDischargeRelation> dischargeRelations;
        /// <summary>
        /// Major curve. When the major outlet is designed, this is the major orifice plus the minor
        /// discharge. Otherwise it is the minor orifice alone. It is null after ResetMajorOutput.
        /// </summary>
        private List<IDischargeRelation> dischargeRelations2;
        /// <summary>
        /// Weir discharge with the primary outlet discharge added at each stage, so the spillway
        /// routing sees total outflow.
        /// </summary>
        private List<IDischargeRelation> weirDischargeRelations;

        /// <summary>
        /// Each routing-table accessor delegates to the current DetPond_RountingTableAriTableList.
        /// They follow whatever list the last rebuild or ResetOutletTab installed.
        /// </summary>
        public DetPond_RoutingTable RoutingTableSecondary
        {
            get { return detPond_RountingTableAriTableList.RoutingTableSecondary; }
        }

        public DetPond_RoutingTable RoutingTableMinor
        {
            get { return detPond_RountingTableAriTableList.RoutingTableMinor; }
        }

        public DetPond_RoutingTable RoutingTableMajor
        {
            get { return detPond_RountingTableAriTableList.RoutingTableMajor; }
        }


        /// <summary>
        /// Inflow hydrograph per distinct ARI, rebuilt wholesale by ensureAllHydrographsExist and
        /// set to null by ResetStorageCalculations. getDetPond_RountingTableAriTable indexes it by
        /// the parent's minor, major or secondary ARI whenever the matching curve exists, so the
        /// entry must be present by then.
        /// </summary>
        public Dictionary<ARIValues, InflowHydrograph> ariList = new Dictionary<ARIValues, InflowHydrograph>();

        /// <summary>
        /// ARI of the pre-development outflow limit, used by PreDevMinorPeakFlow only when the
        /// major primary outlet is not designed separately.
        /// </summary>
        public ARIValues ARIMinorBasinOutflow { get; set; } = ARIValues.TwoYears;

        /// <summary>
        /// Backing field of DesignPrimaryOutletMajor. The calculation methods read it directly, and
        /// only assignments through the property trigger the major reset.
        /// </summary>
        private bool _shouldDesignPOMajor = true;


        /// <summary>
        /// Routing results: one table set per rational duration. getDetPond_RountingTableAriTable
        /// and ResetOutletTab replace it wholesale, and it feeds the critical storm, peak, time and
        /// water-level results.
        /// </summary>
        public DetPond_RountingTableAriTableList detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();

        /// <summary>
        /// K rows for minor routing, parallel to StorageRelations and dischargeRelations by index.
        /// </summary>
        private List<StorageOutflow> prim_outflows = new List<StorageOutflow>();
        /// <summary>
        /// K rows for major routing, parallel to StorageRelations and dischargeRelations2.
        /// </summary>
        private List<StorageOutflow> prim_outflows2 = new List<StorageOutflow>();
        /// <summary>
        /// K rows for emergency spillway routing, parallel to StorageRelations and
        /// weirDischargeRelations.
        /// </summary>
        private List<StorageOutflow> sec_outflows = new List<StorageOutflow>();

        /// <summary>
        /// Only the version 10 and 100 readers set this, and DataCorrection defaults it. Serialize
        /// does not write it.
        /// </summary>
        [Obsolete("Should only be used for legacy deserialization purpose")]
        public ARIValues SecOutlet_ARI { get; set; } = ARIValues.OneHundredYears;

        /// <summary>
        /// One provider per detailing type. All three are kept and serialized together, so
        /// switching CurrentAreaProvider changes the active geometry without discarding the others.
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders =
            new Dictionary<PondDetailingType, IPondAreaProvider>()
            {
                { PondDetailingType.Rectangular, new RectangularPond() },
                { PondDetailingType.Irregular, new IrregularPond() },
                { PondDetailingType.DetDrain, new DetDrainPond() }
            };

        /// <summary>
        /// Sets input defaults only. No curve or table is computed here, and StorageRelations stays
        /// null until CalculateStorageRequirement runs.
        /// </summary>
        public DetPondSizingDevelopment_MSMA2_Rational(IDetPondProject_MSMA2_Rational parent)
        {
            _parent = parent;
            // Goes through the property setter, so ResetMajorOutput runs at once. This nulls
            // dischargeRelations2, prim_outflows2, weirDischargeRelations and sec_outflows.
            DesignPrimaryOutletMajor = true;
            minorOrificeType = OrificeType.Circular;
            majorOrificeType = OrificeType.Circular;

            // Orifice dimensions are whole millimetres. The curve builders convert them with
            // FromMMToM, and CalcSizeofOrifice divides by 1000.
            PriOutlet_OrificeWidthMinor = 100;
            PriOutlet_OrificeWidthMajor = 100;

            PriOutlet_OrificeDepthMinor = 100;
            PriOutlet_OrificeDepthMajor = 100;

            PriOutlet_OrificeDiaMinor = 100;
            PriOutlet_OrificeCountMinor = 1;
            PriOutlet_OrificeDiaMajor = 100;
            PriOutlet_OrificeCountMajor = 1;

            // Weir crest height above the pond invert. Routing adds PondInvertLevel to it to get
            // an absolute level.
            SecOutlet_H = 0.2;
            BCWeir_Base = 2.00;
            // The sharp-crested base starts equal to the broad-crested one. After construction the
            // two are set independently.
            SCWeir_Base = BCWeir_Base;
            // Notch angle in degrees; EffectiveBaseWeir converts it with Deg2Rad before taking the
            // tangent.
            VWeir_Theta = 50.00;
            PWeir_A = 2.00;
            PWeir_B = 2.00;
            PWeir_Y = 2.00;

            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }

        /// <summary>
        /// Clears only the routing results. The stage-discharge and K curves remain, so a later
        /// getDetPond_RountingTableAriTable call rebuilds the tables from them.
        /// </summary>
        public void ResetOutletTab()
        {
            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }


        /// <summary>
        /// Must run before any outlet calculation: the outlet curves take their row count from
        /// StorageRelations, and routing reads the hydrographs placed in ariList. It neither clears
        /// existing outlet curves nor rebuilds the routing tables.
        /// </summary>
        public void CalculateStorageRequirement()
        {
            ensureAllHydrographsExist();
            ComputeStageStorageRelationship(0.05);
        }

        /// <summary>
        /// Rebuilds the minor curve, and also the major curve when no separate major outlet is
        /// designed. Then it regenerates every routing table.
        /// </summary>
        public void CalculateMinorSystemPrimaryOutlets()
        {
            CalcPrimaryOutletForMinor();
            getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// Needs the minor curve to exist already, because a designed major curve is summed with it
        /// row by row.
        /// </summary>
        public void CalculateMajorSystemPrimaryOutlets()
        {
            CalcPrimaryOutletForMajor();
            getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// Needs at least the minor curve, since the weir curve adds the primary outlet discharge
        /// to its own.
        /// </summary>
        public void CalculateSecondaryOutlets()
        {
            CalcEmergencySpillway();
            getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// Each reset clears its own level and calls the next: storage, then minor, then major,
        /// then weir. Every later curve is built on the earlier ones. The routing tables are left
        /// as they are.
        /// </summary>
        public void ResetStorageCalculations()
        {
            StorageRelations = null;
            ariList = null;
            ResetMinorOutput();
        }

        public void ResetMinorOutput()
        {
            dischargeRelations = null;
            prim_outflows = null;
            ResetMajorOutput();
        }

        public void ResetMajorOutput()
        {
            dischargeRelations2 = null;
            prim_outflows2 = null;
            ResetWeirOutput();
        }

        public void ResetWeirOutput()
        {
            weirDischargeRelations = null;
            sec_outflows = null;
        }

        /// <summary>
        /// Tabulates area and cumulative volume at each depth step from the invert up to PondDepth,
        /// using the active area provider. Rectangular ponds use the prismoidal formula; the other
        /// shapes use the average-end-area rule.
        /// </summary>
        public void ComputeStageStorageRelationship(double deltaD)
        {
            List<StorageRelation> storageRelations = new List<StorageRelation>();

            double invlev = AreaProvider.PondInvertLevel;
            // Row 0 sits at the invert with only the base area and dimensions set. Its Depth,
            // Deltad and storage keep their initial values, and the loop below fills rows 1
            // onward.
            storageRelations
                .Add(new StorageRelation
                {
                    Stage = invlev,
                    Area = AreaProvider.GetArea(0),
                    Length = AreaProvider.AreaLength(0),
                    Width = AreaProvider.AreaWidth(0),
                    PreviousArea = 0
                });
            // d is rounded to two decimals after each step, so repeated addition lands on exact
            // multiples such as 0.15 rather than 0.15000000000000002. With step 0.05 and PondDepth
            // 1.0, rows run from 0.05 to 1.0, giving 21 rows including the invert row.
            for (double d = deltaD;
                d <= AreaProvider.PondDepth;
                d += deltaD, d = Math.Round(d, 2))
            {
                storageRelations
                    .Add(new StorageRelation
                    {
                        Stage = Math.Round(invlev + d, 4),
                        Depth = Math.Round(d, 4),
                        Deltad = Math.Round(deltaD, 4),
                        Area = AreaProvider.GetArea(d),
                        Length = AreaProvider.AreaLength(d),
                        Width = AreaProvider.AreaWidth(d)
                    });
            }

            // Rectangular providers give length and width at every level, so the mid-slice area
            // can be formed from averaged sides rather than averaged areas.
            if (CurrentAreaProvider == PondDetailingType.Rectangular)
            {
                for (int i = 1; i < storageRelations.Count; i++)
                {
                    StorageRelation prevSR = storageRelations[i - 1];
                    StorageRelation currSR = storageRelations[i];
                    // Prismoidal slice volume. With step 0.05, 10×10 below and 11×11 above give
                    // MiddleArea 10.5 × 10.5 = 110.25, and Storage (100 + 4 × 110.25 + 121) × 0.05
                    // / 6 ≈ 5.517.
                    currSR.MiddleArea = 0.5 * (currSR.Length + prevSR.Length) * (0.5 * (currSR.Width + prevSR.Width));
                    currSR.PreviousArea = prevSR.Area;
                    currSR.Storage = (currSR.PreviousArea + 4 * currSR.MiddleArea + currSR.Area)
                                     * (currSR.Deltad / 6.0);
                    currSR.TotalStorage = prevSR.TotalStorage + currSR.Storage;
                    // Effective storage accumulates only for slices whose lower row is at or above
                    // WaterStartingLevel. Lower slices leave EffectiveTotalStorage unassigned, so
                    // volume under the starting water level stays out of the effective total.
                    if (storageRelations[i - 1].Stage >= WaterStartingLevel)
                    {
                        currSR.EffectiveTotalStorage = prevSR.EffectiveTotalStorage + currSR.Storage;
                    }
                }

                // Publishes a new list. Outlet curves built earlier keep their old row count, and
                // the index-aligned loops elsewhere rely on equal counts, so those curves must be
                // rebuilt after a geometry change.
                StorageRelations = new List<StorageRelation>(storageRelations);

                return;
            }

            for (int i = 1; i < storageRelations.Count; i++)
            {
                StorageRelation prevSR = storageRelations[i - 1];
                StorageRelation currSR = storageRelations[i];
                // Average-end-area rule: areas 100 and 121 with step 0.05 give MiddleArea 110.5
                // and Storage 110.5 × 0.05 = 5.525.
                currSR.MiddleArea = (prevSR.Area + currSR.Area) / 2.0;
                currSR.PreviousArea = prevSR.Area;
                currSR.Storage = currSR.MiddleArea * currSR.Deltad;
                currSR.TotalStorage = prevSR.TotalStorage + currSR.Storage;
                if (storageRelations[i - 1].Stage >= WaterStartingLevel)
                {
                    currSR.EffectiveTotalStorage = prevSR.EffectiveTotalStorage + currSR.Storage;
                }
            }

            StorageRelations = new List<StorageRelation>(storageRelations);
        }

        /// <summary>
        /// Returns -1 when there is no stage-storage table, otherwise the largest cumulative
        /// volume. Each routing table set is built with this value.
        /// </summary>
        public double MaximumStorage
        {
            get
            {
                var sr = StorageRelations;
                if (sr == null)
                {
                    return -1;
                }

                return sr.Max((s0) => s0.TotalStorage);
            }
        }

        /// <summary>
        /// With the Conditional attribute, calls to this compile away unless DEBUG is defined. Each
        /// run overwrites StageStorageRelationship.txt in the application base directory.
        /// </summary>
        [Conditional("DEBUG")]
        private void printStageStorageRelationship()
        {
            using (StreamWriter writer = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "StageStorageRelationship.txt")))
            {
                writer.WriteLine("Compute Stage Storage Relationship:");
                writer.WriteLine("================================================================");
                writer.WriteLine("Stage   Depth   d     Area   Avg Area    Storage      Total Stg");
                writer.WriteLine("================================================================");
                foreach (StorageRelation sr in StorageRelations)
                {
                    writer.WriteLine("{0,5}   {1:N3}    {2}    {3:N3}    {4:N3}     {5:N3}      {6:N3}",
                        sr.Stage, sr.Depth, sr.Deltad, sr.Area, sr.MiddleArea, sr.Storage, sr.TotalStorage);
                }

                writer.WriteLine();
            }
        }

        /// <summary>
        /// Rebuilds ariList from scratch. For each StormDesignType in enum order, it takes the ARI
        /// the parent maps it to and the PrelimVolEstimation entry at the same index. That list
        /// must therefore follow enum order and hold at least one entry per storm type.
        /// </summary>
        private void ensureAllHydrographsExist()
        {
            var postdev = _parent.PostDev;
            ariList = new Dictionary<ARIValues, InflowHydrograph>();

            //create hydrograph for minor, major and secondary peak flow
            var stormDesignTypes = EnumUtils.GetValues<StormDesignType>().ToArray();
            for (var i = 0; i < stormDesignTypes.Length; i++)
            {
                var stormDesignType = stormDesignTypes[i];
                var ari = _parent.GetARI(stormDesignType);
                var pp = postdev.PrelimVolEstimation[i];

                // When two storm types map to the same ARI, only the first one's hydrograph and
                // preliminary estimate are kept.
                if (!ariList.ContainsKey(ari))
                {
                    InflowHydrograph ihg = CreateInflowHyroGraph(postdev, stormDesignType);

                    // Each (Key, EffectivePeakFlow) pair of the preliminary estimate feeds the
                    // rational-method calculation at the parent's routing time step.
                    var rationalMethod = pp.List
                        .Select(vv => (vv.Key, vv.Value.EffectivePeakFlow))
                        .ToList();

                    ihg.Calculate_RationalMethod(_parent.LevelPoolRoutingTimeStep, rationalMethod);
                    ariList.Add(ari, ihg);
                }
            }
        }

        /// <summary>
        /// Builds an unrouted post-development hydrograph for one storm type from postdev.Tc,
        /// single pervious and impervious area totals, and the parent's IDF coefficient for that
        /// storm type.
        /// </summary>
        private InflowHydrograph CreateInflowHyroGraph(DetPondPostDevelopment_MSMA2_Rational postdev,
            StormDesignType stormDesignType)
        {
            ARIValues ari = _parent.GetARI(stormDesignType);
            var idfCoefficient = _parent.GetIDFCoefficient(stormDesignType);
            return new InflowHydrograph(postdev.Tc, ari, _parent.State, _parent.Location,
                new[] { postdev.totalPerviousArea },
                new[] { postdev.totalImperviousArea },
                _parent.region,
                _parent.IDFParam,
                true)
            {
                Coefficients = idfCoefficient
            };
        }

        /// <summary>
        /// Prefers the minor critical duration recorded by the routing tables. When that is NaN,
        /// for example before any routing, it falls back to the post-development chosen duration.
        /// The result is NaN only if both are.
        /// </summary>
        public double CriticalStormMinor
        {
            get
            {
                double minorCriticalTc = double.NaN;
                if (!double.IsNaN(detPond_RountingTableAriTableList.criticalTimeMinor))
                    minorCriticalTc = detPond_RountingTableAriTableList.criticalTimeMinor;
                if (double.IsNaN(minorCriticalTc))
                    minorCriticalTc = _parent.PostDev.ChoosenCriticalStormDuration;
                return minorCriticalTc;
            }
        }

        /// <summary>
        /// Same fallback as CriticalStormMinor, using the major critical time.
        /// </summary>
        public double CriticalStormMajor
        {
            get
            {
                double majorCriticalTc = double.NaN;
                if (!double.IsNaN(detPond_RountingTableAriTableList.criticalTimeMajor))
                    majorCriticalTc = detPond_RountingTableAriTableList.criticalTimeMajor;
                if (double.IsNaN(majorCriticalTc))
                    majorCriticalTc = _parent.PostDev.ChoosenCriticalStormDuration;
                return majorCriticalTc;
            }
        }

        /// <summary>
        /// Same fallback as CriticalStormMinor, using the secondary critical time.
        /// </summary>
        public double CriticalStormSecondary
        {
            get
            {
                double secondaryCriticalTc = double.NaN;
                if (!double.IsNaN(detPond_RountingTableAriTableList.criticalTimeSecondary))
                    secondaryCriticalTc = detPond_RountingTableAriTableList.criticalTimeSecondary;
                if (double.IsNaN(secondaryCriticalTc))
                    secondaryCriticalTc = _parent.PostDev.ChoosenCriticalStormDuration;
                return secondaryCriticalTc;
            }
        }

        /// <summary>
        /// Maps a storm type to the parent's ARI; any other enum value throws
        /// NotImplementedException.
        /// </summary>
        public ARIValues GetARIValues(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return _parent.ARIMinor;
                case StormDesignType.Major:
                    return _parent.ARIMajor;
                case StormDesignType.Secondary:
                    return _parent.ARISecondary;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the live K list for the storm type, which is null after the matching reset.
        /// </summary>
        List<StorageOutflow> GetStorageOutflow(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return prim_outflows;
                case StormDesignType.Major:
                    return prim_outflows2;
                case StormDesignType.Secondary:
                    return sec_outflows;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the live stage-discharge list for the storm type, null after the matching reset.
        /// </summary>
        public List<IDischargeRelation> GetDischargeRelationship(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return StateDischargeRelations_OrificeMinor;
                case StormDesignType.Major:
                    return StateDischargeRelations_OrificeMajor;
                case StormDesignType.Secondary:
                    return StateDischargeRelations_Weir;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gathers one storm type's table from every duration set, keyed by the set's key and
        /// sorted ascending. A new dictionary is built on each call.
        /// </summary>
        public SortedDictionary<double, DetPond_RoutingTable> GetRoutingTable(StormDesignType stormDesignType)
        {
            SortedDictionary<double, DetPond_RoutingTable> sortedDictionary = new SortedDictionary<double, DetPond_RoutingTable>();
            foreach (var routingTableList in detPond_RountingTableAriTableList.RoutingTableList)
            {
                 sortedDictionary.Add(routingTableList.Key, detPond_RountingTableAriTableList.GetRoutingTable(stormDesignType, routingTableList.Key).Det_RoutingTable);
            }
            return sortedDictionary;
        }

        /// <summary>
        /// Rebuilds all routing results: one table set per rational duration. Each set routes
        /// whichever of the minor, major and weir curves currently exist; a null curve simply has
        /// no table in that set.
        /// </summary>
        public void getDetPond_RountingTableAriTable()
        {
            // Without preliminary estimates there are no durations, so the existing tables are
            // kept unchanged.
            if (_parent.PostDev.PrelimVolEstimation.Count==0)
            {
                return;
            }
            // Replaced rather than cleared, so anything holding the previous list still sees the
            // old tables.
            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();

            // Durations come from the first preliminary estimate only. Every set also receives
            // that full duration list.
            double[] rationalTc = _parent.PostDev.PrelimVolEstimation[0].RationalDurationValues.ToArray();

            for (int count = 0; count < rationalTc.Count(); count++)
            {
                // Each set carries the detailing type, pond depth, MaximumStorage (-1 without a
                // stage table) and its own duration, rationalTc[count].
                var detPond_RoutingTable = new DetPond_RountingTableAriTable(CurrentAreaProvider,
                    AreaProvider.PondDepth, MaximumStorage, rationalTc[count]);

                detPond_RoutingTable.RationalDurationList = _parent.PostDev.PrelimVolEstimation[0].RationalDurationValues.ToList();

                //Level Pool Minor
                if (dischargeRelations != null)
                {

                    // The circular branch passes diameter and count; the other branch passes width
                    // and depth in place of the diameter. Orifice height goes over as an absolute
                    // level: PriOutlet_HMinor plus the invert.
                    if (minorOrificeType == OrificeType.Circular)
                    {
                        detPond_RoutingTable.generateMinorTable(_parent.ARIMinor,
                            ariList[_parent.ARIMinor],
                            StorageRelations,
                            dischargeRelations,
                            prim_outflows,
                            WaterStartingLevel,
                            PriOutlet_HMinor + AreaProvider.PondInvertLevel,
                            PriOutlet_OrificeDiaMinor,
                            PriOutlet_OrificeCountMinor,
                            true,
                            (int)_parent.LevelPoolRoutingTimeStep);
                    }
                    else
                    {
                        detPond_RoutingTable.generateMinorTable(_parent.ARIMinor,
                            ariList[_parent.ARIMinor],
                            StorageRelations,
                            dischargeRelations,
                            prim_outflows,
                            WaterStartingLevel,
                            PriOutlet_HMinor + AreaProvider.PondInvertLevel,
                            PriOutlet_OrificeWidthMinor,
                            PriOutlet_OrificeDepthMinor,
                            PriOutlet_OrificeCountMinor,
                            true, (int)_parent.LevelPoolRoutingTimeStep);
                    }
                }

                //Level Pool Major 
                if (dischargeRelations2 != null)
                {
                    // Without a designed major outlet, the major orifice values are replaced by
                    // NaN and -1. The curve routed is then the minor-only one that
                    // ComputeStageDischargeRelationshipMajor produced.
                    double h2 = _shouldDesignPOMajor ? PriOutlet_HMajor + AreaProvider.PondInvertLevel : double.NaN;
                    int dia2 = _shouldDesignPOMajor ? PriOutlet_OrificeDiaMajor : -1;
                    int d2 = _shouldDesignPOMajor ? PriOutlet_OrificeDepthMajor : -1;
                    int w2 = _shouldDesignPOMajor ? PriOutlet_OrificeWidthMajor : -1;
                    int c2 = _shouldDesignPOMajor ? PriOutlet_OrificeCountMajor : -1;

                    if (majorOrificeType == OrificeType.Circular)
                    {
                        detPond_RoutingTable.generateMajorTable(_parent.ARIMajor,
                            ariList[_parent.ARIMajor],
                            StorageRelations,
                            dischargeRelations2,
                            prim_outflows2,
                            WaterStartingLevel,
                            h2,
                            dia2,
                            c2,
                            true,
                            (int)_parent.LevelPoolRoutingTimeStep);
                    }
                    else
                    {
                        detPond_RoutingTable.generateMajorTable(_parent.ARIMajor,
                            ariList[_parent.ARIMajor],
                            StorageRelations,
                            dischargeRelations2,
                            prim_outflows2,
                            WaterStartingLevel,
                            h2,
                            w2,
                            d2,
                            c2,
                            true,
                            (int)_parent.LevelPoolRoutingTimeStep);
                    }
                }


                // Weir routing uses weirDischargeRelations, which already includes the primary
                // outlet discharge at each stage.
                if (weirDischargeRelations != null)
                {
                    // The weir base is passed as whole millimetres: 2.00 becomes (int)(2.00 ×
                    // 1000) = 2000. The crest level is SecOutlet_H plus the invert.
                    detPond_RoutingTable.generateSecondaryTable(_parent.ARISecondary,
                        ariList[_parent.ARISecondary],
                        StorageRelations,
                        weirDischargeRelations,
                        sec_outflows,
                        WaterStartingLevel,
                        SecOutlet_H + AreaProvider.PondInvertLevel,
                        (int)(BCWeir_Base * 1000),
                        0,
                        true,
                        (int)_parent.LevelPoolRoutingTimeStep);
                }

                //store into list
                detPond_RountingTableAriTableList.addDetPond_RountingTableAriTableList(detPond_RoutingTable);
            }
        }


        /// <summary>
        /// Builds the minor orifice curve with the same 0.05 step and the same row count as
        /// StorageRelations, so row i of each describes the same stage. StorageRelations must be
        /// non-null.
        /// </summary>
        private void ComputeStageDischargeRelationshipMinor()
        {
            if (minorOrificeType == OrificeType.Circular)
            {
                var discRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                    PriOutlet_HMinor,
                    PriOutlet_OrificeDiaMinor.FromMMToM(),
                    PriOutlet_OrificeCountMinor,
                    _parent.OutletEqSettings,
                    0.05,
                    StorageRelations.Count);

                dischargeRelations = new List<IDischargeRelation>(discRelations);
            }
            else
            {
                var disRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                    PriOutlet_HMinor,
                    PriOutlet_OrificeWidthMinor.FromMMToM(),
                    PriOutlet_OrificeDepthMinor.FromMMToM(),
                    PriOutlet_OrificeCountMinor,
                    _parent.OutletEqSettings,
                    0.05,
                    StorageRelations.Count);

                dischargeRelations = new List<IDischargeRelation>(disRelations);
            }
        }

        /// <summary>
        /// Produces the curve routed for the major storm. Its makeup depends on whether a separate
        /// major outlet is designed.
        /// </summary>
        private void ComputeStageDischargeRelationshipMajor()
        {
            IList<IDischargeRelation> discRelations = null;

            //designing primary outlet major? 
            if (_shouldDesignPOMajor)
            {
                if (majorOrificeType == OrificeType.Circular)
                {
                    discRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                        PriOutlet_HMajor,
                        PriOutlet_OrificeDiaMajor.FromMMToM(),
                        PriOutlet_OrificeCountMajor,
                        _parent.OutletEqSettings,
                        0.05,
                        StorageRelations.Count);
                }
                else
                {
                    discRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                        PriOutlet_HMajor,
                        PriOutlet_OrificeWidthMajor.FromMMToM(),
                        PriOutlet_OrificeDepthMajor.FromMMToM(),
                        PriOutlet_OrificeCountMajor,
                        _parent.OutletEqSettings,
                        0.05,
                        StorageRelations.Count);
                }
            }
            //not primary outlet major
            else
            {
                // No separate major outlet: the minor orifice curve is regenerated as a new list
                // instead of sharing dischargeRelations. Changes to one therefore never alter the
                // other.
                if (minorOrificeType == OrificeType.Circular)
                {
                    discRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                        PriOutlet_HMinor,
                        PriOutlet_OrificeDiaMinor.FromMMToM(),
                        PriOutlet_OrificeCountMinor,
                        _parent.OutletEqSettings,
                        0.05,
                        StorageRelations.Count);
                }
                else
                {
                    discRelations = DischargeRelation_Orifice.Generate(AreaProvider.PondInvertLevel,
                        PriOutlet_HMinor,
                        PriOutlet_OrificeWidthMinor.FromMMToM(),
                        PriOutlet_OrificeDepthMinor.FromMMToM(),
                        PriOutlet_OrificeCountMinor,
                        _parent.OutletEqSettings,
                        0.05,
                        StorageRelations.Count);
                }
            }

            //add minor effect
            if (_shouldDesignPOMajor)
            {
                // Row-by-row sum of major and minor discharge, e.g. 0.12 + 0.05 gives 0.17 at that
                // stage. dischargeRelations must exist, and the new curve needs at least as many
                // rows; both take StorageRelations.Count.
                for (var i = 0; i < dischargeRelations.Count; i++)
                {
                    discRelations[i].TotalDischarge += dischargeRelations[i].TotalDischarge;
                }
            }
            else
            {
                for (var i = 0; i < dischargeRelations.Count; i++)
                {
                    discRelations[i].TotalDischarge = discRelations[i].TotalDischarge;
                }
            }

            dischargeRelations2 = new List<IDischargeRelation>(discRelations);
        }


        /// <summary>
        /// Builds the minor level-pool routing function: one row per stage holding the absolute
        /// water level, the orifice head and K = 2S/Δt + Q. It stays index-aligned with
        /// StorageRelations and dischargeRelations.
        /// </summary>
        private void DevelopStorageOutflowFunctionMinor()
        {
            prim_outflows = new List<StorageOutflow>();

            double deltaT = _parent.LevelPoolRoutingTimeStep;
            double invertLev = AreaProvider.PondInvertLevel;

            for (int j = 0; j < StorageRelations.Count; j++)
            {
                // Water level and head are rounded to four decimals. Depth comes from the
                // stage-storage row at the same index.
                prim_outflows
                    .Add(new StorageOutflow
                    {
                        WaterLevel = Math.Round(invertLev + StorageRelations[j].Depth, 4),
                        Ho = Math.Round(dischargeRelations[j].H, 4),
                        Time = deltaT
                    });
            }

            for (int i = 0; i < prim_outflows.Count; i++)
            {
                // Example: TotalStorage 150, TimeInSeconds 300 and TotalDischarge 0.4 give K = 2 ×
                // 150 / 300 + 0.4 = 1.4.
                prim_outflows[i].K
                    = ((2.0 * StorageRelations[i].TotalStorage) / prim_outflows[i].TimeInSeconds)
                      + dischargeRelations[i].TotalDischarge;
            }
        }

        /// <summary>
        /// Same construction as the minor function but over dischargeRelations2. K here therefore
        /// includes minor outflow whenever the major curve was summed with it.
        /// </summary>
        private void DevelopStorageOutflowFunctionMajor()
        {
            double deltaT = _parent.LevelPoolRoutingTimeStep;
            double invertLev = AreaProvider.PondInvertLevel;

            prim_outflows2 = new List<StorageOutflow>();

            for (int j = 0; j < StorageRelations.Count; j++)
            {
                prim_outflows2
                    .Add(new StorageOutflow
                    {
                        WaterLevel = Math.Round(invertLev + StorageRelations[j].Depth, 4),
                        Ho = Math.Round(dischargeRelations2[j].H, 4),
                        Time = deltaT
                    });
            }

            for (int i = 0; i < prim_outflows2.Count; i++)
            {
                prim_outflows2[i].K
                    = (2.0 * StorageRelations[i].TotalStorage / (prim_outflows2[i].TimeInSeconds))
                      + dischargeRelations2[i].TotalDischarge;
            }
        }


        /// <summary>
        /// Without a separate major outlet, the major curve is just the minor orifice, so it is
        /// recomputed at once. Otherwise the old major results no longer match the new minor curve
        /// and are reset. Both paths end by clearing the weir results.
        /// </summary>
        private void CalcPrimaryOutletForMinor()
        {
            ComputeStageDischargeRelationshipMinor();
            DevelopStorageOutflowFunctionMinor();
            if (!_shouldDesignPOMajor)
            {
                CalcPrimaryOutletForMajor();
            }
            else
            {
                ResetMajorOutput();
            }
        }

        /// <summary>
        /// Resets the weir results, because their curve included the previous primary discharge.
        /// </summary>
        private void CalcPrimaryOutletForMajor()
        {
            ComputeStageDischargeRelationshipMajor();
            DevelopStorageOutflowFunctionMajor();
            ResetWeirOutput();
        }

        /// <summary>
        /// DEBUG-only dump to primaryoutlet.txt. Any exception while writing is caught and recorded
        /// as a marker line.
        /// </summary>
        [Conditional("DEBUG")]
        private void printPrimOutput(List<IDischargeRelation> disc, List<StorageOutflow> sflow)
        {
            using (StreamWriter writer =
                File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "primaryoutlet.txt")))
            {
                try
                {
                    writer.WriteLine("Primary Outlet:");
                    writer.WriteLine("\n\nCompute stage-discharge relationship using orifice equation:");
                    writer.WriteLine("================================================================");
                    writer.WriteLine("Stage\tA1 (m)\tH  (m)\tF (m)\tH^1/2 \tTotal Discharge");
                    writer.WriteLine("================================================================");
                    foreach (var r in disc)
                    {
                        writer.WriteLine("{0}\t{1:N3}\t{2:N3}\t{3:N3}",
                            r.Stage, r.H, Math.Sqrt(r.H), r.TotalDischarge);
                    }

                    writer.WriteLine();

                    writer.WriteLine("\n\nDevelop storage-outflow function:");
                    writer.WriteLine("======================================================");
                    writer.WriteLine("Water level\tDepth\tTime dt\tK ((2S/t) + Q)");
                    writer.WriteLine("======================================================");
                    foreach (var r in sflow)
                    {
                        writer.WriteLine("{0:N3}\t\t{1:N3}\t{2}\t{3:N3}",
                            r.WaterLevel, r.Ho, r.Time, r.K);
                    }

                    writer.WriteLine();
                }
                catch
                {
                    writer.WriteLine("---error---");
                }
            }
        }

        /// <summary>
        /// Writes one file per ARI, named from the ARI, "_rt_primary" and the given tag.
        /// </summary>
        [Conditional("DEBUG")]
        private void printPrimaryOutlet(IDictionary<ARIValues, DetPond_RoutingTable> rt, string fnameTag)
        {
            foreach (KeyValuePair<ARIValues, DetPond_RoutingTable> val in rt)
            {
                using (StreamWriter writer =
                    File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        val.Key + "_rt_primary" + fnameTag + ".txt")))
                {
                    val.Value.PrintOutput(writer);
                }
            }
        }


        /// <summary>
        /// Selects the secondary outlet shape used by EffectiveBaseWeir and WeirDischargeGenerator.
        /// </summary>
        public WeirOption WeirOption { get; set; }

        public double BCWeir_Base { get; set; }

        public double VWeir_Theta { get; set; }

        public double SCWeir_Base { get; set; }

        /// <summary>
        /// End contraction count, passed only to the sharp-crested generator.
        /// </summary>
        public uint SCWeir_NEndContraction { get; set; }

        public double PWeir_A { get; set; }
        
        public double PWeir_B { get; set; }
        
        public double PWeir_Y { get; set; }
        
        /// <summary>
        /// Example: A = 2, B = 2, Y = 2 gives Atan2(√2, √2) = π/4 ≈ 0.7854, so X = 2 × (1 − 0.315 ×
        /// 0.7854) ≈ 1.505.
        /// </summary>
        public double PWeir_X => PWeir_B * (1 - 0.315 * Math.Atan2(Math.Sqrt(PWeir_Y), Math.Sqrt(PWeir_A)));

        /// <summary>
        /// Reports the weir base length for the chosen shape; an unhandled WeirOption throws
        /// NotImplementedException.
        /// </summary>
        public double EffectiveBaseWeir
        {
            get
            {
                switch (WeirOption)
                {
                    case WeirOption.BroadCrestedWeir:
                        return BCWeir_Base;
                    case WeirOption.SharpCrestedWeir:
                        return SCWeir_Base;
                    case WeirOption.VNotchWeir:
                        // V-notch width at the pond top: 2·tan(θ/2) times the height from weir
                        // crest to top. With θ = 50°, PondDepth 1.5 and SecOutlet_H 0.2, this
                        // gives 2 × 0.4663 × 1.3 ≈ 1.212.
                        return 2 * Math.Tan(XMath.Deg2Rad(VWeir_Theta) / 2) * (AreaProvider.PondDepth - SecOutlet_H);
                    case WeirOption.ProportionalWeir:
                        return PWeir_B;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Creates the discharge generator for the current WeirOption, giving it the shape inputs,
        /// the weir crest height and the parent's outlet equation settings.
        /// </summary>
        private IDischargeRelationGenerator WeirDischargeGenerator()
        {
            switch (WeirOption)
            {
                case WeirOption.BroadCrestedWeir:
                    return new DischargeRelationBCWeirGenerator(BCWeir_Base, SecOutlet_H,
                        _parent.OutletEqSettings);
                case WeirOption.SharpCrestedWeir:
                    return new DischargeRelationshipSCWeirGenerator(SCWeir_Base, SCWeir_NEndContraction, SecOutlet_H,
                        _parent.OutletEqSettings);
                case WeirOption.VNotchWeir:
                    return new DischargeRelationVNotchWeirGenerator(VWeir_Theta, SecOutlet_H, _parent.OutletEqSettings);
                case WeirOption.ProportionalWeir:
                    return new DischargeRelationProportionalWeirGenerator(PWeir_A, PWeir_B, PWeir_Y, SecOutlet_H, _parent.OutletEqSettings);
                default:
                    throw new NotImplementedException(string.Format("{0} is not implemented", WeirOption));
            }
        }

        /// <summary>
        /// Adds the primary outflow to the weir curve at each stage. It uses the major curve when a
        /// major outlet is designed and that curve exists, otherwise the minor curve, which must
        /// then be non-null. Example: weir 0.80 plus primary 0.17 gives 0.97.
        /// </summary>
        private void ComputeStageDischargeRelationship_Weir()
        {
            var generator = WeirDischargeGenerator();
            IList<IDischargeRelation> disRelsWeir = generator.Generate(AreaProvider.PondInvertLevel,
                0.05,
                StorageRelations.Count);
            List<IDischargeRelation> drels = dischargeRelations;
            if (DesignPrimaryOutletMajor)
            {
                if (dischargeRelations2 != null)
                {
                    drels = dischargeRelations2;
                }
            }

            // Iterates over the primary curve's rows, so the weir curve needs at least as many.
            // Both are generated with StorageRelations.Count rows.
            for (int i = 0; i < drels.Count; i++)
            {
                disRelsWeir[i].TotalDischarge += drels[i].TotalDischarge;
            }


            weirDischargeRelations = new List<IDischargeRelation>(disRelsWeir);
        }


        /// <summary>
        /// Spillway routing function over the weir curve. Unlike the primary functions, it leaves
        /// water levels and heads unrounded.
        /// </summary>
        void DevelopStorageOutflowFunction_EmSpillway()
        {
            sec_outflows = new List<StorageOutflow>();

            double deltaT = _parent.LevelPoolRoutingTimeStep;
            double invertLev = AreaProvider.PondInvertLevel;

            for (int j = 0; j < StorageRelations.Count; j++)
            {
                sec_outflows
                    .Add(new StorageOutflow
                    {
                        WaterLevel = invertLev + StorageRelations[j].Depth,
                        Ho = weirDischargeRelations[j].H,
                        Time = deltaT
                    });
            }

            for (int i = 0; i < sec_outflows.Count; i++)
            {
                sec_outflows[i].K
                    = (2.0 * StorageRelations[i].TotalStorage / (sec_outflows[i].TimeInSeconds))
                      + weirDischargeRelations[i].TotalDischarge;
            }
        }

        /// <summary>
        /// Builds the curve first and then the K rows, because the K rows read
        /// weirDischargeRelations.
        /// </summary>
        internal void CalcEmergencySpillway()
        {
            ComputeStageDischargeRelationship_Weir();
            DevelopStorageOutflowFunction_EmSpillway();
        }

        /// <summary>
        /// Chooses which areaProviders entry supplies geometry. Changing it does not recompute
        /// StorageRelations.
        /// </summary>
        public PondDetailingType CurrentAreaProvider { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException for a detailing type that areaProviders does not hold.
        /// </summary>
        public IPondAreaProvider AreaProvider
        {
            get { return areaProviders[CurrentAreaProvider]; }
        }

        /// <summary>
        /// Every assignment, even of the same value, clears the major and weir results, because
        /// this flag decides how the major curve is composed.
        /// </summary>
        public bool DesignPrimaryOutletMajor
        {
            get { return _shouldDesignPOMajor; }
            set
            {
                _shouldDesignPOMajor = value;
                ResetMajorOutput();
            }
        }



        /// <summary>
        /// Absolute top of the pond: invert plus PondDepth. The freeboard checks measure from it.
        /// </summary>
        double EmbankCrestElevation
        {
            get { return AreaProvider.PondInvertLevel + AreaProvider.PondDepth; }
        }

        /// <summary>
        /// Allowable pre-development minor outflow. With a designed major outlet, it is the
        /// parent's pre-development peak. Otherwise it is recomputed for ARIMinorBasinOutflow from
        /// area-weighted runoff coefficients and that ARI's rainfall intensity.
        /// </summary>
        public double PreDevMinorPeakFlow
        {
            get
            {
                if (_shouldDesignPOMajor)
                {
                    return _parent.PreDev.EffectiveMinorRationalPeakFlow;
                }

                double sumPervious;
                double sumImpervious;

                // check ARI < 10years for the runoff coefficient
                if (ARIMinorBasinOutflow == ARIValues.TwoYears
                    || ARIMinorBasinOutflow == ARIValues.FiveYears
                    || ARIMinorBasinOutflow == ARIValues.TenYears
                )
                {
                    sumPervious = _parent.PreDev.totalPerviousArea == 0
                        ? 0.0
                        : _parent.PreDev.sumPerviousLess10years / _parent.PreDev.totalPerviousArea;
                    sumImpervious = _parent.PreDev.totalImperviousArea == 0
                        ? 0.0
                        : _parent.PreDev.sumImperviousLess10years / _parent.PreDev.totalImperviousArea;
                }
                else
                {
                    sumPervious = _parent.PreDev.totalPerviousArea == 0
                        ? 0.0
                        : _parent.PreDev.sumPerviousMore10years / _parent.PreDev.totalPerviousArea;
                    sumImpervious = _parent.PreDev.totalImperviousArea == 0
                        ? 0.0
                        : _parent.PreDev.sumImperviousMore10years / _parent.PreDev.totalImperviousArea;
                }

                // The hydrograph is used here only for its effective rainfall intensity.
                InflowHydrograph ihg = CalcOutflowLimitHydrograph();
                

                RationalDesignStormPeakFlow rpf = new RationalDesignStormPeakFlow();
                return rpf.getDesignPeakFlow(
                    _parent.PreDev.totalImperviousArea,
                    _parent.PreDev.totalPerviousArea,
                    sumImpervious,
                    sumPervious,
                    ihg.IDFOutput.EffectiveRainfallIntensity);
            }
        }

        /// <summary>
        /// Reuses the parent's stored coefficients when the ARI equals its minor, major or
        /// secondary ARI. These are checked in that order, so an ARI shared by several takes the
        /// minor set. Any other ARI comes from ARI_FCProvider.
        /// </summary>
        private Engine.IDF_MSMA2.FCDetail.CoefficientItem GetCoeffItem(ARIValues ari)
        {
            if (ari == _parent.ARIMinor)
            {
                return _parent.MinorIDFCoeff.Coefficients;
            }
            else if (ari == _parent.ARIMajor)
            {
                return _parent.MajorIDFCoeff.Coefficients;
            }
            else if (ari == _parent.ARISecondary)
            {
                return _parent.SecondaryIDFCoeff.Coefficients;
            }
            else
            {
                return _parent.ARI_FCProvider.GetFC(ari);
            }
        }

        /// <summary>
        /// Pre-development hydrograph for ARIMinorBasinOutflow, built from PreDev.Tc, the
        /// pre-development area totals, and one rational item at PreDev.Tc.
        /// </summary>
        private InflowHydrograph CalcOutflowLimitHydrograph()
        {
            var invihg = new InflowHydrograph(
                _parent.PreDev.Tc,
                ARIMinorBasinOutflow,
                _parent.State,
                _parent.Location,
                new[] { _parent.PreDev.totalPerviousArea },
                new[] { _parent.PreDev.totalImperviousArea },
                _parent.region,
                _parent.IDFParam,
                true);
            
            var coeff = GetCoeffItem(ARIMinorBasinOutflow);
            
            invihg.Coefficients = new Engine.IDF_MSMA2.IDFCoefficient(coeff);
            List<(double tc, double effecivePeakFlow)> rationalMethodItems
                 = new List<(double tc, double effecivePeakFlow)>()
                 {
                     (_parent.PreDev.Tc, _parent.PreDev.EffectiveMinorRationalPeakFlow)
                 };
            

            invihg.Calculate_RationalMethod((double)_parent.LevelPoolRoutingTimeStep,
                rationalMethodItems);
            return invihg;
        }


        #region Parameters Detailed Design Report (DDR)

        /// <summary>
        /// Absolute level below which slices are left out of EffectiveTotalStorage. It is also
        /// passed to every routing table.
        /// </summary>
        public double WaterStartingLevel { get; set; }

        /// <summary>
        /// Height of the minor orifice above the invert. Curve builders get it relative; routing
        /// gets it plus PondInvertLevel.
        /// </summary>
        public double PriOutlet_HMinor { get; set; }

        /// <summary>
        /// Circular orifices use the diameter; any other type uses width and depth.
        /// </summary>
        public OrificeType minorOrificeType { get; set; }

        public int PriOutlet_OrificeWidthMinor { get; set; }

        public int PriOutlet_OrificeDepthMinor { get; set; }

        public int PriOutlet_OrificeDiaMinor { get; set; }
        public int PriOutlet_OrificeCountMinor { get; set; }
        public double PriOutlet_HMajor { get; set; }
        public OrificeType majorOrificeType { get; set; }
        public int PriOutlet_OrificeWidthMajor { get; set; }
        public int PriOutlet_OrificeDepthMajor { get; set; }
        public int PriOutlet_OrificeDiaMajor { get; set; }
        public int PriOutlet_OrificeCountMajor { get; set; }
        public double SecOutlet_H { get; set; }

        #region Medium

        /// <summary>
        /// Is maximum water level is already overflowed by the freeboard?
        /// </summary>
        /// <param name="freeboard"></param>
        /// <param name="overflow">overflow by predefined freeboard</param>
        /// <returns> True when maximum water level is already overflowed by the free board.</returns>
        public bool IsMaxWaterLevelMinorOverflowed(double freeboard, out double overflow)
        {
            // Clearance in millimetres between the crest and the peak minor water level. Crest
            // 10.00 and level 9.70 give 300, so a freeboard of 500 returns true. A level above the
            // crest gives a negative clearance.
            overflow
                =
                UnitConverter.FromMToMM(EmbankCrestElevation - MaxWaterLevel_Minor);
            if (overflow < freeboard)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same clearance test against the peak major water level.
        /// </summary>
        public bool IsMaxWaterLevelMajorOverflowed(double freeboard, out double overflow)
        {
            overflow = UnitConverter.FromMToMM(EmbankCrestElevation - MaxWaterLevel_Major);
            if (overflow < freeboard)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Minor

        /// <summary>
        /// Computed by DetPondTableListHelper over the current routing list, using each set's minor
        /// table.
        /// </summary>
        public double MaxWaterLevel_Minor
        {
            get
            {
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList,
                    (dtTable) => dtTable.Minor);
            }
        }

        #endregion

        #region Major

        public double MaxWaterLevel_Major
        {
            get
            {
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList,
                    (dtTable) => dtTable.Major);
            }
        }

        #endregion

        #region Secondary

        public double MaxWaterLevel_Secondary
        {
            get
            {
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList,
                    (dtTable) => dtTable.Secondary);
            }
        }

        #endregion

        #region Total of Peak flOw

        #region Minor

        /// <summary>
        /// Computed by DetPondTableListHelper over the current routing list, using each set's minor
        /// table.
        /// </summary>
        public double TotalPeakOutflow_Minor
        {
            get
            {
                return DetPondTableListHelper.PeakOutflowFunc(detPond_RountingTableAriTableList,
                    (table) => table.Minor);
            }
        }

        //peak inflow
        public double TotalPeakInflow_Minor
        {
            get
            {
                // A return of 0.0 stands for "no minor routing table", so callers cannot tell it
                // apart from a genuine zero peak.
                var route = RoutingTableMinor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantity(route, (dt) => dt.Inflow);
            }
        }

        //Peak outflow time
        public double TotalPeakOutflow_MinorTime
        {
            get
            {
                var route = RoutingTableMinor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantityTime(route, (dt) => dt.Outflow);
            }
        }

        //Peak Inflow Time
        public double TotalPeakInflow_MinorTime
        {
            get
            {
                var route = RoutingTableMinor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantityTime(route, (dt) => dt.Inflow);
            }
        }

        #endregion

        #region Major

        /// <summary>
        /// Computed by DetPondTableListHelper over the current routing list, using each set's major
        /// table.
        /// </summary>
        public double TotalPeakOutflow_Major
        {
            get
            {
                return DetPondTableListHelper.PeakOutflowFunc(detPond_RountingTableAriTableList,
                    (table) => table.Major);
            }
        }


        //Peak Inflow
        public double TotalPeakInflow_Secondary
        {
            get
            {
                var route = RoutingTableSecondary;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantity(route, (dt) => dt.Inflow);
            }
        }

        public double TotalPeakInflow_Major
        {
            get
            {
                var route = RoutingTableMajor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantity(route, (dt) => dt.Inflow);
            }
        }

        //Peak Outflow Time
        public double TotalPeakOutflow_MajorTime
        {
            get
            {
                var route = RoutingTableMajor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantityTime(route, (dt) => dt.Outflow);
            }
        }
        public double TotalPeakOutflow_SecondaryTime
        {
            get
            {
                var route = RoutingTableSecondary;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantityTime(route, (dt) => dt.Outflow);
            }
        }

        public double TotalPeakInflow_MajorTime
        {
            get
            {
                var route = RoutingTableMajor;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantityTime(route, (dt) => dt.Inflow);
            }
        }

        #endregion

        #region Secondary

        /// <summary>
        /// Unlike the minor and major peak outflows, this reads only the single
        /// RoutingTableSecondary and returns 0.0 without it.
        /// </summary>
        public double TotalPeakOutflow_Secondary
        {
            get
            {
                var route = RoutingTableSecondary;
                if (route == null)
                {
                    return 0.0;
                }
                return DetPondTableHelper.GetMaxQuantity(route, (dt) => dt.Outflow);
            }
        }

        /// <summary>
        /// Time at which the secondary table holds MaxWaterLevel_Secondary, found by exact double
        /// equality through IndexOf. It returns NaN when there is no table or that exact level does
        /// not appear.
        /// </summary>
        public double RetentionTime
        {
            get
            {
                var routing = RoutingTableSecondary;
                if (routing == null)
                    return double.NaN;

                int indexOf = routing.WaterLevel.IndexOf(MaxWaterLevel_Secondary);
                if (indexOf >= 0)
                    return routing.Time[indexOf];

                return double.NaN;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Total open area, in square metres, of all minor orifices of the selected shape.
        /// </summary>
        public double SizeOfOrificeMinor
        {
            get
            {
                if (minorOrificeType == OrificeType.Circular)
                {
                    return CalcSizeofOrifice(PriOutlet_OrificeDiaMinor, PriOutlet_OrificeCountMinor);
                }
                return CalcSizeofOrifice(PriOutlet_OrificeWidthMinor,
                    PriOutlet_OrificeDepthMinor,
                    PriOutlet_OrificeCountMinor);
            }
        }

        public double SizeOfOrificeMajor
        {
            get
            {
                if (majorOrificeType == OrificeType.Circular)
                {
                    return CalcSizeofOrifice(PriOutlet_OrificeDiaMajor, PriOutlet_OrificeCountMajor);
                }
                return CalcSizeofOrifice(PriOutlet_OrificeWidthMajor,
                    PriOutlet_OrificeDepthMajor,
                    PriOutlet_OrificeCountMajor);
            }
        }

        /// <summary>
        /// Example: one 100 mm orifice gives π × 0.1² / 4 ≈ 0.00785 m².
        /// </summary>
        public static double CalcSizeofOrifice(double diameter, int count)
        {
            return Math.PI * (Math.Pow(diameter / 1000.0, 2.0) / 4 * count);
        }

        /// <summary>
        /// Example: two 200 × 100 mm openings give 0.2 × 0.1 × 2 = 0.04 m².
        /// </summary>
        public static double CalcSizeofOrifice(double width, double depth, int count)
        {
            return ((width / 1000.0) * (depth / 1000.0)) * count;
        }

        #endregion

        #region Design Development Data

        // Design Development - Stage-Storage Relation relates a
        // storage volume to a water depth for a given maximum stage

        public List<StorageRelation> StorageRelations { get; private set; }

        /// <summary>
        /// These expose the internal lists themselves, not copies. Each returns null after its
        /// matching reset.
        /// </summary>
        public List<IDischargeRelation> StateDischargeRelations_OrificeMinor =>
            dischargeRelations;

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMinor => prim_outflows;

        public List<IDischargeRelation> StateDischargeRelations_OrificeMajor => dischargeRelations2;

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMajor => prim_outflows2;

        public List<IDischargeRelation> StateDischargeRelations_Weir => weirDischargeRelations;

        public IList<StorageOutflow> StorageOutflows_EmergencySpillway => sec_outflows;

        #endregion

        #region Serialization

        /// <summary>
        /// Writes format 102. The field order must match DeserializeVer101 followed by the weir
        /// fields read in DeserializeVer102. Hydrographs and routing tables are not written;
        /// DoFinally rebuilds them on load.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // Deserialize recognises 10, 100, 101 and 102, so a layout change needs a new number
            // and a matching reader.
            const Int32 VersionConst = 102;
            writer.Write(VersionConst);

            writer.Write((Int32)CurrentAreaProvider);
            PondSerializerHelper.Serialize(areaProviders, writer);

            writer.Write(PriOutlet_HMinor);
            writer.Write((Int32)minorOrificeType);
            writer.Write(PriOutlet_OrificeWidthMinor);
            writer.Write(PriOutlet_OrificeDepthMinor);
            writer.Write(PriOutlet_OrificeDiaMinor);
            writer.Write(PriOutlet_OrificeCountMinor);

            writer.Write(PriOutlet_HMajor);
            writer.Write((Int32)majorOrificeType);
            writer.Write(PriOutlet_OrificeWidthMajor);
            writer.Write(PriOutlet_OrificeDepthMajor);
            writer.Write(PriOutlet_OrificeDiaMajor);
            writer.Write(PriOutlet_OrificeCountMajor);

            writer.Write(BCWeir_Base);
            writer.Write(SecOutlet_H);

            writer.Write(DesignPrimaryOutletMajor);
            writer.Write((Int32)ARIMinorBasinOutflow);

            writer.Write(WaterStartingLevel);

            // Storage and outflow lists are written plainly. The interface-typed discharge lists
            // go through WriteWithType, matched by ReadListWithType on load.
            writer.Write(StorageRelations);
            writer.WriteWithType(dischargeRelations);
            writer.WriteWithType(dischargeRelations2);
            writer.WriteWithType(weirDischargeRelations);
            writer.Write(prim_outflows);
            writer.Write(prim_outflows2);
            writer.Write(sec_outflows);

            writer.Write((Int32)WeirOption);
            writer.Write(SCWeir_Base);
            writer.Write(SCWeir_NEndContraction);
            writer.Write(VWeir_Theta);
            writer.Write(PWeir_A);
            writer.Write(PWeir_B);
            writer.Write(PWeir_Y);
        }

        /// <summary>
        /// The 101 layout comes first; the weir shape fields were appended after it.
        /// </summary>
        private void DeserializeVer102(BinaryReader reader)
        {
            DeserializeVer101(reader);
            WeirOption = (WeirOption)reader.ReadInt32();
            SCWeir_Base = reader.ReadDouble();
            SCWeir_NEndContraction = reader.ReadUInt32();
            VWeir_Theta = reader.ReadDouble();
            PWeir_A = reader.ReadDouble();
            PWeir_B = reader.ReadDouble();
            PWeir_Y = reader.ReadDouble();
        }
        
        private void DeserializeVer101(BinaryReader reader)
        {
            CurrentAreaProvider = (PondDetailingType)reader.ReadInt32();
            PondSerializerHelper.Deserialize(areaProviders, reader);

            PriOutlet_HMinor = reader.ReadDouble();
            minorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMinor = reader.ReadInt32();
            PriOutlet_OrificeDepthMinor = reader.ReadInt32();
            PriOutlet_OrificeDiaMinor = reader.ReadInt32();
            PriOutlet_OrificeCountMinor = reader.ReadInt32();

            PriOutlet_HMajor = reader.ReadDouble();
            majorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMajor = reader.ReadInt32();
            PriOutlet_OrificeDepthMajor = reader.ReadInt32();
            PriOutlet_OrificeDiaMajor = reader.ReadInt32();
            PriOutlet_OrificeCountMajor = reader.ReadInt32();

            BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();

            // Read before the lists, so the reset triggered by the setter cannot wipe the major
            // and weir lists restored below.
            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();

            WaterStartingLevel = reader.ReadDouble();

            StorageRelations = reader.ReadList<StorageRelation>();
            dischargeRelations = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            dischargeRelations2 = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            weirDischargeRelations = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            prim_outflows = reader.ReadList<StorageOutflow>();
            prim_outflows2 = reader.ReadList<StorageOutflow>();
            sec_outflows = reader.ReadList<StorageOutflow>();
        }

        /// <summary>
        /// Same layout as 101 except for an extra SecOutlet_ARI integer after SecOutlet_H.
        /// </summary>
        private void DeserializeVer100(BinaryReader reader)
        {
            CurrentAreaProvider = (PondDetailingType)reader.ReadInt32();
            PondSerializerHelper.Deserialize(areaProviders, reader);

            PriOutlet_HMinor = reader.ReadDouble();
            minorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMinor = reader.ReadInt32();
            PriOutlet_OrificeDepthMinor = reader.ReadInt32();
            PriOutlet_OrificeDiaMinor = reader.ReadInt32();
            PriOutlet_OrificeCountMinor = reader.ReadInt32();

            PriOutlet_HMajor = reader.ReadDouble();
            majorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMajor = reader.ReadInt32();
            PriOutlet_OrificeDepthMajor = reader.ReadInt32();
            PriOutlet_OrificeDiaMajor = reader.ReadInt32();
            PriOutlet_OrificeCountMajor = reader.ReadInt32();

            BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            SecOutlet_ARI = (ARIValues)reader.ReadInt32();

            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();

            WaterStartingLevel = reader.ReadDouble();

            StorageRelations = reader.ReadList<StorageRelation>();
            dischargeRelations = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            dischargeRelations2 = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            weirDischargeRelations = reader.ReadListWithType<IDischargeRelation>(LegacyMapper.TypeMappingDictionary);
            prim_outflows = reader.ReadList<StorageOutflow>();
            prim_outflows2 = reader.ReadList<StorageOutflow>();
            sec_outflows = reader.ReadList<StorageOutflow>();
        }

        // Do any secondary data computation
        void SecondaryDataComputation()
        {
            // Hydrographs are rebuilt only when a stage-storage table was loaded. The routing
            // rebuild that follows in DoFinally indexes them.
            if (StorageRelations != null)
            {
                ensureAllHydrographsExist();
            }
        }

        /// <summary>
        /// Oldest layout: inputs only. Several values are read into locals that are never used,
        /// only to advance the stream, and no stored tables are read.
        /// </summary>
        private void DeserializeVer10(BinaryReader reader)
        {
            CurrentAreaProvider = (PondDetailingType)reader.ReadInt32();
            PondSerializerHelper.Deserialize(areaProviders, reader);

            PriOutlet_HMinor = reader.ReadDouble();
            minorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMinor = reader.ReadInt32();
            PriOutlet_OrificeDepthMinor = reader.ReadInt32();
            PriOutlet_OrificeDiaMinor = reader.ReadInt32();
            PriOutlet_OrificeCountMinor = reader.ReadInt32();

            PriOutlet_HMajor = reader.ReadDouble();
            majorOrificeType = (OrificeType)reader.ReadInt32();
            PriOutlet_OrificeWidthMajor = reader.ReadInt32();
            PriOutlet_OrificeDepthMajor = reader.ReadInt32();
            PriOutlet_OrificeDiaMajor = reader.ReadInt32();
            PriOutlet_OrificeCountMajor = reader.ReadInt32();

            BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            SecOutlet_ARI = (ARIValues)reader.ReadInt32();

            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();

            Int32 prevMinorOutflowCount = reader.ReadInt32();
            Int32 prevMajorOutflowCount = reader.ReadInt32();

            double objArea = reader.ReadDouble();

            double W0 = reader.ReadDouble();

            Int32 soilQualityDataQuantity = reader.ReadInt32();

            WaterStartingLevel = reader.ReadDouble();
        }

        /// <summary>
        /// Dispatches on the leading version number; any other version reads nothing further.
        /// DoFinally sits in the finally block, so it runs after an unknown version or a failed
        /// read as well.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            try
            {
                Int32 version = reader.ReadInt32();
                if (version == 10)
                {
                    DeserializeVer10(reader);
                    return;
                }

                if (version == 100)
                {
                    DeserializeVer100(reader);
                    return;
                }

                if (version == 101)
                {
                    DeserializeVer101(reader);
                    return;
                }

                if (version == 102)
                {
                    DeserializeVer102(reader);
                    return;
                }
            }
            finally
            {
                DoFinally();
            }
        }

        /// <summary>
        /// Order matters: the ARI correction first, then the hydrographs, then the routing tables,
        /// which index ariList.
        /// </summary>
        public void DoFinally()
        {
            DataCorrection();
            SecondaryDataComputation();
            getDetPond_RountingTableAriTable();
        }

        private void DataCorrection()
        {
            // When SecOutlet_ARI holds the enum default, it is set to 100 years, the same value
            // the property initializer gives.
            if (SecOutlet_ARI == default(ARIValues))
            {
                //correction of missing SecOutlet_ARI value
                SecOutlet_ARI = ARIValues.OneHundredYears;
            }
        }

        /// <summary>
        /// Both directions delegate to Copy.CopyObject with the arguments swapped.
        /// </summary>
        public void CopyTo(DetPondSizingDevelopment_MSMA2_Rational target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetPondSizingDevelopment_MSMA2_Rational source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion

        /// <summary>
        /// Clears every computed result from the stage-storage table down. Inputs and the routing
        /// tables are kept.
        /// </summary>
        public void ResetOutput()
        {
            ResetStorageCalculations();
        }
    }
}
