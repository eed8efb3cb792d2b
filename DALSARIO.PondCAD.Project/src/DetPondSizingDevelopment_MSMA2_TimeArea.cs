/*
 * Sizes a detention pond by turning pond geometry, outlet settings and design storms into routed
 * water levels and flows. A stage–storage table is built at 0.05 m steps from the selected area
 * provider. Orifice and weir settings then become stage–discharge tables on the same steps, and
 * each table becomes a 2S/Δt + Q storage‑outflow function. Inflow hydrographs are routed through
 * these for every standard duration, and the summary properties read peaks, levels and freeboard
 * from the resulting routing tables. The steps must run in order: storage and hydrographs, then
 * minor outlet, then major outlet, then secondary weir. Each step reads the lists the previous one
 * wrote, and each reset clears its own lists and every list downstream of it. Serialization stores
 * the settings and intermediate lists; loading rebuilds the hydrographs and routing tables from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using IPondAreaProvider = DALSARIO.PondCAD.Engine.DetPond.IPondAreaProvider;
using RectangularPond = DALSARIO.PondCAD.Engine.DetPond.RectangularPond;
using IrregularPond = DALSARIO.PondCAD.Engine.DetPond.IrregularPond;
using DetDrainPond = DALSARIO.PondCAD.Engine.DetPond.DetDrainPond;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Utils;
using DALSARIO.Geometry;
using System.Diagnostics;
using static DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// This class is for stuff the manipulate the data for sizing...
    /// </summary>
    public class DetPondSizingDevelopment_MSMA2_TimeArea : IMESSerialize, IOutputResettable, IMESCopy<DetPondSizingDevelopment_MSMA2_TimeArea>
    {
        /// <summary>
        /// Routing interval...
        /// </summary>
        public static int RoutingTimeInterval = 5;
    
        /// <summary>
        /// Source of everything this class does not hold itself: state, location, region, ARIs, IDF
        /// coefficients, outlet equation settings, and pre‑ and post‑development data. Every
        /// computation reads it, so it must be set before any calculation or load runs.
        /// </summary>
        private IDetPondProject_MSMA2_TimeArea _parent;

        /// <summary>
        /// Recomputed from the parent's State on every read. Routing uses its StdDurationValues as
        /// the durations to route, and the outflow functions pass its list2 to SuggestTimeInterval
        /// to pick the time step.
        /// </summary>
        private StdDuration StdDurationGet
        {
            get
            {
                return StdDuration.StdDurationComputer(_parent.State);
            }
        }

        /// <summary>
        /// StorageRelations has been changed which reset all the following data (but not all of one is used.. it depends on orifice type):
        /// dischargeRelations (result from StorageRelations)
        /// dischargeRelations2 (result from dischargeRelations)
        /// weirDischargeRelations (result from dischargeRelations2)
        /// prim_outflows (the results from dischargeRelations)
        /// prim_outflows2 (the results from dischargeRelations2)
        /// sec_outflows (the results from dischargeRelations2)
        /// </summary>
        #region compution intermediate things

        /// <summary>
        /// The other property do not computed the first time, because begin null...
        /// RoutingTableList is the dictionary contain all RoutingTableList, the key is AriValues and value is RoutingTableList
        /// </summary>
        public DetPond_RoutingTable RoutingTableMinor
        {
            // Delegates to whichever routing list is current. getDetPond_RountingTableAriTable and
            // ResetOutletTab replace that object, so the value reflects the last rebuild. The
            // summary properties further down treat a null result as "nothing routed yet".
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableMinor;
            }
        }
        /// <summary>
        /// The other property do not computed the first time, because begin null...
        /// RoutingTableList is the dictionary contain all RoutingTableList, the key is AriValues and value is RoutingTableList
        /// </summary>
        public DetPond_RoutingTable RoutingTableMajor
        {
            // Same delegation as RoutingTableMinor, for the major table of the current routing
            // list.
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableMajor;
            }
        }
        /// <summary>
        /// The other property do not computed the first time, because begin null...
        /// RoutingTableList is the dictionary contain all RoutingTableList, the key is AriValues and value is RoutingTableList
        /// </summary>
        public DetPond_RoutingTable RoutingTableSecondary
        {
            // Same delegation for the secondary table. CalculateSecondaryOutlets reads its Inflow
            // directly, so it must be non‑null after routing there.
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableSecondary;
            }
        }

        /// <summary>
        /// Inflow hydrographs keyed by ARI, rebuilt by ensureAllHydrographsExist with one entry per
        /// distinct ARI. Storm design types that share an ARI therefore share one hydrograph.
        /// Routing indexes it with the parent's minor, major and secondary ARIs, so a missing key
        /// throws KeyNotFoundException. ResetStorageCalculations sets it to null.
        /// </summary>
        public Dictionary<ARIValues, InflowHydrograph> ariList = new Dictionary<ARIValues, InflowHydrograph>();

        /// <summary>
        /// Backing field for DesignPrimaryOutletMajor. When false, the major discharge table is
        /// generated from the minor orifice settings, and CalcPrimaryOutletForMinor computes the
        /// major results at the same time.
        /// </summary>
        private bool _shouldDesignPOMajor = true;

        /// <summary>
        /// DetPond_RountingTableAriTableList is the class has all thing need it...
        /// </summary>
        public DetPond_RountingTableAriTableList detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList(); 

        #endregion

        #region provider...

        /// <summary>
        /// ARI of the pre‑development outflow-limit hydrograph built in CalcOutflowLimitHydrograph.
        /// It is serialized in every file version.
        /// </summary>
        public ARIValues ARIMinorBasinOutflow
        {
            get;
            set;
        } = ARIValues.TwoYears;

        /// <summary>
        /// Serialize no longer writes this value. Only the version 10 and 100 readers set it, and
        /// DataCorrection replaces a default enum value with OneHundredYears after every load.
        /// </summary>
        [Obsolete("keep just for legacy purpose")]
        public ARIValues SecOutlet_ARI
        {
            get;
            set;
        } = ARIValues.OneHundredYears;

        #endregion


        /// <summary>
        /// For history reason, we use a Dictionary here...
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, IPondAreaProvider>
        {
            {PondDetailingType.Rectangular, new RectangularPond() },
            {PondDetailingType.Irregular, new IrregularPond() },
            {PondDetailingType.DetDrain, new DetDrainPond() }
        };


        /// <summary>
        /// Sets defaults: orifice sizes are in millimetres (100 mm, one opening) and weir sizes in
        /// metres. Field initializers run before this body, so assigning DesignPrimaryOutletMajor
        /// here calls ResetMajorOutput. That leaves dischargeRelations2, prim_outflows2,
        /// weirDischargeRelations and sec_outflows null, while prim_outflows stays an empty list.
        /// SCWeir_Base copies the value 2.0; it is not linked to BCWeir_Base afterwards.
        /// SecondaryPeakInFlow stays NaN until CalculateSecondaryOutlets runs.
        /// </summary>
        public DetPondSizingDevelopment_MSMA2_TimeArea(IDetPondProject_MSMA2_TimeArea parent)
        {
            _parent = parent;

            DesignPrimaryOutletMajor = true;

            minorOrificeType = OrificeType.Circular;

            majorOrificeType = OrificeType.Circular;

            this.PriOutlet_OrificeWidthMinor = 100;
            this.PriOutlet_OrificeWidthMajor = 100;

            this.PriOutlet_OrificeDepthMinor = 100;
            this.PriOutlet_OrificeDepthMajor = 100;

            this.PriOutlet_OrificeDiaMinor = 100;
            this.PriOutlet_OrificeCountMinor = 1;
            this.PriOutlet_OrificeDiaMajor = 100;
            this.PriOutlet_OrificeCountMajor = 1;

            this.SecOutlet_H = 0.2;
            this.BCWeir_Base = 2.0;
            this.SCWeir_Base = BCWeir_Base;
            this.VWeir_Theta = 50.0;
            this.PWeir_A = 2.0;
            this.PWeir_B = 2.0;
            this.PWeir_Y = 2.0;

            this.SecondaryPeakInFlow = double.NaN;

            this.detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }

        /// <summary>
        /// Clears only the routing tables. The storage, discharge and outflow lists stay, so a
        /// later getDetPond_RountingTableAriTable can rebuild the tables from them.
        /// </summary>
        public void ResetOutletTab()
        {
            this.detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }

        /// <summary>
        /// Solve the storage needs...
        /// This enterence is for old UI that contain the first button "CalculateStorageRquirement" should be use a first,
        /// this code is for old test case as well when other CalculateMinorSystemPrimaryOutlets etc. are not find the data.
        /// </summary>
        /// <exception cref="DetPondPreConditionException">when this is not called</exception>
        public void CalculateStorageRequirement()
        {
            // Hydrographs come first, then storage. Both are needed by the outlet steps:
            // StorageRelations.Count sets how many discharge rows are generated, and ariList feeds
            // routing. The 0.05 m step here matches the waterLevelIncrement given to every
            // discharge generator. The outflow functions pair storage and discharge rows by index,
            // so the two steps must stay equal.
            this.ensureAllHydrographsExist();
            this.ComputeStageStorageRelationship(0.05);
        }

        /// <summary>
        /// First enterence of the PO calculation from the minor system...
        /// </summary>
        /// <exception cref="DetPondPreConditionException">ensure storage calculation exception</exception>
        public void CalculateMinorSystemPrimaryOutlets()
        {
            // Requires CalculateStorageRequirement first, because StorageRelations must exist and
            // ariList must contain the minor ARI. Routing is rebuilt for every standard duration
            // after the outlet changes.
            this.CalcPrimaryOutletForMinor();
            this.getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// First enterence of the PO calculation from the Major system...
        /// </summary>
        /// <exception cref="DetPondPreConditionException">ensure storage calculation exception</exception>
        public void CalculateMajorSystemPrimaryOutlets()
        {
            // Requires the minor outlet to have been computed. The major discharge step loops over
            // dischargeRelations and adds its values, and the outflow step falls back to the minor
            // function when either list is missing.
            this.CalcPrimaryOutletForMajor();
            this.getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// First enterence of the PO calculation from the secondary system...
        /// </summary>
        /// <exception cref="DetPondPreConditionException">ensure storage calculation exception</exception>
        public void CalculateSecondaryOutlets()
        {
            // After routing, SecondaryPeakInFlow is the largest value in the secondary table's
            // Inflow series. This needs that table to be non‑null and non‑empty, because Max
            // throws on an empty sequence.
            this.CalcEmergencySpillway();
            this.getDetPond_RountingTableAriTable();
            this.SecondaryPeakInFlow = detPond_RountingTableAriTableList.RoutingTableSecondary.Inflow.Max(ii => ii);
        }

        /// <summary>
        /// this is for the Minor PO to reset
        /// </summary>
        public void ResetMinorOutput()
        {
            // Clearing the minor results cascades to major and weir, because both of those tables
            // add minor discharge into their own values.
            this.dischargeRelations = null;
            this.prim_outflows = null;

            this.ResetMajorOutput();
        }

        /// <summary>
        /// this is for the Major PO to reset
        /// </summary>
        public void ResetMajorOutput()
        {
            // Major and weir results are cleared together because the weir table adds the combined
            // orifice discharge from dischargeRelations2.
            this.dischargeRelations2 = null;
            this.prim_outflows2 = null;

            this.ResetWeirOutput();
        }

        /// <summary>
        /// this is for the Weir PO to reset
        /// </summary>
        public void ResetWeirOutput()
        {
            // Last link of the reset cascade; nothing else is built from the weir lists except
            // routing.
            this.weirDischargeRelations = null;
            this.sec_outflows = null;
        }

        /// <summary>
        /// this is for all to reset
        /// </summary>
        public void ResetStorageCalculations()
        {
            // Clears storage, hydrographs and every outlet list. The routing tables in
            // detPond_RountingTableAriTableList are left as they were.
            this.StorageRelations = null;
            this.ariList = null;
            this.ResetMinorOutput();
        }

        /// <summary>
        /// Develop Stage-Storage relationship...
        /// </summary>
        /// <param name="deltaD">depth unit is meter</param>
        public void ComputeStageStorageRelationship(double deltaD)
        {
            // Builds the table from the invert up. The first row sits at the invert with
            // PreviousArea 0, and no storage is added for it.
            List<StorageRelation> storagerelations = new List<StorageRelation>();
            double invertLevel = AreaProvider.PondInvertLevel;
            storagerelations.Add(new StorageRelation()
            {
                //set the initialize value...
                Stage = invertLevel,
                Area = AreaProvider.GetArea(0),
                Length = AreaProvider.AreaLength(0.0),
                Width = AreaProvider.AreaWidth(0.0),
                PreviousArea = 0.0,
            });
            //depth unit is meter
            for (double d = deltaD; d <= AreaProvider.PondDepth; d += deltaD, d = Math.Round(d, 2))
            {
                //Compute Stage-Storage/TotalStorage/EffectiveTotalStorage...
                storagerelations.Add(new StorageRelation()
                {
                    Stage = Math.Round((invertLevel + d), 4),
                    Depth = Math.Round(d, 4),
                    Deltad = Math.Round(deltaD, 4),
                    Area = AreaProvider.GetArea(d),
                    Length = AreaProvider.AreaLength(d),
                    Width = AreaProvider.AreaWidth(d),
                });
            }

            // Rectangular ponds use the prismoidal formula (A1 + 4·Am + A2)·Δd/6, with Am taken
            // from mean length times mean width. Example: a 10×5 row below (area 50) and an 11×6
            // row above (area 66) give Am = 10.5×5.5 = 57.75. Storage is then (50 + 231 +
            // 66)×0.05/6 ≈ 2.892 m³.
            if (CurrentAreaProvider == PondDetailingType.Rectangular)
            {
                for (int i = 1; i < storagerelations.Count; i++)
                {
                    var sr = storagerelations[i - 1];
                    var sr2 = storagerelations[i];
                    sr2.MiddleArea = 0.5 * (sr2.Length + sr.Length) * ((sr2.Width + sr.Width) / 2);
                     sr2.PreviousArea = sr.Area;
                    sr2.Storage = (sr2.PreviousArea + 4 * sr2.MiddleArea + sr2.Area) * (sr2.Deltad / 6.0);
                    sr2.TotalStorage = sr.TotalStorage + sr2.Storage;

                    // Effective storage accumulates only from the first slice whose lower row is
                    // at or above WaterStartingLevel. Example: invert 10.00, start 10.10, step
                    // 0.05. The rows at 10.05 and 10.10 get nothing, and the row at 10.15 starts
                    // the running total. TotalStorage still counts everything from the invert.
                    if (storagerelations[i - 1].Stage >= WaterStartingLevel)
                    {
                        sr2.EffectiveTotalStorage = sr.EffectiveTotalStorage + sr2.Storage; //depend on where input WL starting point 
                    }
                }
                // The return skips the average-end-area branch below, so each pond type uses
                // exactly one formula.
                StorageRelations = new List<StorageRelation>(storagerelations);
                return;
            }
            // Other pond types use average end area: Storage = (A1 + A2)/2 × Δd. With areas 50 and
            // 66 and a 0.05 step, that gives 58 × 0.05 = 2.9 m³, slightly more than the prismoidal
            // result for the same areas.
            for (int i = 1; i < storagerelations.Count; i++)
            {
                var sr = storagerelations[i - 1];
                var sr2 = storagerelations[i];
                sr2.MiddleArea = (sr.Area + sr2.Area) / 2;
                sr2.PreviousArea = sr.Area;
                sr2.Storage = sr2.MiddleArea * sr2.Deltad;
                sr2.TotalStorage = sr.TotalStorage + sr2.Storage;

                if (storagerelations[i - 1].Stage >= WaterStartingLevel)
                {
                    sr2.EffectiveTotalStorage = sr.EffectiveTotalStorage + sr2.Storage; //depend on where input WL starting point 
                }
            }
            StorageRelations = new List<StorageRelation>(storagerelations);
        }

        /// <summary>
        /// -1 if not generated...
        /// </summary>
        public double MaximumStorage
        {
            // Returns −1 before storage is generated. This value is passed as-is to each routing
            // table's constructor. Because rows accumulate, the maximum is the last row's total
            // when no slice is negative.
            get
            {
                var st = StorageRelations;
                if (st == null) return -1.0; //did not generate yet...

                return st.Max(s => s.TotalStorage);
            }
        }

        /// <summary>
        /// print the Stage Storage Relationship...
        /// </summary>
        [Conditional("DEBUG")]
        private void printStageStorageRelationship()
        {

            // Conditional("DEBUG") removes every call in release builds. Each run overwrites the
            // file in the application base directory.
            using (StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StageStorageRelationship.txt")))
            {
                sw.WriteLine("Compute Stage Storage Relationship:");

                sw.WriteLine("================================================================");
                sw.WriteLine("Stage   Depth   d     Area   Avg Area    Storage      Total Stg");
                sw.WriteLine("================================================================");

                foreach (var x in StorageRelations)
                {
                    sw.WriteLine("{0,5}   {1:N3}    {2}    {3:N3}    {4:N3}     {5:N3}      {6:N3}",
                        x.Stage,
                        x.Depth,
                        x.Deltad,
                        x.Area,
                        x.MiddleArea,
                        x.Storage,
                        x.TotalStorage);
                }
                sw.WriteLine();
            }
        }

        /// <summary>
        /// Calculate size of circular orifice in sqr meter...
        /// </summary>
        /// <param name="diameter">in mm</param>
        /// <returns>m^2</returns>
        public static double CalcSizeofOrifice(double diameter, int count)
        {
            // Converts millimetres to metres, takes πd²/4 and multiplies by the count. Example: a
            // 100 mm diameter with count 1 gives π×0.01/4 ≈ 0.00785 m².
            return Math.PI * Math.Pow(diameter / 1000, 2) / 4.0 * count;
        }
        /// <summary>
        /// Calculate Size of Rectangular orifice in sqr meter
        /// </summary>
        /// <param name="width">in mm</param>
        /// <param name="depth">in mm</param>
        /// <returns>m^2</returns>
        public static double CalcSizeofOrifice(double width, double depth, int count)
        {
            // Width and depth are converted from millimetres separately. Example: 100×100 mm with
            // count 1 gives 0.1×0.1 = 0.01 m², and count 2 gives 0.02.
            return width / 1000 * (depth / 1000) * count;
        }

  
        /// <summary>
        /// Builds a post-development hydrograph from the rounded Tc and the pervious and impervious
        /// sub-areas. The ARI and IDF coefficients are chosen by the storm design type, and only
        /// the coefficients differ between types that share an ARI.
        /// </summary>
        private InflowHydrograph CreateInflowHyroGraph(DetPondPostDevelopment_MSMA2_TimeArea postdev, StormDesignType stormDesign)
        {
            var ARI = _parent.GetARI(stormDesign);
            var coeff = _parent.GetIDFCoefficient(stormDesign);
            return new InflowHydrograph(postdev.RoundedTc, ARI, _parent.State, _parent.Location, postdev.SubAreaProvider.GetPervious().ToArray(), postdev.SubAreaProvider.GetImpervious().ToArray(),
                                        _parent.region, _parent.IDFParam, true)
            {
                Coefficients = coeff,
            };
        }

        /// <summary>
        /// Create all the existing hydrographs like, Primary Outlet (minor and major), emergency weir
        /// </summary>
        /// <exception cref="DetPondPreConditionException">when there're some pre-condition doesn't match</exception>
        private void ensureAllHydrographsExist()
        {
            // Rebuilds the dictionary from scratch on each call and computes each hydrograph with
            // the time-area method. When two design types map to the same ARI, only the first in
            // the order EnumUtils returns is built, so its IDF coefficients are the ones kept.
            DetPondPostDevelopment_MSMA2_TimeArea postdev = _parent.PostDev;

            ariList = new Dictionary<ARIValues, InflowHydrograph>();
            var stormDesignTypes = EnumUtils.GetValues<StormDesignType>().ToList();
            for (int i = 0; i< stormDesignTypes.Count; i++)
            {
                var ari = _parent.GetARI(stormDesignTypes[i]);
                if (!ariList.ContainsKey(ari))
                {
                    var hydro = CreateInflowHyroGraph(postdev, stormDesignTypes[i]);
                    hydro.Calculate_TimeArea();

                    ariList.Add(ari, hydro);
                }
            }
        }

        /// <summary>
        ///  is no problem...
        /// </summary>
        public double CriticalStormMinor
        {
            // NaN in the routing list means no critical duration has been chosen for the minor
            // system, so the post-development critical time is used instead. The major and
            // secondary properties below follow the same fallback.
            get
            {
                if(double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeMinor))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                return this.detPond_RountingTableAriTableList.criticalTimeMinor;
            }
        }

        /// <summary>
        ///  is no problem...
        /// </summary>
        public double CriticalStormMajor
        {
            get
            {
                if (double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeMajor))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                return this.detPond_RountingTableAriTableList.criticalTimeMajor;
            }
        }

        /// <summary>
        ///  is no problem...
        /// </summary>
        public double CriticalStormSecondary
        {
            get
            {
                if (double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeSecondary))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                return this.detPond_RountingTableAriTableList.criticalTimeSecondary;
            }
        }

        /// <summary>
        /// Get the ARI value for a given StormDesignType...
        /// </summary>
        public ARIValues GetARIValues( StormDesignType stormDesignType)
        {
            // Maps a design type to the parent's ARI for it. Any other enum value throws
            // NotImplementedException.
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
        ///  DetPond_RoutingTable is refer to RoutingTable.DetPond_RoutingTable...
        ///  is no problem...
        /// </summary>
        public List<IDischargeRelation> GetDischargeRelationship(StormDesignType stormDesignType)
        {
            // Returns the live list, not a copy. The result is null when that stage has not been
            // computed or has been reset.
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return this.StateDischargeRelations_OrificeMinor;
                case StormDesignType.Major:
                    return this.StateDischargeRelations_OrificeMajor;
                case StormDesignType.Secondary:
                    return this.StateDischargeRelations_Weir;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// key is the duration
        /// value is the routing table of it
        /// if no clear the Routing table and call the getDetPond_RountingTableAriTable you will get the horrible thing
        /// </summary>
        public SortedDictionary<double, DetPond_RoutingTable> GetRoutingTable(StormDesignType stormDesignType)
        {
            // Keys are the durations present in the current routing list, and the SortedDictionary
            // orders them from shortest to longest. The dictionary holds the tables as they were
            // at call time; a later rebuild replaces the list but not this result.
            SortedDictionary<double, DetPond_RoutingTable> retval = new SortedDictionary<double, DetPond_RoutingTable>();
            foreach (double t in this.detPond_RountingTableAriTableList.RoutingTableList.Keys)
            {
                retval.Add(t, 
                    this.detPond_RountingTableAriTableList.GetRoutingTable(stormDesignType, t).Det_RoutingTable);
            }
            return retval;
        }

        /// <summary>
        ///  solve the different critical time can have same rountingtable...
        /// </summary>
        public void getDetPond_RountingTableAriTable()
        {
            // A fresh list is made so tables from durations or settings of an earlier run cannot
            // remain.
            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
            // One routing-table set is built per standard duration of the parent's State.
            var criticalDurations = StdDurationGet.StdDurationValues;
            var numStdDurations = criticalDurations.Count();
            for (int i = 0; i < numStdDurations; i++)
            {
                // Each duration gets the pond type, depth and MaximumStorage, which is −1 if
                // storage has not been generated yet.
                DetPond_RountingTableAriTable rountingtable = new DetPond_RountingTableAriTable(CurrentAreaProvider, AreaProvider.PondDepth, this.MaximumStorage, criticalDurations[i]);

                // critical time Calculation commences here...
                if (this.dischargeRelations != null)
                {
                    rountingtable.RationalDurationList = null;
                    if (minorOrificeType == OrificeType.Circular)
                    {
                        // The orifice level is passed as an elevation by adding the invert to the
                        // height. Example: invert 20.00 with PriOutlet_HMinor 0.15 gives 20.15.
                        // Circular orifices pass diameter and count, while rectangular ones pass
                        // width, depth and count. ariList must already hold the minor ARI.
                        rountingtable.generateMinorTable(
                            _parent.ARIMinor, ariList[_parent.ARIMinor],
                            this.StorageRelations,
                            this.dischargeRelations,
                            this.prim_outflows,
                            this.WaterStartingLevel,
                            this.PriOutlet_HMinor + this.AreaProvider.PondInvertLevel,
                            this.PriOutlet_OrificeDiaMinor,
                            this.PriOutlet_OrificeCountMinor,
                            false,
                            DetPondSizingDevelopment_MSMA2_TimeArea.RoutingTimeInterval);
                    }
                    else
                    {
                        rountingtable.generateMinorTable(
                            _parent.ARIMinor, ariList[_parent.ARIMinor],
                            this.StorageRelations,
                            this.dischargeRelations,
                            this.prim_outflows,
                            this.WaterStartingLevel,
                            this.PriOutlet_HMinor + this.AreaProvider.PondInvertLevel,
                            this.PriOutlet_OrificeWidthMinor,
                            this.PriOutlet_OrificeDepthMinor,
                            this.PriOutlet_OrificeCountMinor,
                            false,
                            DetPondSizingDevelopment_MSMA2_TimeArea.RoutingTimeInterval);
                    }
                }
                if (this.dischargeRelations2 != null)
                {
                    rountingtable.RationalDurationList = new List<double>();
                    // When the major outlet is not designed, NaN and −1 replace its geometry. The
                    // major routing then relies only on dischargeRelations2, which was built from
                    // the minor orifice in that case.
                    double PriHm = this._shouldDesignPOMajor ? this.PriOutlet_HMajor + this.AreaProvider.PondInvertLevel : double.NaN;
                    int PriOutletDia = this._shouldDesignPOMajor ? this.PriOutlet_OrificeDiaMajor : -1;
                    int PriDepth = this._shouldDesignPOMajor ? this.PriOutlet_OrificeDepthMajor : -1;
                    int PriWidth = this._shouldDesignPOMajor ? this.PriOutlet_OrificeWidthMajor : -1;
                    int PriCount = this._shouldDesignPOMajor ? this.PriOutlet_OrificeCountMajor : -1;

                    if (this.majorOrificeType == OrificeType.Circular)
                    {
                        rountingtable.generateMajorTable(
                            _parent.ARIMajor, ariList[_parent.ARIMajor],
                            this.StorageRelations,
                            this.dischargeRelations2,
                            this.prim_outflows2,
                            this.WaterStartingLevel,
                            PriHm,
                            PriOutletDia,
                            PriCount,
                            false,
                            DetPondSizingDevelopment_MSMA2_TimeArea.RoutingTimeInterval);
                    }
                    else
                    {
                        rountingtable.generateMajorTable(
                            _parent.ARIMajor, ariList[_parent.ARIMajor],
                            this.StorageRelations,
                            this.dischargeRelations2,
                            this.prim_outflows2,
                            this.WaterStartingLevel,
                            PriHm,
                            PriWidth,
                            PriDepth,
                            PriCount,
                            false,
                            DetPondSizingDevelopment_MSMA2_TimeArea.RoutingTimeInterval);
                    }
                }
                if (this.weirDischargeRelations != null)
                {
                    rountingtable.RationalDurationList = new List<double>();
                    // The crest elevation is SecOutlet_H above the invert. BCWeir_Base in metres
                    // is passed as whole millimetres: 2.0 becomes 2000, and any fraction of a
                    // millimetre is truncated by the cast.
                    rountingtable.generateSecondaryTable(_parent.ARISecondary, ariList[_parent.ARISecondary],
                         this.StorageRelations, this.weirDischargeRelations, this.sec_outflows, this.WaterStartingLevel,
                         this.SecOutlet_H + this.AreaProvider.PondInvertLevel,
                         (int)(this.BCWeir_Base * 1000),
                         0,
                         false,
                         DetPondSizingDevelopment_MSMA2_TimeArea.RoutingTimeInterval);
                }
                // Stores this duration's tables in the new list, from which the Routing*
                // properties and critical times are read.
                detPond_RountingTableAriTableList.addDetPond_RountingTableAriTableList(rountingtable);
            }
        }

        #region CalculatePrimaryOutlet

        /// <summary>
        /// compute the stage discharge relationship of it...
        /// </summary>
        private void ComputeStageDischargeRelationshipMinor()
        {
            // Generates one row per storage row, starting at the invert in 0.05 m steps, so row i
            // matches StorageRelations row i. Sizes are converted from millimetres to metres, and
            // StorageRelations must not be null.
            if (minorOrificeType == OrificeType.Circular)
            {
                var dischargeRelationsTemp = DischargeRelation_Orifice.Generate(
                           AreaProvider.PondInvertLevel,
                           this.PriOutlet_HMinor,
                           this.PriOutlet_OrificeDiaMinor.FromMMToM(),
                           this.PriOutlet_OrificeCountMinor,
                           this._parent.OutletEqSettings,
                           waterLevelIncrement: 0.05,
                           iteration: this.StorageRelations.Count);

                this.dischargeRelations = new List<IDischargeRelation>(dischargeRelationsTemp);
            }
            else
            {
                var dischargeRelationsTemp = DischargeRelation_Orifice.Generate(
                            AreaProvider.PondInvertLevel,
                            this.PriOutlet_HMinor,
                            this.PriOutlet_OrificeWidthMinor.FromMMToM(),
                            this.PriOutlet_OrificeDepthMinor.FromMMToM(),
                            this.PriOutlet_OrificeCountMinor,
                            this._parent.OutletEqSettings,
                            waterLevelIncrement: 0.05, iteration: StorageRelations.Count);

                this.dischargeRelations = new List<IDischargeRelation>(dischargeRelationsTemp);
            }
        }

        /// <summary>
        /// compute the stage discharge relationship of it
        /// </summary>
        private void ComputeStageDischargeRelationshipMajor()
        {
            // With the major outlet designed, its own orifice is generated. Otherwise the minor
            // orifice settings are generated again, so the major table describes the minor opening
            // alone.
            IList<IDischargeRelation> major;
            if (_shouldDesignPOMajor)
            {
                if (majorOrificeType == OrificeType.Circular)
                {
                    major = DischargeRelation_Orifice.Generate(
                           AreaProvider.PondInvertLevel,
                           this.PriOutlet_HMajor,
                           this.PriOutlet_OrificeDiaMajor.FromMMToM(),
                           this.PriOutlet_OrificeCountMajor,
                           this._parent.OutletEqSettings,
                           waterLevelIncrement: 0.05,
                           iteration: this.StorageRelations.Count);
                }
                else
                {
                    major = DischargeRelation_Orifice.Generate(
                           AreaProvider.PondInvertLevel,
                           this.PriOutlet_HMajor,
                           this.PriOutlet_OrificeWidthMajor.FromMMToM(),
                           this.PriOutlet_OrificeDepthMajor.FromMMToM(),
                           this.PriOutlet_OrificeCountMajor,
                           this._parent.OutletEqSettings,
                           waterLevelIncrement: 0.05, iteration: StorageRelations.Count);
                }
            }
            else
            {
                if (this.minorOrificeType == OrificeType.Circular)
                {
                    major = DischargeRelation_Orifice.Generate(
                           AreaProvider.PondInvertLevel,
                           this.PriOutlet_HMinor,
                           this.PriOutlet_OrificeDiaMinor.FromMMToM(),
                           this.PriOutlet_OrificeCountMinor,
                           this._parent.OutletEqSettings,
                           waterLevelIncrement: 0.05,
                           iteration: this.StorageRelations.Count);
                }
                else
                {
                    major = DischargeRelation_Orifice.Generate(
                            AreaProvider.PondInvertLevel,
                            this.PriOutlet_HMinor,
                            this.PriOutlet_OrificeWidthMinor.FromMMToM(),
                            this.PriOutlet_OrificeDepthMinor.FromMMToM(),
                            this.PriOutlet_OrificeCountMinor,
                            this._parent.OutletEqSettings,
                            waterLevelIncrement: 0.05, iteration: StorageRelations.Count);
                }
            }

            // When both outlets are designed, the minor discharge is added row by row to give the
            // combined outflow at each stage. Example: 0.30 m³/s through the major opening and
            // 0.12 m³/s through the minor one give 0.42. Both tables have StorageRelations.Count
            // rows, so the indexes line up.
            if (this.DesignPrimaryOutletMajor)
            {
                for (int i = 0; i < this.dischargeRelations.Count; i++)
                {
                    major[i].TotalDischarge = major[i].TotalDischarge + this.dischargeRelations[i].TotalDischarge;
                }
            }
            else
            {
                // With the major outlet off, the table keeps the regenerated minor discharge
                // alone, so the minor flow is not counted twice.
                for (int i = 0; i < this.dischargeRelations.Count; i++)
                {

                    major[i].TotalDischarge = major[i].TotalDischarge;
                }
            }
            this.dischargeRelations2 = new List<IDischargeRelation>(major);
        }

        /// <summary>
        /// for the minor system, see the note of this class for detail
        /// </summary>
        private void DevelopStorageOutflowFunctionMinor()
        {
            // Builds one row per storage row: the level is invert plus depth and the head comes
            // from the matching discharge row. The time step comes from SuggestTimeInterval using
            // the standard durations and the post-development critical time.
            this.prim_outflows = new List<StorageOutflow>();
            int time_series_number;
            double time;
            ValuePredictorHelper.SuggestTimeInterval(StdDurationGet.list2, this._parent.PostDev.CriticalTime, out time_series_number, out time);
            double InvertLevel = this.AreaProvider.PondInvertLevel;
            for (int i = 0; i < StorageRelations.Count; i++)
            {
                //computing for all water levels in the Storage-Stage Relation...
                this.prim_outflows.Add(new StorageOutflow()
                {
                    WaterLevel = Math.Round((InvertLevel + StorageRelations[i].Depth), 4),
                    Ho = Math.Round(this.dischargeRelations[i].H, 4),
                    Time = time
                });
            }
            // K = 2S/Δt + Q, using cumulative TotalStorage rather than the effective storage.
            // Example: S = 300 m³, TimeInSeconds = 300 and Q = 0.2 m³/s give 2×300/300 + 0.2 =
            // 2.2.
            for (int i = 0; i < this.prim_outflows.Count; i++)
            {
                //2S/t + Q
                this.prim_outflows[i].K = 2 * StorageRelations[i].TotalStorage / this.prim_outflows[i].TimeInSeconds + this.dischargeRelations[i].TotalDischarge;
            }
        }

        /// <summary>
        /// for the major system, see the note of this class for detail
        /// </summary>
        private void DevelopStorageOutflowFunctionMajor()
        {
            // Builds only when both the minor outflow rows and the major discharge table exist.
            // Otherwise it clears the major function and rebuilds the minor one instead, which
            // replaces prim_outflows.
            if (this.prim_outflows != null && this.dischargeRelations2 != null)
            {
                int time_series_number;
                double time;
                ValuePredictorHelper.SuggestTimeInterval(StdDurationGet.list2, this._parent.PostDev.CriticalTime, out time_series_number, out time);

                double InvertLevel = this.AreaProvider.PondInvertLevel;
                this.prim_outflows2 = new List<StorageOutflow>();
                for (int i = 0; i < StorageRelations.Count; i++)
                {
                    //computing for all water levels in the Storage-Stage Relation...
                    this.prim_outflows2.Add(new StorageOutflow()
                    {
                        WaterLevel = Math.Round((InvertLevel + StorageRelations[i].Depth), 4),
                        Ho = Math.Round(this.dischargeRelations2[i].H, 4),
                        Time = time
                    });
                }
                for (int i = 0; i < this.prim_outflows2.Count; i++)
                {
                    //2S/t + Q
                    this.prim_outflows2[i].K = 2 * StorageRelations[i].TotalStorage / this.prim_outflows2[i].TimeInSeconds + this.dischargeRelations2[i].TotalDischarge;
                }
            }
            else
            {
                this.prim_outflows2 = null;
                this.DevelopStorageOutflowFunctionMinor();  //fall back to the minor system...
            }
        }

        #endregion
       
        /// <summary>
        /// When the major outlet is not designed, the major tables are derived from the minor
        /// orifice straight away, so both stay consistent. Otherwise the major and weir results are
        /// cleared, because they summed the minor discharge this call just replaced.
        /// </summary>
        internal void CalcPrimaryOutletForMinor()
        {
            this.ComputeStageDischargeRelationshipMinor();
            this.DevelopStorageOutflowFunctionMinor();

            if (!_shouldDesignPOMajor)
            {
                //compute for the major at the same time..
                this.CalcPrimaryOutletForMajor();
                return;
            }

            this.ResetMajorOutput();
        }

        /// <summary>
        /// must do the CalcPrimaryOutlet call first...
        /// </summary>
        internal void CalcPrimaryOutletForMajor()
        {
            // Needs dischargeRelations from the minor step. The weir results are cleared
            // afterwards because they added the earlier orifice discharge.
            this.ComputeStageDischargeRelationshipMajor();
            this.DevelopStorageOutflowFunctionMajor();

            this.ResetWeirOutput();
        }

        [Conditional("DEBUG")]
        private void printPrimOutput(List<IDischargeRelation> disc, List<StorageOutflow> sflow)
        {
            // DEBUG-only. The catch writes an error marker into the same file instead of letting
            // the exception escape, so whatever was written before the failure remains.
            using (StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "primaryoutlet.txt")))
            {
                try
                {
                    sw.WriteLine("Primary Outlet:");
                    sw.WriteLine("\n\nCompute stage-discharge relationship using orifice equation:");
                    sw.WriteLine("================================================================");
                    sw.WriteLine("Stage\tA1 (m)\tH  (m)\tF (m)\tH^1/2 \tTotal Discharge");
                    sw.WriteLine("================================================================");
                    foreach (var x in disc)
                    {
                        sw.WriteLine("{0}\t{1:N3}\t{2:N3}\t{3:N3}",
                            x.Stage,
                            x.H,
                            Math.Sqrt(x.H),
                            x.TotalDischarge);
                    }
                    sw.WriteLine();

                    sw.WriteLine("\n\nDevelop storage-outflow function:");
                    sw.WriteLine("======================================================");
                    sw.WriteLine("Water level\tDepth\tTime dt\tK ((2S/t) + Q)");
                    sw.WriteLine("======================================================");
                    foreach (var x in sflow)
                    {

                        sw.WriteLine("{0:N3}\t\t{1:N3}\t{2}\t{3:N3}",
                            x.WaterLevel,
                            x.Ho,
                            x.Time,
                            x.K);
                    }
                    sw.WriteLine();
                }
                catch
                {
                    sw.WriteLine("---error---");
                }
            }
        }
        [Conditional("DEBUG")]
        private void printPrimaryOutlet(IDictionary<ARIValues, DetPond_RoutingTable> rt, string fnameTag)
        {
            // Writes one file per ARI, named from the ARI, "_rt_primary" and fnameTag, overwriting
            // any earlier file with that name.
            foreach (KeyValuePair<ARIValues, DetPond_RoutingTable> x in rt)
            {
                using (StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, x.Key.ToString() + "_rt_primary" + fnameTag + ".txt")))
                {
                    x.Value.PrintOutput(sw);
                }
            }
        }
        #region Weir Providers...
        #region BCWeir
        /// <summary>
        /// Chooses both the discharge generator and the EffectiveBaseWeir formula. It is stored
        /// only by file version 102, so older files keep whatever value the object already had.
        /// </summary>
        public WeirOption WeirOption
        {
            get;
            set;
        }

        /// <summary>
        /// an input value for BC Weir
        /// </summary>
        public double BCWeir_Base
        {
            get;
            set;
        }


        #endregion //BCWeir

        /// <summary>
        /// Notch angle in degrees; EffectiveBaseWeir converts it to radians with XMath.Deg2Rad.
        /// </summary>
        public double VWeir_Theta
        {
            get;
            set;
        }

        #region SC Weir
        //For SC Weir...
        public double SCWeir_Base
        {
            get;
            set;
        }
        /// <summary>
        /// Passed unchanged to the sharp-crested generator together with SCWeir_Base.
        /// </summary>
        public uint SCWeir_NEndContraction
        {
            get;
            set;
        }
        #endregion

        #region Propotional Weir
        /// <summary>
        /// Proportional Weir Option...
        /// </summary>
        public double PWeir_A
        {
            get;
            set;
        }
        public double PWeir_B
        {
            get;
            set;
        }
        public double PWeir_Y
        {
            get;
            set;
        }
        public double PWeir_X
        {
            get
            {
                // X = B·(1 − 0.315·atan2(√Y, √A)), with the angle in radians. Example: A = B = Y =
                // 2 gives atan2(√2, √2) = π/4 ≈ 0.785. That yields 1 − 0.247 = 0.753, and X ≈
                // 1.505.
                double rootResult = 1 - 0.315 * Math.Atan2(Math.Sqrt(PWeir_Y), Math.Sqrt(PWeir_A));
                return PWeir_B * rootResult;
            }
        }

        #endregion

        #region Read Only Properties...
        /// <summary>
        /// This is readonly.
        /// </summary>
        public double EffectiveBaseWeir
        {
            get
            {
                // Broad- and sharp-crested weirs return their base, and the proportional weir
                // returns PWeir_B. The V‑notch returns its width at the embankment crest,
                // 2·tan(θ/2)·(PondDepth − SecOutlet_H). Example: θ = 50°, depth 1.5 and H 0.2 give
                // 2×0.466×1.3 ≈ 1.212 m. An option without a case throws.
                switch (WeirOption)
                {
                    case WeirOption.BroadCrestedWeir:
                        return BCWeir_Base; //DC Weir...
                    case WeirOption.SharpCrestedWeir:
                        return SCWeir_Base; //SC Weir...
                    case WeirOption.VNotchWeir:
                        return 2.0 * Math.Tan(XMath.Deg2Rad(VWeir_Theta) / 2) * (AreaProvider.PondDepth - SecOutlet_H); //V Weir...
                    case WeirOption.ProportionalWeir:
                        return PWeir_B;//P Weir...
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        private IDischargeRelationGenerator WeirDischargeGenerator()
        {
            // Every generator receives the crest height SecOutlet_H and the parent's outlet
            // equation settings. An option without a case throws with its name in the message.
            switch (WeirOption)
            {
                case WeirOption.BroadCrestedWeir:
                    return new DischargeRelationBCWeirGenerator(BCWeir_Base, SecOutlet_H, _parent.OutletEqSettings); //DC Weir...
                case WeirOption.SharpCrestedWeir:
                    return new DischargeRelationshipSCWeirGenerator(SCWeir_Base, SCWeir_NEndContraction, SecOutlet_H, _parent.OutletEqSettings); //SC Weir...
                case WeirOption.VNotchWeir:
                    return new DischargeRelationVNotchWeirGenerator(VWeir_Theta, SecOutlet_H, _parent.OutletEqSettings); //V Weir...
                case WeirOption.ProportionalWeir:
                    return new DischargeRelationProportionalWeirGenerator(PWeir_A, PWeir_B, PWeir_Y, SecOutlet_H, _parent.OutletEqSettings); //P Weir...
                default:
                    throw new NotImplementedException(string.Format("{0} is not implemented", WeirOption));
            }
        }

        /// <summary>
        /// there is a note on GeneratePW, do not come this code yourself, check the note in case there is a error...
        /// </summary>
        private void ComputeStageDischargeRelationship_Weir()
        {
            // The weir table uses the same invert, 0.05 m step and row count as storage, so it
            // lines up with the orifice tables.
            var genweir =  WeirDischargeGenerator();
            var stgdischarge = genweir.Generate(
                       AreaProvider.PondInvertLevel, waterLevelIncrement: 0.05, iteration: StorageRelations.Count);

            // The orifice flow that keeps running through the weir stage is the combined major
            // table when it exists and the major outlet is designed, and the minor table
            // otherwise. At least one must be non-null. Example row: 1.8 m³/s over the weir plus
            // 0.42 through the orifices gives 2.22.
            var staicDischarge = dischargeRelations;
            if (DesignPrimaryOutletMajor && dischargeRelations2 != null)
            {
                staicDischarge = dischargeRelations2;
            }

            for (int i = 0; i < staicDischarge.Count; i++)
            {
                //included the static discharge...
                stgdischarge[i].TotalDischarge = stgdischarge[i].TotalDischarge + staicDischarge[i].TotalDischarge;
            }

            weirDischargeRelations = new List<IDischargeRelation>(stgdischarge);
        }


        private void DevelopStorageOutflowFunction_EmSpillway()
        {
            // Same construction as the primary functions, except that level and head are not
            // rounded to four decimals here.
            sec_outflows = new List<StorageOutflow>();
            int time_series_number;
            double time;
            ValuePredictorHelper.SuggestTimeInterval(StdDurationGet.list2, _parent.PostDev.CriticalTime, out time_series_number, out time);

            double InvertLevel = AreaProvider.PondInvertLevel;
            for (int i = 0; i < StorageRelations.Count; i++)
            {
                //computing for all water levels in the Storage-Stage Relation...
                sec_outflows.Add(new StorageOutflow()
                {
                    WaterLevel = (InvertLevel + StorageRelations[i].Depth),
                    Ho = weirDischargeRelations[i].H,
                    Time = time
                });
            }

            for (int i = 0; i < sec_outflows.Count; i++)
            {
                // K uses the weir table's total discharge, which already includes the orifice
                // flow, so this function represents all outlets together.
                sec_outflows[i].K = 2 * StorageRelations[i].TotalStorage / sec_outflows[i].TimeInSeconds + weirDischargeRelations[i].TotalDischarge;
            }
        }

        /// <summary>
        /// this must call after the CalcPrimaryOutlet...
        /// </summary>
        internal void CalcEmergencySpillway()
        {
            // The discharge table must exist before the outflow function indexes it. Both need
            // StorageRelations and an orifice discharge table.
            this.ComputeStageDischargeRelationship_Weir();
            this.DevelopStorageOutflowFunction_EmSpillway();
        }

        #endregion
        #endregion

        #region Publics...

        #region property provider...

        /// <summary>
        /// Picks the provider from areaProviders and selects the storage formula: prismoidal for
        /// Rectangular, average end area for the others. Changing it does not reset any computed
        /// table.
        /// </summary>
        public PondDetailingType CurrentAreaProvider { get; set; }

        public IPondAreaProvider AreaProvider
        {
            get
            {
                // Throws KeyNotFoundException for a detailing type that has no entry in
                // areaProviders.
                return areaProviders[CurrentAreaProvider];
            }
        }

        public bool DesignPrimaryOutletMajor
        {
            get
            {
                return _shouldDesignPOMajor;
            }
            // Every assignment, even of the same value, clears the major and weir results.
            set
            {
                _shouldDesignPOMajor = value;
                this.ResetMajorOutput();
            }
        }

        /// <summary>
        /// Emergency Spill Down - E1...
        /// </summary>
        public double EmbankCrestElevation
        {
            get
            {
                // Example: invert 20.00 with depth 1.50 gives a crest at 21.50, the level the
                // freeboard checks measure down from.
                return AreaProvider.PondInvertLevel + AreaProvider.PondDepth;
            }
        }

        /// <summary>
        /// return the PreDev Minor peak flow...
        /// </summary>
        public double PreDevMinorPeakFlow
        {
            get
            {
                // With the major outlet designed, the parent's pre-development minor peak is used.
                // Otherwise an outflow-limit hydrograph is built at ARIMinorBasinOutflow and its
                // critical inflow is taken at the pre-development rounded Tc. That hydrograph is
                // rebuilt on every read.
                if (_shouldDesignPOMajor)
                    return _parent.PreDev.MinorPeakFlow;
                else
                    return DetPondProject_MSMA2_Helper.GetCriticalInflowResult2(CalcOutflowLimitHydrograph(), _parent.PreDev.RoundedTc).Inflow;
            }
        }

        public double PreDevMinorPeakFlowTime
        {
            get
            {
                // Builds the outflow-limit hydrograph on every read, whichever way
                // DesignPrimaryOutletMajor is set.
                return DetPondProject_MSMA2_Helper.GetCriticalInflowResult2(CalcOutflowLimitHydrograph(), _parent.PreDev.RoundedTc).Time;
            }
        }

        /// <summary>
        /// Checks minor, then major, then secondary, so when two ARIs are equal the earlier
        /// system's coefficients are used. ARIs matching none of the three come from the parent's
        /// ARI_FCProvider.
        /// </summary>
        private CoefficientItem GetCoeffItem(ARIValues ari)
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

            return _parent.ARI_FCProvider.GetFC(ari);
        }

        /// <summary>
        /// in mm/hr...
        /// prior computed data, then used can generate...
        /// </summary>
        public InflowHydrograph CalcOutflowLimitHydrograph()
        {
            // Uses pre-development Tc and sub-areas, unlike CreateInflowHyroGraph, which uses
            // post-development ones. A new hydrograph is computed on each call.
            InflowHydrograph minorHydrograph = new InflowHydrograph(_parent.PreDev.RoundedTc, ARIMinorBasinOutflow, _parent.State, _parent.Location, _parent.PreDev.SubAreaProvider.GetPervious().ToArray(), _parent.PreDev.SubAreaProvider.GetImpervious().ToArray(),
                                _parent.region, _parent.IDFParam, true);
            CoefficientItem ciMinorOutflowLimitIDF = GetCoeffItem(ARIMinorBasinOutflow);
            minorHydrograph.Coefficients = new IDFCoefficient(ciMinorOutflowLimitIDF);
            minorHydrograph.Calculate_TimeArea();
            return minorHydrograph;
        }

        /// <summary>
        /// An absolute elevation compared with Stage in the storage table and passed to every
        /// routing generator. Storage below it is left out of EffectiveTotalStorage but still
        /// counted in TotalStorage.
        /// </summary>
        public double WaterStartingLevel
        {
            get;
            set;
        }


        #endregion

        #region Properties...

        #region Orifice Minor
        /// <summary>
        /// Orifice height above the invert, in the same units as the invert level. Routing adds the
        /// invert to it to get an elevation.
        /// </summary>
        public double PriOutlet_HMinor
        {
            get;
            set;
        }

        public OrificeType minorOrificeType
        {
            get;
            set;
        }
        /// <summary>
        /// Rectangular width and depth, diameter and count are whole millimetres or counts. They
        /// are converted with FromMMToM for the discharge generators and divided by 1000 in
        /// CalcSizeofOrifice.
        /// </summary>
        public int PriOutlet_OrificeWidthMinor
        {
            get;
            set;
        }
        public int PriOutlet_OrificeDepthMinor
        {
            get;
            set;
        }
        public int PriOutlet_OrificeDiaMinor
        {
            get;
            set;
        }
        public int PriOutlet_OrificeCountMinor
        {
            get;
            set;
        }
        #endregion

        #region Orifice Major
        /// <summary>
        /// Ignored by the discharge and routing steps when DesignPrimaryOutletMajor is false.
        /// </summary>
        public double PriOutlet_HMajor
        {
            get;
            set;
        }
        public OrificeType majorOrificeType
        {
            get;
            set;
        }

        /// <summary>
        /// Width of rectangular primary outlet
        /// </summary>
        public int PriOutlet_OrificeWidthMajor
        {
            get;
            set;
        }
        /// <summary>
        /// Depth of rectangular primary outlet
        /// </summary>
        public int PriOutlet_OrificeDepthMajor
        {
            get;
            set;
        }


        /// <summary>
        /// Diameter of circular primary outlet
        /// </summary>
        public int PriOutlet_OrificeDiaMajor
        {
            get;
            set;
        }
        /// <summary>
        /// Number of circular orifices
        /// </summary>
        public int PriOutlet_OrificeCountMajor
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Weir crest height above the invert. It sets the crest elevation for routing and the
        /// height subtracted from PondDepth for the V‑notch width.
        /// </summary>
        public double SecOutlet_H
        {
            get;
            set;
        }


        /// <summary>
        /// NaN until CalculateSecondaryOutlets runs, and serialized so a load restores the last
        /// value.
        /// </summary>
        public double SecondaryPeakInFlow
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// This get previously compute inflow hydrograph (ARI2?)
        /// </summary>
        /// <returns></returns>
        public InflowHydrograph GetHydrographInflowDesign()
        {
            // Throws if ariList is null or lacks the secondary ARI, for example after
            // ResetStorageCalculations.
            return this.ariList[_parent.ARISecondary];
        }

        #region summary...

        /// <summary>
        /// Free Board > 300mm is Ok...
        /// </summary>
        /// <param name="overflow">a mutable data store...</param>
        /// <returns></returns>
        public bool IsMaxWaterLevelMinorOverflowed(double freeboard, out double overflow)
        {
            // The available freeboard in millimetres is the crest elevation minus the maximum
            // minor water level. Example: crest 21.50 and maximum 21.30 give 200 mm, which is
            // overflowed against a freeboard of 300. freeboard must be given in millimetres.
            overflow = (EmbankCrestElevation - MaxWaterLevel_Minor).FromMToMM();
            if (overflow < freeboard)
                return true;
            return false;
        }

        /// <summary>
        /// Free Board > 300mm is Ok...
        /// </summary>
        /// <param name="overflow">a mutable data store...</param>
        /// <returns></returns>
        public bool IsMaxWaterLevelMajorOverflowed(double freeboard, out double overflow)
        {
            // Same check against the major maximum level; overflow also receives the freeboard in
            // millimetres.
            overflow = (EmbankCrestElevation - MaxWaterLevel_Major).FromMToMM();
            if (overflow < freeboard)
                return true;

            return false;
        }

        /// <summary>
        /// M1
        /// </summary>
        public double MaxWaterLevel_Minor
        {
            get
            {
                //it use Maximum, because the maximum storage for all device...
                return DetPondTableListHelper.MaxWaterLevelFunc(this.detPond_RountingTableAriTableList, table => table.Minor);
            }
        }

        /// <summary>
        /// M2
        /// </summary>
        public double MaxWaterLevel_Major
        {
            get
            {
                //it use Maximum, because the maximum storage for all device...
                return DetPondTableListHelper.MaxWaterLevelFunc(this.detPond_RountingTableAriTableList, table => table.Major);
            }
        }

        /// <summary>
        /// E2
        /// </summary>
        public double MaxWaterLevel_Secondary
        {
            get
            {
                //it use Maximum, because the maximum storage for all device...
                return DetPondTableListHelper.MaxWaterLevelFunc(this.detPond_RountingTableAriTableList, table => table.Secondary);
            }
        }

        /// <summary>
        /// T1 (total out)
        /// </summary>
        public double TotalPeakOutflow_Minor
        {
            get
            {
                // Evaluated across every duration through the list helper. The inflow and time
                // properties below read only the single RoutingTableMinor instead.
                return DetPondTableListHelper.PeakOutflowFunc(this.detPond_RountingTableAriTableList,
                    table => table.Minor);
            }
        }
        /// <summary>
        /// M3
        /// </summary>
        public double TotalPeakInflow_Minor
        {
            get
            {
                // Returns 0.0 when no minor table exists, which callers cannot tell apart from a
                // true zero peak.
                var t = RoutingTableMinor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantity(t, dt => dt.Inflow);
            }
        }
        public double TotalPeakOutflow_MinorTime
        {
            get
            {
                // Time of the largest outflow in the current minor table only, or 0.0 when none
                // exists.
                var t = RoutingTableMinor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Outflow);
            }
        }
        public double TotalPeakInflow_MinorTime
        {
            get
            {
                var t = RoutingTableMinor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Inflow);
            }
        }

        /// <summary>
        /// M6
        /// </summary>
        public double TotalPeakOutflow_Major
        {
            get
            {
                // Evaluated across all durations, like TotalPeakOutflow_Minor.
                return DetPondTableListHelper.PeakOutflowFunc(this.detPond_RountingTableAriTableList,
                    table => table.Major);
            }
        }
        public double TotalPeakInflow_SecondaryTime
        {
            get
            {
                var t = RoutingTableSecondary;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Inflow);
            }
        }
        /// <summary>
        /// M7
        /// </summary>
        public double TotalPeakInflow_Secondary
        {
            get
            {
                var t = RoutingTableSecondary;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantity(t, dt => dt.Inflow);
            }
        }
        /// <summary>
        /// M8
        /// </summary>
        public double TotalPeakInflow_Major
        {
            get
            {
                var t = RoutingTableMajor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantity(t, dt => dt.Inflow);
            }
        }
        /// <summary>
        /// t Max out flow
        /// </summary>
        public double TotalPeakOutflow_MajorTime
        {
            get
            {
                var t = RoutingTableMajor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Outflow);
            }
        }

        public double TotalPeakOutflow_SecondaryTime
        {
            get
            {
                var t = RoutingTableSecondary;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Outflow);
            }
        }
        public double TotalPeakInflow_MajorTime
        {
            get
            {
                var t = RoutingTableMajor;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantityTime(t, dt => dt.Inflow);
            }
        }
        /// <summary>
        /// M5
        /// </summary>
        public double TotalPeakOutflow_Secondary
        {
            get
            {
                // Peak read from the single current secondary table, not across durations.
                var t = RoutingTableSecondary;
                if (t == null)
                    return 0.0;
                return DetPondTableHelper.GetMaxQuantity(t, dt => dt.Outflow);
            }
        }

        /// <summary>
        /// M9
        /// </summary>
        public double RetentionTime
        {
            get
            {
                // NaN when no secondary table exists. IndexOf returns the first row whose level
                // equals MaxWaterLevel_Secondary, and the time read is from that row.
                var maxT = RoutingTableSecondary;
                if (maxT == null)
                    return double.NaN;
                // The lookup compares water levels by exact equality. When the secondary peak
                // level is not found in the secondary routing table, NaN is returned.
                int at = maxT.WaterLevel.IndexOf(MaxWaterLevel_Secondary);

                if (at >= 0)
                    return maxT.Time[at];
                else
                    return double.NaN;
            }
        }

        #endregion

        #region orifice...
        public double SizeOfOrificeMinor
        {
            get
            {
                // Any type other than Circular is sized as a rectangle.
                if (minorOrificeType == OrificeType.Circular)
                    return CalcSizeofOrifice(this.PriOutlet_OrificeDiaMinor, this.PriOutlet_OrificeCountMinor);
                else //OrificeOption.OrificeByRectangle
                    return CalcSizeofOrifice(this.PriOutlet_OrificeWidthMinor, this.PriOutlet_OrificeDepthMinor, this.PriOutlet_OrificeCountMinor);
            }
        }

        public double SizeOfOrificeMajor
        {
            get
            {
                // Same rule for the major outlet; any non-circular type is sized from width, depth
                // and count.
                if (majorOrificeType == OrificeType.Circular)
                    return CalcSizeofOrifice(this.PriOutlet_OrificeDiaMajor, this.PriOutlet_OrificeCountMajor);
                else //OrificeOption.OrificeByRectangle
                    return CalcSizeofOrifice(this.PriOutlet_OrificeWidthMajor, this.PriOutlet_OrificeDepthMajor, this.PriOutlet_OrificeCountMajor);
            }
        }
        #endregion


        #region Outputs Access for Tab 3 Output Tables (Max Output Table and amax and TC)...

        /// <summary>
        /// Set only inside this class: by the storage computation, by loading, or to null by a
        /// reset.
        /// </summary>
        public IList<StorageRelation> StorageRelations
        {
            get; private set;
        }

        /// <summary>
        /// DischargeRelations - Orifice - Minor
        /// </summary>
        public List<IDischargeRelation> StateDischargeRelations_OrificeMinor
        {
            get
            {
                // Returns the internal list itself, so changes made by a caller affect later
                // outlet and routing steps.
                return dischargeRelations;
            }
        }

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMinor
        {
            get
            {
                return prim_outflows;
            }
        }
        /// <summary>
        /// DischargeRelations - Orifice - Major
        /// </summary>
        public List<IDischargeRelation> StateDischargeRelations_OrificeMajor
        {
            get
            {
                return dischargeRelations2;
            }
        }

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMajor
        {
            get
            {
                return prim_outflows2;
            }
        }
        /// <summary>
        /// DischargeRelations - Weir - Emergency Spillway
        /// </summary>
        public List<IDischargeRelation> StateDischargeRelations_Weir
        {
            get
            {
                return weirDischargeRelations;
            }
        }
        public IList<StorageOutflow> StorageOutflows_EmergencySpillway
        {
            get
            {
                return sec_outflows;
            }
        }

        #endregion

        #endregion

        #region IResettable Members

        /// <summary>
        /// Clears storage, hydrographs and every outlet list through the reset cascade; the routing
        /// tables stay.
        /// </summary>
        public void ResetOutput()
        {
            this.ResetStorageCalculations();
        }

        #endregion

        #region IMESSerialize Members
        /// <summary>
        /// All six lists are indexed by storage row. The discharge lists must each have
        /// StorageRelations.Count rows, and each outflow list pairs row i with storage row i.
        /// dischargeRelations2 holds the combined orifices when the major outlet is designed.
        /// weirDischargeRelations already includes the orifice flow.
        /// </summary>
        List<IDischargeRelation> dischargeRelations;
        List<IDischargeRelation> dischargeRelations2; //Major
        List<IDischargeRelation> weirDischargeRelations;
        List<StorageOutflow> prim_outflows = new List<StorageOutflow>();
        List<StorageOutflow> prim_outflows2 = new List<StorageOutflow>(); //Major
        List<StorageOutflow> sec_outflows = new List<StorageOutflow>();         //emergency weir...

        public void Serialize(BinaryWriter writer)
        {
            // Writes version 102. The field order must match DeserializeVer101 followed by the
            // extra weir fields in DeserializeVer102. Adding a field needs a new version number
            // and a reader for it.
            int version = 102;
            writer.Write(version);

            writer.Write((int)CurrentAreaProvider);
            PondSerializerHelper.Serialize(areaProviders, writer);

            writer.Write(PriOutlet_HMinor);
            writer.Write((int)minorOrificeType);
            writer.Write(PriOutlet_OrificeWidthMinor);
            writer.Write(PriOutlet_OrificeDepthMinor);
            writer.Write(PriOutlet_OrificeDiaMinor);
            writer.Write(PriOutlet_OrificeCountMinor);
            writer.Write(PriOutlet_HMajor);
            writer.Write((int)majorOrificeType);
            writer.Write(PriOutlet_OrificeWidthMajor);
            writer.Write(PriOutlet_OrificeDepthMajor);
            writer.Write(PriOutlet_OrificeDiaMajor);
            writer.Write(PriOutlet_OrificeCountMajor);

            writer.Write(BCWeir_Base);
            writer.Write(SecOutlet_H);

            writer.Write(DesignPrimaryOutletMajor);
            
            writer.Write((int)ARIMinorBasinOutflow);
            writer.Write(WaterStartingLevel);
            writer.Write(SecondaryPeakInFlow);

            IMESSerializeHelper.Write(writer, StorageRelations);
            // The discharge lists hold interface implementations, so they are written with type
            // information. They are read back through LegacyMapper.TypeMappingDictionary.
            SerializeHelperEx.WriteWithType(writer, dischargeRelations);
            SerializeHelperEx.WriteWithType(writer, dischargeRelations2);
            SerializeHelperEx.WriteWithType(writer, weirDischargeRelations);
            IMESSerializeHelper.Write(writer, prim_outflows);
            IMESSerializeHelper.Write(writer, prim_outflows2);
            IMESSerializeHelper.Write(writer, sec_outflows);

            // Appended after every version 101 field, so the version 102 reader can run the 101
            // reader first and then read these.
            writer.Write((int)WeirOption);   //version 1  
            writer.Write(SCWeir_Base);
            writer.Write(SCWeir_NEndContraction);
            writer.Write(VWeir_Theta);
            writer.Write(PWeir_A);
            writer.Write(PWeir_B);
            writer.Write(PWeir_Y);
        }

        private void DeserializeVer102(BinaryReader reader)
        {
            // Reads everything a version 101 file holds, then the weir option and the
            // sharp-crested, V‑notch and proportional weir settings.
            DeserializeVer101(reader);

            WeirOption = (WeirOption)reader.ReadInt32(); //version 1
            SCWeir_Base = reader.ReadDouble();
            SCWeir_NEndContraction = reader.ReadUInt32();
            VWeir_Theta = reader.ReadDouble();
            PWeir_A = reader.ReadDouble();
            PWeir_B = reader.ReadDouble();
            PWeir_Y = reader.ReadDouble();
        }

        /// <summary>
        /// Unlike version 100, no obsolete SecOutlet_ARI sits after SecOutlet_H.
        /// </summary>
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
            this.BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();

            // Its setter clears the major and weir lists, so this flag must be read before those
            // lists are loaded below.
            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();
            WaterStartingLevel = reader.ReadDouble();
            SecondaryPeakInFlow = reader.ReadDouble();

            StorageRelations = IMESSerializeHelper.ReadList<StorageRelation>(reader);
            dischargeRelations = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            dischargeRelations2 = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            weirDischargeRelations = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            prim_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            prim_outflows2 = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            sec_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);

        }

        /// <summary>
        /// Identical to version 101 except for the obsolete SecOutlet_ARI read right after
        /// SecOutlet_H.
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
            this.BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            // Only version 10 and 100 files carry this value.
            SecOutlet_ARI = (ARIValues)reader.ReadInt32();

            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();
            WaterStartingLevel = reader.ReadDouble();
            SecondaryPeakInFlow = reader.ReadDouble();

            StorageRelations = IMESSerializeHelper.ReadList<StorageRelation>(reader);
            dischargeRelations = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            dischargeRelations2 = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            weirDischargeRelations = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader, LegacyMapper.TypeMappingDictionary);
            prim_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            prim_outflows2 = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            sec_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
        }

        /// <summary>
        /// Version 10 holds settings only. No storage, discharge or outflow list is read, and
        /// SecondaryPeakInFlow keeps the value it already had.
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
            this.BCWeir_Base = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            SecOutlet_ARI = (ARIValues)reader.ReadInt32();

            DesignPrimaryOutletMajor = reader.ReadBoolean();
            ARIMinorBasinOutflow = (ARIValues)reader.ReadInt32();

            // These five values are read only to move the stream forward. Their sizes (Int32,
            // Int32, Double, Double, Int32) must be kept for WaterStartingLevel to be read from
            // the right place.
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadInt32();
            WaterStartingLevel = reader.ReadDouble();
        }


        /// <summary>
        /// The version prefix selects the reader. An unknown version resets all outputs and reads
        /// nothing further.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            try
            {
                int ver = reader.ReadInt32();
                switch (ver)
                {
                    case 10:
                        DeserializeVer10(reader);
                        break;
                    case 100:
                        DeserializeVer100(reader);
                        break;
                    case 101:
                        DeserializeVer101(reader);
                        break;
                    case 102:
                        DeserializeVer102(reader);
                        break;
                    default:
                        ResetOutput();
                        break;
                }
            }
            finally
            {
                // Runs even when reading throws, so the correction and rebuild work on whatever
                // was loaded before the error. The exception then still propagates.
                DataCorrection();
                SecondaryDataComputation();
                // Routing is rebuilt for every duration, and each system is skipped when its
                // loaded discharge list is null.
                this.getDetPond_RountingTableAriTable();
            }

        }

        private void DataCorrection()
        {
            // Replaces a default enum value with OneHundredYears. Version 101 and 102 files never
            // set this value.
            if (SecOutlet_ARI == default(ARIValues))
            {
                SecOutlet_ARI = ARIValues.OneHundredYears;
            }
        }

        private void SecondaryDataComputation()
        {
            // Hydrographs are not serialized, so after a load they are recomputed from the parent
            // whenever storage was loaded. That requires the parent's post-development data to be
            // available.
            if (StorageRelations != null)
            {
                ensureAllHydrographsExist();
            }
        }
        #endregion

        #region IMESCopy<UrbanCatchmentState> Members
        /// <summary>
        /// This  the copy function, multiple level copy allow...
        /// </summary>
        public void CopyTo(DetPondSizingDevelopment_MSMA2_TimeArea target)
        {
            //actual copy happen here, use reflection, "ImportantAttribute" will take care of the actual logic...
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// This  the copy function, multiple level copy allow...
        /// </summary>
        public void CopyFrom(DetPondSizingDevelopment_MSMA2_TimeArea source)
        {
            // Copies from source into this object through Copy.CopyObject, the reverse direction
            // of CopyTo.
            Copy.CopyObject(source, this);
        }

        #endregion
    }

}
