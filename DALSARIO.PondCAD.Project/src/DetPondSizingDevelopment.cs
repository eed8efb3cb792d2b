using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Holds one project's outlet-sizing inputs and computed results; it writes and reads itself
    /// through BinaryWriter and BinaryReader, can drop its outputs through ResetOutput, and copies
    /// to or from another instance.
    /// </summary>
    public class DetPondSizingDevelopment : IMESSerialize, IOutputResettable, IMESCopy<DetPondSizingDevelopment>
    {
        #region Constructors

        /// <summary>
        /// Gives every outlet input a usable starting value so the sizing steps can run before the
        /// user edits anything; the parent is kept for all catchment, rainfall and ARI data.
        /// </summary>
        public DetPondSizingDevelopment(IDetPondProject parent)
        {
            _parent = parent;

            // Going through the property rather than the field also runs ResetMajorOutput, which
            // nulls prim_outflows2 and sec_outflows created by the field initializers, so the
            // major and weir outputs start out null.
            DesignPrimaryOutletMajor = true;

            minorOrificeType = OrificeType.Circular;
            majorOrificeType = OrificeType.Circular;

            PriOutlet_OrificeWidthMinor = 100;
            PriOutlet_OrificeWidthMajor = 100;
            PriOutlet_OrificeDepthMinor = 100;
            PriOutlet_OrificeDepthMajor = 100;
            PriOutlet_OrificeDiaMinor = 100;
            PriOutlet_OrificeCountMinor = 1;
            PriOutlet_CdMinor = 0.62;
            PriOutlet_OrificeDiaMajor = 100;
            PriOutlet_OrificeCountMajor = 1;
            PriOutlet_CdMajor = 0.62;

            SecOutlet_H = 0.2;
            SecOutlet_BaseWeir = 2.0;

            // NaN marks that no secondary routing has produced a peak yet;
            // CalculateSecondaryOutlets and Deserialize overwrite it.
            SecondaryPeakInFlow = double.NaN;

            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }
        #endregion Constructors

        #region Member Variables

        /// <summary>
        /// Source of catchment, rainfall, ARI and coefficient data for every hydrograph; the
        /// calculations read it and never replace it.
        /// </summary>
        private IDetPondProject _parent;

        /// <summary>
        /// True only while Deserialize is reading; the SecOutlet_ARI setter checks it so that
        /// reading the stream does not rebuild hydrographs before the rest of the state is loaded.
        /// </summary>
        public bool _isDeserializing;

        /// <summary>
        /// Inflow hydrographs keyed by ARI, so one hydrograph serves every design type that shares
        /// an ARI. Routing-table generation looks it up by ARIMinor, ARIMajor and SecOutlet_ARI, so
        /// those keys must be present before any table with those parts is built.
        /// </summary>
        private Dictionary<ARIValues, InflowHydrograph> ariList = new Dictionary<ARIValues, InflowHydrograph>();

        /// <summary>
        /// Backing field of DesignPrimaryOutletMajor; when false the major relation is regenerated
        /// from the minor orifice settings instead of a separately sized major orifice.
        /// </summary>
        private bool _shouldDesignPOMajor = true;

        #endregion Member Variables

        #region method to obtain for GridUi

        /// <summary>
        /// The three getters only forward to detPond_RountingTableAriTableList, which
        /// getDetPond_RountingTableAriTable rebuilds; the list decides which duration's table each
        /// returns.
        /// </summary>
        public DetPond_RoutingTable RoutingTableMinor
        {
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableMinor;
            }
        }

        public DetPond_RoutingTable RoutingTableMajor
        {
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableMajor;
            }
        }

        public DetPond_RoutingTable RoutingTableSecondary
        {
            get
            {
                return detPond_RountingTableAriTableList.RoutingTableSecondary;
            }
        }

        // the majority of the coefficients does not change the critical time in the Dshd ( There are some limit like 600Hmax in generating hydrograph )
        // In case of some cases changes ( mostly negative Hmax ), Hydrographs are separated.
        public DetPond_RountingTableAriTableList detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();

        /// <summary>
        /// Storage-outflow rows for the minor orifice, one per storage row; null after a reset
        /// until DevelopStorageOutflowFunctionMinor fills it again.
        /// </summary>
        private List<StorageOutflow> prim_outflows = new List<StorageOutflow>();
        /// <summary>
        /// Same rows for the major relation, whose discharge includes the minor orifice when a
        /// separate major orifice is designed.
        /// </summary>
        private List<StorageOutflow> prim_outflows2 = new List<StorageOutflow>();
        /// <summary>
        /// Same rows for the weir relation, whose discharge already includes the orifice discharge.
        /// </summary>
        private List<StorageOutflow> sec_outflows = new List<StorageOutflow>();

        /// <summary>
        /// One provider per detailing type is kept, so switching CurrentAreaProvider keeps the
        /// other shapes' inputs; Serialize writes all three together.
        /// </summary>
        public Dictionary<PondDetailingType, IPondAreaProvider> areaProviders = new Dictionary<PondDetailingType, IPondAreaProvider>
        {
            { PondDetailingType.Rectangular, new RectangularPond() },
            { PondDetailingType.Irregular, new IrregularPond() },
            { PondDetailingType.DetDrain, new DetDrainPond() }
        };
        public PondDetailingType CurrentAreaProvider { get; set; }

        /// <summary>
        /// Every invert level, depth, area, length and width used by the storage and discharge
        /// steps comes from this lookup, so changing CurrentAreaProvider changes all later results
        /// once they are recalculated.
        /// </summary>
        public IPondAreaProvider AreaProvider
        {
            get { return areaProviders[CurrentAreaProvider]; }
        }

        /// <summary>
        /// Determine whether to use the fixed value of minor as major outflow
        /// </summary>
        public bool DesignPrimaryOutletMajor
        {
            get { return _shouldDesignPOMajor; }
            // Any change clears the major and weir outputs, because the major relation is built
            // differently for the two settings and the weir discharge is added on top of it.
            set
            {
                _shouldDesignPOMajor = value;
                this.ResetMajorOutput();
            }
        }

        #region Parameters

        public double EmbankCrestElevation
        {
            // Crest level is invert plus pond depth, e.g. invert 10.0 m and depth 1.5 m give 11.5
            // m; both overflow checks measure freeboard down from it.
            get { return AreaProvider.PondInvertLevel + AreaProvider.PondDepth; }
        }

        public double PreDevMinorPeakFlow
        {
            get
            {
                // With a separate major outlet, the limit is the predevelopment minor peak;
                // otherwise it is the critical inflow of a fresh predevelopment hydrograph at
                // ARIMinorBasinOutflow, recomputed on every read.
                if (this._shouldDesignPOMajor) return this._parent.PreDev.MinorPeakFlow;
                else
                {
                    return BaseDetPondDevelopment.GetCriticalInflowResult2(CalcOutflowLimitHydrograph(), _parent.PreDev.RoundedTc).Inflow;
                }
            }
        }

        /// <summary>
        /// Always calculates a fresh ARIMinorBasinOutflow hydrograph, even when PreDevMinorPeakFlow
        /// returns the stored predevelopment minor peak, so with DesignPrimaryOutletMajor true the
        /// flow and its time come from different sources.
        /// </summary>
        public double PreDevMinorPeakFlowTime
        {
            get { return BaseDetPondDevelopment.GetCriticalInflowResult2(CalcOutflowLimitHydrograph(),
                _parent.PreDev.RoundedTc).Time; }
        }

        public ARIValues ARIMinorBasinOutflow { get; set; } = ARIValues.TwoYears;

        /// <summary>
        /// Builds the predevelopment hydrograph from its rounded Tc and pervious and impervious
        /// sub-areas; unlike the post-development hydrographs it gets no Coefficients assignment
        /// and is not cached, so each call recalculates it.
        /// </summary>
        public InflowHydrograph CalcOutflowLimitHydrograph()
        {
            var inflowH = new InflowHydrograph(_parent.PreDev.RoundedTc, _parent.Fd, ARIMinorBasinOutflow,
                _parent.RainfallDepth, _parent.State, _parent.Location, _parent.PreDev.SubAreaProvider.GetPervious().ToArray(), _parent.PreDev.SubAreaProvider.GetImpervious().ToArray(),
                _parent.ARI_FCProvider, _parent.IDFParam.IncludeArealReductor);
            inflowH.Calculate();
            return inflowH;
        }
        #endregion Parameters

        #region Outlet Parameters (Storage-Discharge)

        #region Parameters - Primary Outlet - Minor
        /// <summary>
        /// Ho (m)
        /// Depth of first orificie from pond invert level
        /// </summary>
        public double PriOutlet_HMinor { get; set; }

        /// <summary>
        /// Type: Circular, Rectangular, Mannings
        /// </summary>
        public OrificeType minorOrificeType { get; set; }

        /// <summary>
        /// W1 (mm)
        /// Orifice Rectangular opening, width size
        /// </summary>
        public int PriOutlet_OrificeWidthMinor { get; set; }

        /// <summary>
        /// D1 (mm)
        /// Orifice Rectangular opening, depth size
        /// </summary>
        public int PriOutlet_OrificeDepthMinor { get; set; }

        /// <summary>
        /// D1 (mm)
        /// Orifice Circular hole, diameter size
        /// </summary>
        public int PriOutlet_OrificeDiaMinor { get; set; }

        /// <summary>
        /// n2
        /// Number of orifice
        /// </summary>
        public int PriOutlet_OrificeCountMinor { get; set; }

        /// <summary>
        /// Cd1
        /// Discharge coefficient
        /// </summary>
        public double PriOutlet_CdMinor { get; set; }
        #endregion Parameters - Primary Outlet - Minor

        #region Parameters - Primary Outlet - Major

        /// <summary>
        /// Ho2 (m)
        /// Depth of first orificie from water starting level
        /// </summary>
        public double PriOutlet_HMajor { get; set; }

        /// <summary>
        /// Type: Circular, Rectangular, Mannings
        /// </summary>
        public OrificeType majorOrificeType { get; set; }

        /// <summary>
        /// W2 (mm)
        /// Orifice Rectangular opening, width size
        /// </summary>
        public int PriOutlet_OrificeWidthMajor { get; set; }

        /// <summary>
        /// D2 (mm)
        /// Orifice Rectangular opening, depth size
        /// </summary>
        public int PriOutlet_OrificeDepthMajor { get; set; }

        /// <summary>
        /// D2 (mm)
        /// Orifice Circular hole, diameter size
        /// </summary>
        public int PriOutlet_OrificeDiaMajor { get; set; }

        /// <summary>
        /// n2
        /// Number of orifice
        /// </summary>
        public int PriOutlet_OrificeCountMajor { get; set; }

        /// <summary>
        /// Cd2
        /// Discharge coefficient
        /// </summary>
        public double PriOutlet_CdMajor { get; set; }
        #endregion Parameters - Primary Outlet - Major

        #region Parameters - Secondary Outlet

        /// <summary>
        /// Hs (m)
        /// Height of secondary outlet from invert level
        /// </summary>
        public double SecOutlet_H { get; set; }

        /// <summary>
        /// w (m)
        /// Base width of secondary outlet weir
        /// </summary>
        public double SecOutlet_BaseWeir { get; set; }

        /// <summary>
        /// the value will be stored and recalled when idf changed, but re-calculated when the production of DRAINS grid data.
        /// obsoleted : old computation of peak inflow at em-spillway, but it was general approach for drains result!?
        /// </summary>
        public double SecondaryPeakInFlow { get; set; }

        #endregion Parameters - Secondary Outlet

        #endregion Outlet Parameters (Storage-Discharge)

        #endregion method to obtain for GridUi

        #region Calculate Outlet sizing

        public void ResetOutletTab()
        {
            // Discards only the routing tables; storage, discharge and storage-outflow lists stay,
            // so getDetPond_RountingTableAriTable can rebuild the tables from them.
            detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
        }

        /// <summary>
        /// [Step 1.0]
        /// Compute water level - storage relationship
        /// </summary>
        public void CalculateStorageRequirement()
        {
            // Hydrographs are built first so that every ARI the later routing steps look up is
            // present in ariList.
            ensureAllHydrographsExist();
            // The 0.05 m step must match the step the discharge relations are generated with,
            // because each later step pairs row i of StorageRelations with row i of a discharge
            // relation.
            ComputeStageStorageRelationship(0.05);
        }

        /// <summary>
        /// calculate minor system
        /// </summary>
        public void CalculateMinorSystemPrimaryOutlets()
        {
            // Step 2 and 3 - Primary outlet
            CalcPrimaryOutletForMinor();
            // The minor part is always present afterwards; the major part only when the separate
            // major outlet is off and was derived here, and the weir part is absent because the
            // primary steps cleared it.
            getDetPond_RountingTableAriTable();
        }

        /// <summary>
        /// calculate major system
        /// </summary>
        public void CalculateMajorSystemPrimaryOutlets()
        {
            // Step 2 and 3 - Primary outlet
            CalcPrimaryOutletForMajor();
            // Rebuilds every duration's table with the minor and major parts; the weir part is
            // missing because CalcPrimaryOutletForMajor cleared it.
            getDetPond_RountingTableAriTable();
        }
        
        /// <summary>
        /// calculate secondary outlet
        /// </summary>
        public void CalculateSecondaryOutlets()
        {
            // Needs the orifice relations already computed, since the weir discharge is added to
            // them row by row.
            CalcEmergencySpillway();
            getDetPond_RountingTableAriTable();
            // Max is called directly on the secondary table's inflow, so the routing list must
            // hold a secondary table here, which needs a hydrograph for SecOutlet_ARI in ariList.
            SecondaryPeakInFlow = detPond_RountingTableAriTableList.RoutingTableSecondary.Inflow.Max(ii => ii);
        }

        /// <summary>
        /// The reset chain runs downstream: minor clears major, and major clears weir, so no later
        /// result survives a change to an earlier one.
        /// </summary>
        public void ResetMinorOutput()
        {
            StateDischargeRelations_OrificeMinor = null;
            prim_outflows = null;
            ResetMajorOutput();
        }
        
        public void ResetMajorOutput()
        {
            StateDischargeRelations_OrificeMajor = null;
            prim_outflows2 = null;
            ResetWeirOutput();
        }

        public void ResetWeirOutput()
        {
            StateDischargeRelations_Weir = null;
            sec_outflows = null;
        }

        public void ResetStorageCalculations()
        {
            // Clears the storage table and the hydrograph cache as well as every outlet result;
            // ensureAllHydrographsExist creates a new cache on the next storage calculation.
            StorageRelations = null;
            ariList = null;
            ResetMinorOutput();
        }

        /// <summary>
        /// Builds one row per depth step from invert to pond depth with area, length and width from
        /// the area provider, then accumulates slice volumes into TotalStorage and
        /// EffectiveTotalStorage.
        /// </summary>
        public void ComputeStageStorageRelationship(double deltaD)
        {
            List<StorageRelation> srList = new List<StorageRelation>();
            var stage = AreaProvider.PondInvertLevel;

            // The invert row has no depth step and PreviousArea 0; its storage fields keep their
            // defaults, which the first slice accumulates from.
            srList.Add(new StorageRelation
            {
                Stage = stage,
                Area = AreaProvider.GetArea(0),
                Length = AreaProvider.AreaLength(0),
                Width = AreaProvider.AreaWidth(0),
                PreviousArea = 0
            }); // remove unnecessary operation of following loop 

            // d is rounded to 2 decimals after each step so repeated addition cannot drift past
            // the last step. With deltaD 0.05 and depth 1.0 the loop yields 0.05, 0.10 up to 1.00,
            // giving 21 rows with the invert row; a depth of 1.02 also ends at 1.00.
            for (double d = deltaD; d <= AreaProvider.PondDepth; d += deltaD, d = Math.Round(d, 2))
            {
                //we don't have total outflow yet - 
                srList.Add(new StorageRelation
                {
                    Stage = Math.Round(stage + d, 4),
                    Depth = Math.Round(d, 4),
                    Deltad = Math.Round(deltaD, 4),
                    Area = AreaProvider.GetArea(d),
                    Length = AreaProvider.AreaLength(d),
                    Width = AreaProvider.AreaWidth(d)
                });
            }
            // Rectangular ponds use the prismoidal formula with a middle area from averaged length
            // and width; every other shape uses the average of the two end areas.
            if (this.CurrentAreaProvider == PondDetailingType.Rectangular)
            {
                for (int i = 1; i < srList.Count; i++)
                {
                    StorageRelation prev = srList[i - 1];
                    StorageRelation curr = srList[i];

                    // Example: previous 10 m by 5 m (50 m²) and current 10.2 m by 5.2 m (53.04 m²)
                    // give a middle area of 10.1 × 5.1 = 51.51 m².
                    curr.MiddleArea = 0.5 * (curr.Length + prev.Length) * (0.5 * (curr.Width + prev.Width));
                    curr.PreviousArea = prev.Area;
                    // Continuing with deltad 0.05: (50 + 4 × 51.51 + 53.04) × 0.05 / 6 ≈ 2.576 m³
                    // for this slice.
                    curr.Storage = (curr.PreviousArea + 4 * curr.MiddleArea + curr.Area) * (curr.Deltad / 6);
                    curr.TotalStorage = prev.TotalStorage + curr.Storage;

                    // Only slices whose lower stage is at or above WaterStartingLevel add to
                    // EffectiveTotalStorage, so volume below the starting water level is left out
                    // of it while TotalStorage still counts it.
                    if (srList[i - 1].Stage >= this.WaterStartingLevel)
                    {
                        curr.EffectiveTotalStorage = prev.EffectiveTotalStorage + curr.Storage;
                    }
                }
                this.StorageRelations = new List<StorageRelation>(srList);
            }
            else
            {
                for (int i = 1; i < srList.Count; i++)
                {
                    StorageRelation prev = srList[i - 1];
                    StorageRelation curr = srList[i];

                    // Average end area: 50 and 53.04 m² give 51.52 m², times 0.05 m gives 2.576
                    // m³.
                    curr.MiddleArea = (prev.Area + curr.Area) / 2;
                    curr.PreviousArea = prev.Area;
                    curr.Storage = curr.MiddleArea * curr.Deltad;
                    curr.TotalStorage = prev.TotalStorage + curr.Storage;

                    // Same starting-level rule as the rectangular branch.
                    if (srList[i - 1].Stage >= this.WaterStartingLevel)
                    {
                        curr.EffectiveTotalStorage = prev.EffectiveTotalStorage + curr.Storage;
                    }
                }
                this.StorageRelations = new List<StorageRelation>(srList);
            }
        }

        public double MaximumStorage
        {
            get
            {
                IList<StorageRelation> storageRelations = this.StorageRelations;
                // -1 marks that no storage table exists; otherwise the largest TotalStorage is
                // returned, which with non-negative slice volumes is the deepest row.
                if (storageRelations == null) return -1;
                return storageRelations.Max(s => s.TotalStorage);
            }
        }

        /// <summary>
        /// Calls to this method are removed unless DEBUG is defined; it writes the storage table to
        /// a text file in the application base directory, replacing any earlier file.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void printStageStorageRelationship()
        {
            StreamWriter sw = System.IO.File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StageStorageRelationship.txt"));
            try
            {
                sw.WriteLine("Compute Stage Storage Relationship:");
                sw.WriteLine("================================================================");
                sw.WriteLine("Stage   Depth   d     Area   Avg Area    Storage      Total Stg");
                sw.WriteLine("================================================================");
                foreach (StorageRelation sr in this.StorageRelations)
                {
                    sw.WriteLine("{0,5}   {1:N3}    {2}    {3:N3}    {4:N3}     {5:N3}      {6:N3}", sr.Stage, sr.Depth, sr.Deltad, sr.Area, sr.MiddleArea, sr.Storage, sr.TotalStorage);
                }
                sw.WriteLine();
            }
            finally
            {
                sw.Dispose();
            }
        }

        #endregion Calculate Outlet sizing

        #region Utilities
        /// <summary>
        /// [Step2.2]
        /// Calculate area of minor/major/secondary orifice. 
        /// Caution : Weir is different.
        /// </summary>
        /// <param name="diameter">D/D1/D2 (mm)</param>
        /// <param name="count">n/n2/n3</param>
        /// <returns>A/A1/A2 (m^2)</returns>
        public static double CalcSizeofOrifice(double diameter, int count)
        {
            // Converts mm to m and multiplies one circular area by the count: D 100 mm and n 1
            // give π × 0.1² / 4 ≈ 0.00785 m².
            return Math.PI * (Math.Pow(diameter / 1000, 2) / 4 * count);
        }

        public static double CalcSizeofOrifice(double width, double depth, int count)
        {
            // Rectangular openings: 100 mm by 100 mm with one orifice give 0.1 × 0.1 × 1 = 0.01
            // m².
            return width / 1000 * depth / 1000 * count;
        }
        #endregion Utilities

        #region Calculation - Minor

        private void ResetHydrographTables()
        {
            // Clears the cache in place, so ariList must not be null when this is called.
            ariList.Clear();
        }

        private double[] GetCoefficient(StormDesignType stormDesignType)
        {
            // Minor and major use the parent's Coeff_a to Coeff_d values; secondary gets four
            // zeros; any other design type throws NotImplementedException.
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return new[]{_parent.Coeff_aMinor, _parent.Coeff_bMinor, _parent.Coeff_cMinor,
                     _parent.Coeff_dMinor};
                case StormDesignType.Major:
                    return new[]{_parent.Coeff_aMajor, _parent.Coeff_bMajor, _parent.Coeff_cMajor,
                     _parent.Coeff_dMajor};
                case StormDesignType.Secondary:
                    return new double[4];
                default:
                    throw new NotImplementedException();
            }
        }
        private ARIValues GetARI(StormDesignType stormDesignType)
        {
            // Secondary reads its ARI through the parent's PondSizing object, whereas GetARIValues
            // reads this instance's SecOutlet_ARI.
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return _parent.ARIMinor;
                case StormDesignType.Major:
                    return _parent.ARIMajor;
                case StormDesignType.Secondary:
                    return _parent.PondSizing.SecOutlet_ARI;
                default:
                    throw new NotImplementedException();
            }
        }

        private InflowHydrograph CreateInflowHyroGraph(DetPondPostDevelopment postdev, StormDesignType stormDesignType)
        {
            // Builds but does not calculate the hydrograph; ensureAllHydrographsExist calls
            // Calculate before caching it.
            ARIValues ariP = GetARI(stormDesignType);
            
            return new InflowHydrograph(postdev.RoundedTc, _parent.Fd, ariP,
                    _parent.RainfallDepth, _parent.State, _parent.Location, postdev.SubAreaProvider.GetPervious().ToArray(), postdev.SubAreaProvider.GetImpervious().ToArray(),
                    _parent.ARI_FCProvider, _parent.IDFParam.IncludeArealReductor)
            { Coefficients = GetCoefficient(stormDesignType) };
            
        }
        
        /// <summary>
        /// Always starts from a new cache and visits Minor, Major, Secondary in that order, so when
        /// two types share an ARI only the first builds a hydrograph: with ARIMajor and the
        /// secondary ARI equal, secondary routing reuses the hydrograph built with the major
        /// coefficients.
        /// </summary>
        private void ensureAllHydrographsExist()
        {
            DetPondPostDevelopment postdev = _parent.PostDev;
            ariList = new Dictionary<ARIValues, InflowHydrograph>();
            var stormDesignTypes = new List<StormDesignType>() { StormDesignType.Minor, StormDesignType.Major, StormDesignType.Secondary };

            foreach (var stormDesignType in stormDesignTypes)
            {
                var ariValuesForInFlowHydrograph = GetARI(stormDesignType);

                // Regardless design type, inflow hydrograph might be shared.
                if (!ariList.ContainsKey(ariValuesForInFlowHydrograph))
                {
                    var inflowHydrographNew = CreateInflowHyroGraph(postdev, stormDesignType);
                    inflowHydrographNew.Calculate();
                    ariList.Add(ariValuesForInFlowHydrograph, inflowHydrographNew);
                }

            }
        }

        public double CriticalStormMinor
        {
            get
            {
                // A NaN critical time in the routing list falls back to the post-development
                // critical time; the major and secondary getters below follow the same rule.
                if (double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeMinor))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                else
                {
                    return detPond_RountingTableAriTableList.criticalTimeMinor;
                }
            }
        }

        public double CriticalStormMajor
        {
            get
            {
                if (double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeMajor))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                else
                {
                    return detPond_RountingTableAriTableList.criticalTimeMajor;
                }
            }
        }

        public double CriticalStormSecondary
        {
            get
            {
                if (double.IsNaN(this.detPond_RountingTableAriTableList.criticalTimeSecondary))
                {
                    return this._parent.PostDev.CriticalTime;
                }
                else
                {
                    return detPond_RountingTableAriTableList.criticalTimeSecondary;
                }
            }
        }

        public ARIValues GetARIValues(StormDesignType stormDesignType)
        {
            // Secondary returns this instance's SecOutlet_ARI; any other design type throws
            // NotImplementedException.
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return this._parent.ARIMinor;
                case StormDesignType.Major:
                    return this._parent.ARIMajor;
                case StormDesignType.Secondary:
                    return this.SecOutlet_ARI;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// There are two 'StateDischargeRelations_Orifice' in this project. (minor and major)
        /// </summary>
        /// <param name="stormDesignType"></param>
        /// <returns></returns>
        public List<IDischargeRelation> GetDischargeRelationship(StormDesignType stormDesignType)
        {
            // Returns the stored lists themselves, so changes made by a caller alter this object's
            // results; Secondary returns the weir relation, which already includes orifice
            // discharge.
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

        public void getDetPond_RountingTableAriTable()
        {
            // Discards the previous tables and builds one per standard duration; each table gets
            // only the parts whose discharge relation exists, so this can be called after any step
            // and after deserialization.
            this.detPond_RountingTableAriTableList = new DetPond_RountingTableAriTableList();
            var durations = ValuePredictorHelper.StdDurationValues;
            for (int i = 0; i < durations.Count(); i++)
            {
                // Each table receives the pond type, depth, MaximumStorage (-1 when no storage
                // table exists) and its duration.
                DetPond_RountingTableAriTable detPond_RountingTableAriTable = new DetPond_RountingTableAriTable(this.CurrentAreaProvider, this.AreaProvider.PondDepth, this.MaximumStorage, durations[i]);
                if (this.StateDischargeRelations_OrificeMinor != null)
                {
                    // Circular orifices pass diameter and count, rectangular ones width, depth and
                    // count; the orifice level is passed as an absolute stage, invert plus
                    // PriOutlet_HMinor.
                    if (this.minorOrificeType == OrificeType.Circular)
                    {
                        // NOTE: THIS WILL FAIL WHEN 'orphan' ARIValues occurs which is no correlation with generated inflow-hydrographs
                        detPond_RountingTableAriTable.generateMinorTable(
                    _parent.ARIMinor,ariList[_parent.ARIMinor], this.StorageRelations,
                    this.StateDischargeRelations_OrificeMinor, this.prim_outflows,
                    this.WaterStartingLevel, this.PriOutlet_HMinor + this.AreaProvider.PondInvertLevel, this.PriOutlet_OrificeDiaMinor, this.PriOutlet_OrificeCountMinor);
                    }
                    else
                    {
                        detPond_RountingTableAriTable.generateMinorTable(
                    _parent.ARIMinor, ariList[_parent.ARIMinor], this.StorageRelations,
                    this.StateDischargeRelations_OrificeMinor, this.prim_outflows,
                    this.WaterStartingLevel, this.PriOutlet_HMinor + this.AreaProvider.PondInvertLevel, this.PriOutlet_OrificeWidthMinor, this.PriOutlet_OrificeDepthMinor, this.PriOutlet_OrificeCountMinor);
                    }
                }
                if (this.StateDischargeRelations_OrificeMajor != null)
                {
                    // Without a separately designed major orifice the major part receives NaN for
                    // the level and -1 for every size instead of the major settings, since its
                    // relation then comes from the minor orifice.
                    var priOutlet_HMajor = this._shouldDesignPOMajor ? this.PriOutlet_HMajor + this.AreaProvider.PondInvertLevel : double.NaN;
                    var priOutlet_OrificeDiaMajor = this._shouldDesignPOMajor ? this.PriOutlet_OrificeDiaMajor : -1;
                    var priOutlet_OrificeDepthMajor = this._shouldDesignPOMajor ? this.PriOutlet_OrificeDepthMajor : -1;
                    var priOutlet_OrificeWidthMajor = this._shouldDesignPOMajor ? this.PriOutlet_OrificeWidthMajor : -1;
                    var priOutlet_OrificeCountMajor = this._shouldDesignPOMajor ? this.PriOutlet_OrificeCountMajor : -1;

                    if (this.majorOrificeType == OrificeType.Circular)
                    {
                        detPond_RountingTableAriTable.generateMajorTable(
                    _parent.ARIMajor, ariList[_parent.ARIMajor], this.StorageRelations,
                    this.StateDischargeRelations_OrificeMajor, this.prim_outflows2,
                    this.WaterStartingLevel, priOutlet_HMajor, priOutlet_OrificeDiaMajor, priOutlet_OrificeCountMajor);
                    }
                    else
                    {
                        detPond_RountingTableAriTable.generateMajorTable(
                    _parent.ARIMajor, ariList[_parent.ARIMajor], this.StorageRelations,
                    this.StateDischargeRelations_OrificeMajor, this.prim_outflows2,
                    this.WaterStartingLevel, priOutlet_HMajor, priOutlet_OrificeWidthMajor, priOutlet_OrificeDepthMajor, priOutlet_OrificeCountMajor);
                    }
                }
                if (this.StateDischargeRelations_Weir != null)
                {
                    // Weir width goes in whole millimetres: 2.0 m becomes 2000, and the int cast
                    // drops any fraction below 1 mm; the weir level is invert plus SecOutlet_H.
                    detPond_RountingTableAriTable.generateSecondaryTable(this.SecOutlet_ARI,
                        ariList[SecOutlet_ARI], this.StorageRelations,
                        this.StateDischargeRelations_Weir, this.sec_outflows,
                        this.WaterStartingLevel, this.SecOutlet_H + AreaProvider.PondInvertLevel, (int)(this.SecOutlet_BaseWeir*1000), 0);
                }
                // Tables are added in the order of the standard durations.
                this.detPond_RountingTableAriTableList.addDetPond_RountingTableAriTableList(detPond_RountingTableAriTable);
            }
        }
        #endregion Calculate - common

        #region Calculation - Primary Outlet - Minor

        /// <summary>
        /// [Step2.3]
        /// Compute stage-discharge relationship (for Minor)
        /// </summary>
        private void ComputeStageDischargeRelationshipMinor()
        {
            // Rows use a 0.05 m step and StorageRelations.Count rows so row i matches storage row
            // i; sizes are converted from mm to m and WaterStartingLevel is passed as the starting
            // level.
            IList<IDischargeRelation> discharges_Orifice;
            
            if (minorOrificeType == OrificeType.Circular)
            {
                discharges_Orifice = DischargeRelation_Orifice.Generate(
                AreaProvider.PondInvertLevel, PriOutlet_HMinor,
                UnitConverter.FromMMToM(PriOutlet_OrificeDiaMinor), PriOutlet_OrificeCountMinor, PriOutlet_CdMinor, this.WaterStartingLevel,
                0.05, this.StorageRelations.Count);
                StateDischargeRelations_OrificeMinor = new List<IDischargeRelation>(discharges_Orifice);
            }
            else
            {
                discharges_Orifice = DischargeRelation_Orifice.Generate(
                                AreaProvider.PondInvertLevel, PriOutlet_HMinor,
                                UnitConverter.FromMMToM(PriOutlet_OrificeWidthMinor), UnitConverter.FromMMToM(PriOutlet_OrificeDepthMinor), PriOutlet_OrificeCountMinor,
                                PriOutlet_CdMinor, this.WaterStartingLevel, 0.05, this.StorageRelations.Count);
                StateDischargeRelations_OrificeMinor = new List<IDischargeRelation>(discharges_Orifice);
            }
        }

        /// <summary>
        /// [Step2.4]
        /// Compute stage-discharge relationship (for Major).
        /// [Step2.4.1]
        /// this set of data is used in 2.6 again.
        /// </summary>
        private void ComputeStageDischargeRelationshipMajor()
        {
            // A separately designed major orifice starts its relation at the orifice's own level,
            // invert plus PriOutlet_HMajor, rather than at WaterStartingLevel.
            IList<IDischargeRelation> discharges_Orifice = null;

            if (_shouldDesignPOMajor)
            {
                if (majorOrificeType == OrificeType.Circular)
                {
                    discharges_Orifice = DischargeRelation_Orifice.Generate(
                                    AreaProvider.PondInvertLevel, PriOutlet_HMajor,
                                    UnitConverter.FromMMToM(PriOutlet_OrificeDiaMajor), PriOutlet_OrificeCountMajor, PriOutlet_CdMajor, AreaProvider.PondInvertLevel + PriOutlet_HMajor,
                                    0.05, this.StorageRelations.Count);
                }
                else
                {
                    discharges_Orifice = DischargeRelation_Orifice.Generate(
                                AreaProvider.PondInvertLevel, PriOutlet_HMajor,
                                UnitConverter.FromMMToM(PriOutlet_OrificeWidthMajor), UnitConverter.FromMMToM(PriOutlet_OrificeDepthMajor), PriOutlet_OrificeCountMajor, PriOutlet_CdMajor, AreaProvider.PondInvertLevel + PriOutlet_HMajor,
                                0.05, this.StorageRelations.Count);
                }
            }
            else
            {
                // return minor values
                if (minorOrificeType == OrificeType.Circular)
                {
                    // Without a separate major orifice the relation is regenerated from the minor
                    // orifice settings, starting at invert plus PriOutlet_HMinor instead of the
                    // WaterStartingLevel the minor relation uses.
                    discharges_Orifice = DischargeRelation_Orifice.Generate(
                                    AreaProvider.PondInvertLevel, PriOutlet_HMinor,
                                    UnitConverter.FromMMToM(PriOutlet_OrificeDiaMinor), PriOutlet_OrificeCountMinor, PriOutlet_CdMinor, AreaProvider.PondInvertLevel + PriOutlet_HMinor,
                                    0.05, this.StorageRelations.Count);
                }
                else
                {
                    discharges_Orifice = DischargeRelation_Orifice.Generate(
                                AreaProvider.PondInvertLevel, PriOutlet_HMinor,
                                UnitConverter.FromMMToM(PriOutlet_OrificeWidthMinor), UnitConverter.FromMMToM(PriOutlet_OrificeDepthMinor), PriOutlet_OrificeCountMinor, PriOutlet_CdMinor, AreaProvider.PondInvertLevel + PriOutlet_HMinor,
                                0.05, this.StorageRelations.Count);
                }
            }

            // Adds the minor discharge row by row, so the major relation is the total through both
            // orifices; e.g. 0.030 and 0.012 m³/s at one stage give 0.042. The minor relation must
            // already exist and be no longer than the new list.
            if (DesignPrimaryOutletMajor)
            {

                for (int i = 0; i < StateDischargeRelations_OrificeMinor.Count; i++)
                {
                    discharges_Orifice[i].TotalDischarge = discharges_Orifice[i].TotalDischarge +
                                                           StateDischargeRelations_OrificeMinor[i].TotalDischarge;
                }
            }
            else
            {
                //(2.4.2.3)
                for (int i = 0; i < StateDischargeRelations_OrificeMinor.Count; i++)
                {
                    // With no separate major orifice each row keeps the discharge generated from
                    // the minor settings, with nothing added.
                    discharges_Orifice[i].TotalDischarge = discharges_Orifice[i].TotalDischarge;
                }
            }
                // The list is copied into a new List, so later edits to the generated collection
                // do not reach the stored relation.
                StateDischargeRelations_OrificeMajor = new List<IDischargeRelation>(discharges_Orifice);
        }

        /// <summary>
        /// [Step2.5]
        /// Develop Storage - Outflow Function (for Minor)
        /// </summary>
        private void DevelopStorageOutflowFunctionMinor()
        {
            // Rebuilt from scratch; the time step comes from the post-development critical time,
            // so a change there changes every K value.
            prim_outflows = new List<StorageOutflow>();

            int suggestedIntervalInSeconds;
            double suggestedIntervalInMinutes;

            ValuePredictorHelper.SuggestTimeInterval(_parent.PostDev.CriticalTime,
                                                     out suggestedIntervalInSeconds,
                                                     out suggestedIntervalInMinutes);

            double aStage = AreaProvider.PondInvertLevel;

            for (int i = 0; i < this.StorageRelations.Count; i++)
            {
                // Level and head are rounded to 4 decimals; each row pairs storage row i with
                // minor discharge row i.
                prim_outflows.Add(new StorageOutflow
                {
                    WaterLevel = Math.Round(aStage + this.StorageRelations[i].Depth, 4),
                    Ho = Math.Round(this.StateDischargeRelations_OrificeMinor[i].H, 4),
                    Time = suggestedIntervalInMinutes
                });
            }

            for (int i = 0; i < prim_outflows.Count; i++)
            {
                // K = 2S/Δt + Q: TotalStorage 100 m³, a 60 s step and a discharge of 0.05 m³/s
                // give 200 / 60 + 0.05 ≈ 3.383.
                prim_outflows[i].K = 2 * StorageRelations[i].TotalStorage
                    / prim_outflows[i].TimeInSeconds + StateDischargeRelations_OrificeMinor[i].TotalDischarge;
            }
        }

        /// <summary>
        /// [Step2.6]
        /// Develop Storage - Outflow Function (for Major)
        /// </summary>
        private void DevelopStorageOutflowFunctionMajor()
        {
            // Needs both the minor storage-outflow rows and the major relation; otherwise it nulls
            // the major rows and rebuilds the minor ones, and StorageOutflows_PrimaryOutletMajor
            // then returns those.
            if (this.prim_outflows != null && StateDischargeRelations_OrificeMajor != null)
            {
                int suggestedIntervalInSeconds;
                double suggestedIntervalInMinutes;

                ValuePredictorHelper.SuggestTimeInterval(_parent.PostDev.CriticalTime,
                                                         out suggestedIntervalInSeconds,
                                                         out suggestedIntervalInMinutes);

                double aStage = AreaProvider.PondInvertLevel;
                prim_outflows2 = new List<StorageOutflow>();
                for (int i = 0; i < this.StorageRelations.Count; i++)
                {
                    prim_outflows2.Add(new StorageOutflow
                    {
                        WaterLevel = Math.Round(aStage + this.StorageRelations[i].Depth, 4),
                        Ho = Math.Round(StateDischargeRelations_OrificeMajor[i].H, 4),
                        Time = suggestedIntervalInMinutes
                    });
                }

                for (int i = 0; i < prim_outflows2.Count; i++)
                {
                    // Same K formula as the minor rows, using the combined major discharge.
                    prim_outflows2[i].K = 2 * StorageRelations[i].TotalStorage
                        / prim_outflows2[i].TimeInSeconds + StateDischargeRelations_OrificeMajor[i].TotalDischarge;
                }
            }
            else
            {
                prim_outflows2 = null;

                DevelopStorageOutflowFunctionMinor();
            }
        }
        #endregion Calculation - Primary Outlet - Minor

        #region Outlet Sizing

        #region Primary Outlet

        /// <summary>
        /// minor outlet
        /// </summary>
        internal void CalcPrimaryOutletForMinor()
        {
            // Step 2.2 - number of orifice, or size is linked.

            // Step 2.3 - stage-discharge relationship for minor flow
            ComputeStageDischargeRelationshipMinor();

            // Step 2.5 - Develop Storage-Outflow Function
            DevelopStorageOutflowFunctionMinor();

            // (2.3.2.4) --> minor
            if (!_shouldDesignPOMajor)
            {
                // With no separate major orifice the major relation and rows are derived at once
                // from the minor settings, so no separate major call is needed.
                this.CalcPrimaryOutletForMajor();
            }
            else
            {
                // A separately designed major relation adds the minor discharge, so it is cleared
                // here and must be recalculated after the minor orifice changes.
                ResetMajorOutput();
            }
        }

        /// <summary>
        /// major outlet
        /// </summary>
        internal void CalcPrimaryOutletForMajor()
        {
            // Step 2.2 - number of orifice, or size is linked.

            // Step 2.4 - stage-discharge relationship for major flow
            ComputeStageDischargeRelationshipMajor();

            // Step 2.6 - Develop Storage-Outflow Function
            DevelopStorageOutflowFunctionMajor();

            // The weir relation adds the orifice discharge computed here, so it is cleared and
            // must be recalculated.
            this.ResetWeirOutput();
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void printPrimOutput(List<IDischargeRelation> disc, List<StorageOutflow> sflow)
        {
            // Calls are removed unless DEBUG is defined; the file is replaced on each call.
            StreamWriter sw = System.IO.File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "primaryoutlet.txt"));
            try
            {
                sw.WriteLine("Primary Outlet:");

                sw.WriteLine("\n\nCompute stage-discharge relationship using orifice equation:");
                sw.WriteLine("================================================================");
                sw.WriteLine("Stage\tA1 (m)\tH  (m)\tF (m)\tH^1/2 \tTotal Discharge");
                sw.WriteLine("================================================================");

                // Each item is cast to DischargeRelation_Orifice, so any other relation type
                // throws inside the try and the catch writes an error marker to the file.
                foreach (DischargeRelation_Orifice dis in disc)
                {
                    sw.WriteLine("{0}\t{1:N3}\t{2:N4}\t{3:N3}\t{4:N3}", dis.Stage,
                                 dis.H, dis.F, Math.Sqrt(dis.H), dis.TotalDischarge);
                }
                sw.WriteLine();

                sw.WriteLine("\n\nDevelop storage-outflow function:");
                sw.WriteLine("======================================================");
                sw.WriteLine("Water level\tDepth\tTime dt\tK ((2S/t) + Q)");
                sw.WriteLine("======================================================");
                foreach (StorageOutflow outflow in sflow)
                {
                    sw.WriteLine("{0:N3}\t\t{1:N3}\t{2}\t{3:N3}", outflow.WaterLevel, outflow.Ho, outflow.Time, outflow.K);
                }
                sw.WriteLine();
            }
            catch
            {
                sw.WriteLine("---error---");
            }
            finally
            {
                sw.Dispose();
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void printPrimaryOutlet(IDictionary<ARIValues, DetPond_RoutingTable> rt, string fnameTag)
        {
            foreach (var pair in rt)
            {
                // One file per ARI key, named from the ARI value, "_rt_primary" and fnameTag, each
                // closed even if printing throws.
                StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pair.Key.ToString() + "_rt_primary" + fnameTag + ".txt"));
                try
                {
                    pair.Value.PrintOutput(sw);
                }
                finally
                {
                    sw.Close();
                }
            }

        }
        #endregion Primary Outlet

        #region Emergency Spillway - calculation

        private void ComputeStageDischargeRelationship_Weir()
        {
            // Weir rows use the same 0.05 m step, starting level and row count as the storage
            // table, so orifice discharge can be added by index.
            IList<IDischargeRelation> discharges_Weir = DischargeRelation_Weir.Generate(
                AreaProvider.PondInvertLevel, this.SecOutlet_BaseWeir,
                this.SecOutlet_H, this.WaterStartingLevel, 0.05, this.StorageRelations.Count);


            List<IDischargeRelation> oriList = StateDischargeRelations_OrificeMinor;
            // The major relation is used only when a separate major orifice is designed and
            // computed; otherwise the minor one, which therefore must exist before this runs.
            if (DesignPrimaryOutletMajor && StateDischargeRelations_OrificeMajor != null) { oriList = StateDischargeRelations_OrificeMajor; }

            for (int i = 0; i < oriList.Count; i++)
            {
                // E.g. weir 0.5 m³/s plus orifice 0.042 m³/s gives 0.542 m³/s at that stage.
                discharges_Weir[i].TotalDischarge += oriList[i].TotalDischarge;
            }
            StateDischargeRelations_Weir = new List<IDischargeRelation>(discharges_Weir);
        }

        private void DevelopStorageOutflowFunction_EmSpillway()
        {
            // Same K = 2S/Δt + Q rows as the orifice steps, but levels and heads are not rounded
            // to 4 decimals here.
            sec_outflows = new List<StorageOutflow>();

            int suggestedIntervalInSeconds;
            double suggestedIntervalInMinutes;

            ValuePredictorHelper.SuggestTimeInterval(_parent.PostDev.CriticalTime,
                                                     out suggestedIntervalInSeconds,
                                                     out suggestedIntervalInMinutes);

            var aStage = AreaProvider.PondInvertLevel;
            for (int i = 0; i < this.StorageRelations.Count; i++)
            {
                sec_outflows.Add(new StorageOutflow
                {
                    WaterLevel = aStage + this.StorageRelations[i].Depth,
                    Ho = StateDischargeRelations_Weir[i].H,
                    Time = suggestedIntervalInMinutes
                });
            }

            for (int i = 0; i < sec_outflows.Count; i++)
            {
                // K uses the combined weir and orifice discharge, so it reflects the total outflow
                // at each level.
                sec_outflows[i].K = 2 * StorageRelations[i].TotalStorage
                    / sec_outflows[i].TimeInSeconds + StateDischargeRelations_Weir[i].TotalDischarge;
            }
        }
        #endregion Emergency Spillway - calculation

        #region Emergency Spillway - main

        internal void CalcEmergencySpillway()
        {
            // Step 5.1 - stage-discharge relationship for secondary outlet, based minor outlfow's result
            ComputeStageDischargeRelationship_Weir();

            // Step 5.2 - Develop Storage-Outflow Function
            DevelopStorageOutflowFunction_EmSpillway();
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void printEmSpillway()
        {

            // Calls are removed unless DEBUG is defined; each item is cast to
            // DischargeRelation_Weir.
            StreamWriter sw = System.IO.File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "emergencyspillway.txt"));
            try
            {
                sw.WriteLine("Emergency Spillway:");
                sw.WriteLine("Base weir width: " + this.SecOutlet_BaseWeir);

                sw.WriteLine("\n\nCompute stage-discharge relationship using weir equation:");
                sw.WriteLine("================================================================");
                sw.WriteLine("Stage (m)   B (m)   H (m)   H^1.5 (m)   Cscw     Total Discharge");
                sw.WriteLine("================================================================");
                foreach (DischargeRelation_Weir dis in StateDischargeRelations_Weir)
                {
                    sw.WriteLine("{0}    {1}     {2}      {3}      {4}          {5}", dis.Stage, dis.B, dis.H, dis.Hp, dis.Cscw, dis.TotalDischarge);
                }
                sw.WriteLine();
                sw.WriteLine("\n\nDevelop storage-outflow function:");
                sw.WriteLine("======================================================");
                sw.WriteLine("Water level   Depth(m)   Time delta     K ((2S/t) + Q)");
                sw.WriteLine("======================================================");
                foreach (StorageOutflow outflow in sec_outflows)
                {
                    sw.WriteLine("{0}       {1}     {2}      {3}", outflow.WaterLevel, outflow.Ho, outflow.TimeInSeconds, outflow.K);
                }
                sw.WriteLine();
            }
            finally
            {
                sw.Dispose();
            }
        }

        #endregion Emergency Spillway

        /// <summary>
        /// Absolute stage where routing starts; storage below it is left out of
        /// EffectiveTotalStorage, and the minor and weir relations receive it as their starting
        /// level.
        /// </summary>
        public double WaterStartingLevel { get; set; }

        /// <summary>
        /// Get/Set Secondary Outlet ARI Value. Recomputation occurs when the value changed.
        /// </summary>
        public ARIValues SecOutlet_ARI
        {
            get { return _secOutlet_ARI; }
            set
            {
                _secOutlet_ARI = value;
                // Outside deserialization a change rebuilds the whole hydrograph cache, not only
                // the secondary entry.
                if (!this._isDeserializing) ensureAllHydrographsExist();
            }
        }
        /// <summary>
        /// One hundred years is the default, and DataCorrection restores it when a stream holds the
        /// enum's default value.
        /// </summary>
        private ARIValues _secOutlet_ARI = ARIValues.OneHundredYears;

        public InflowHydrograph GetHydrographInflowDesign()
        {
            // Builds and calculates a new post-development hydrograph at SecOutlet_ARI on each
            // call, without Coefficients and without storing it in ariList.
            var inflowH = new InflowHydrograph(_parent.PostDev.RoundedTc, _parent.Fd, SecOutlet_ARI,
                _parent.RainfallDepth, _parent.State, _parent.Location, _parent.PostDev.SubAreaProvider.GetPervious().ToArray(), _parent.PostDev.SubAreaProvider.GetImpervious().ToArray(),
                _parent.ARI_FCProvider, _parent.IDFParam.IncludeArealReductor);
            inflowH.Calculate();
            return inflowH;
        }

        /// <summary>
        /// Return true if the value is overflowed
        /// </summary>
        /// <param name="freeboard"></param>
        /// <param name="overflow"></param>
        /// <returns></returns>
        public bool IsMaxWaterLevelMinorOverflowed(double freeboard, out double overflow)
        {
            // Freeboard left, in mm: crest 11.5 m and maximum level 11.2 m give 300, so freeboard
            // 350 returns true and 300 returns false. Water above the crest gives a negative
            // value.
            overflow = UnitConverter.FromMToMM(EmbankCrestElevation - MaxWaterLevel_Minor);

            if (overflow < freeboard)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsMaxWaterLevelMajorOverflowed(double freeboard, out double overflow)
        {
            // Same check against the major maximum water level.
            overflow = UnitConverter.FromMToMM(EmbankCrestElevation - MaxWaterLevel_Major);
            if (overflow < freeboard)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region MaxWaterLevel

        public double MaxWaterLevel_Minor
        {
            get
            {
                // The helper scans every duration's table, selecting the minor part of each.
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList, (DetPond_RountingTableAriTable table) => table.Minor);
            }
        }

        public double MaxWaterLevel_Major
        {
            get
            {
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList, (DetPond_RountingTableAriTable table) => table.Major);
            }
        }

        public double MaxWaterLevel_Secondary
        {
            get
            {
                return DetPondTableListHelper.MaxWaterLevelFunc(detPond_RountingTableAriTableList, (DetPond_RountingTableAriTable table) => table.Secondary);
            }
        }
        #endregion MaxWaterLevel

        #region peakoutflow - rounting table

        public double TotalPeakOutflow_Minor
        {
            get
            {
                // Peak over all duration tables, selecting the minor part of each.
                return DetPondTableListHelper.PeakOutflowFunc(detPond_RountingTableAriTableList,
                    table => table.Minor);
            }
        }
        public double TotalPeakInflow_MinorWithoutPond
        {
            get
            {
                var drt = this.RoutingTableMinor;
                // Returns 0 when there is no minor routing table; the other getters here follow
                // the same rule.
                if (drt == null) return 0;
                return drt.Inflow.Max();
            }
        }

        public double TotalPeakOutflow_MinorTime
        {
            get
            {
                var drt = this.RoutingTableMinor;
                if (drt == null) return 0;
                return drt.GetMaxQuantityTime(dt => dt.Outflow);
            }
        }

        public double TotalPeakInflow_MinorTimeWithoutPond
        {
            get
            {
                if (this.RoutingTableMinor != null)
                {
                    // Time at the position of the largest inflow; Inflow and Time are read in
                    // parallel, so they must line up row for row.
                    int indexofInflowMax = this.RoutingTableMinor.Inflow.IndexOfMaxBy(ii => ii);
                    return this.RoutingTableMinor.Time.ElementAt(indexofInflowMax);
                }
                return 0;
            }
        }

        public double TotalPeakOutflow_Major
        {
            get
            {
                // Peak over all duration tables, selecting the major part of each.
                return DetPondTableListHelper.PeakOutflowFunc(detPond_RountingTableAriTableList,
                    table => table.Major);
            }
        }

        public double TotalPeakInflow_MajorWithoutPond
        {
            get
            {
                var drt = this.RoutingTableMajor;
                if (drt == null) return 0;
                return drt.Inflow.Max();
            }
        }

        public double TotalPeakOutflow_MajorTime
        {
            get
            {
                var drt = this.RoutingTableMajor;
                if (drt == null) return 0;
                return drt.GetMaxQuantityTime(dt => dt.Outflow);
            }
        }

        public double TotalPeakInflow_MajorTimeWithoutPond
        {
            get
            {
                if (this.RoutingTableMajor != null)
                {
                    // Same parallel read of Inflow and Time as the minor version.
                    int indexofInflowMax = this.RoutingTableMajor.Inflow.IndexOfMaxBy(ii => ii);
                    return this.RoutingTableMajor.Time.ElementAt(indexofInflowMax);
                }
                return 0;
            }
        }
        #endregion peakoutflow - rounting table

        #region secondary

        public double TotalPeakOutflow_Secondary
        {
            get
            {
                var drt = this.RoutingTableSecondary;
                if (drt == null) return 0;
                // Unlike the minor and major peaks, this reads only the single secondary routing
                // table, not every duration.
                return drt.GetMaxQuantity(dt => dt.Outflow);
            }
        }

        public double RetentionTime
        {
            get
            {
                var rt = this.RoutingTableSecondary;
                if (rt == null) return double.NaN;
                // IndexOf needs an exact match of the maximum secondary level among this table's
                // levels; when none matches, NaN is returned.
                int inpos = rt.WaterLevel.IndexOf(this.MaxWaterLevel_Secondary);
                if (inpos >= 0) { return rt.Time[inpos]; }
                else { return double.NaN; }
            }
        }
        #endregion secondary

        #region utilities
        public double SizeOfOrificeMinor
        {
            get
            {
                // Total open area in m² for the chosen shape, using CalcSizeofOrifice.
                if (minorOrificeType == OrificeType.Circular)
                {
                    return CalcSizeofOrifice(PriOutlet_OrificeDiaMinor, PriOutlet_OrificeCountMinor);
                }
                else
                {
                    return CalcSizeofOrifice(PriOutlet_OrificeWidthMinor, PriOutlet_OrificeDepthMinor, PriOutlet_OrificeCountMinor);
                }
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
                else
                {
                    return CalcSizeofOrifice(PriOutlet_OrificeWidthMajor, PriOutlet_OrificeDepthMajor, PriOutlet_OrificeCountMajor);
                }
            }
        }

        #endregion utilities

        #endregion Outlet Sizing

        #region Common Output

        /// <summary>
        /// Storage table from ComputeStageStorageRelationship; its Count sets the row count of
        /// every discharge relation.
        /// </summary>
        public IList<StorageRelation> StorageRelations { get; private set; }

        public List<IDischargeRelation> StateDischargeRelations_OrificeMinor { get; private set; }

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMinor
        {
            get { return prim_outflows; }
        }

        public List<IDischargeRelation> StateDischargeRelations_OrificeMajor { get; private set; }

        public IList<StorageOutflow> StorageOutflows_PrimaryOutletMajor
        {
            get
            {
                // Falls back to the minor rows when the major rows are null or empty, so callers
                // get the minor rows when only the minor step has run.
                return (prim_outflows2 != null && prim_outflows2.Count != 0) ? prim_outflows2 : prim_outflows;
            }
        }

        public List<IDischargeRelation> StateDischargeRelations_Weir { get; private set; }

        public IList<StorageOutflow> StorageOutflows_EmergencySpillway
        {
            get { return sec_outflows; }
        }

        #endregion Common Output

        #region Common Output Management

        public void ResetOutput()
        {
            // Clears everything from the storage table down, including the hydrograph cache.
            ResetStorageCalculations();
        }

        #endregion Common Output

        #region Serialize

        public void Serialize(BinaryWriter writer)
        {
            // Version 100 layout: DeserializeVer100 must read the fields in exactly this order and
            // with the same types, or every later field is misread.
            const int version = 100;
            writer.Write(version);
            writer.Write((int) CurrentAreaProvider);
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
            writer.Write(SecOutlet_BaseWeir);
            writer.Write(SecOutlet_H);
            writer.Write((int)SecOutlet_ARI);
            // Written after the orifice sizes and before the lists, which matters on reading
            // because its setter clears the major and weir results.
            writer.Write(DesignPrimaryOutletMajor);
            writer.Write((int)this.ARIMinorBasinOutflow);
            writer.Write(WaterStartingLevel);
            writer.Write(this.SecondaryPeakInFlow);
            // Computed lists are written too, so results reload without recalculation.
            IMESSerializeHelper.Write(writer, this.StorageRelations);

            // Relations are written with their types, since the lists hold IDischargeRelation
            // items of more than one class.
            SerializeHelperEx.WriteWithType(writer, StateDischargeRelations_OrificeMinor);
            SerializeHelperEx.WriteWithType(writer, StateDischargeRelations_OrificeMajor);
            SerializeHelperEx.WriteWithType(writer, StateDischargeRelations_Weir);

            IMESSerializeHelper.Write(writer, this.prim_outflows);
            IMESSerializeHelper.Write(writer, this.prim_outflows2);
            IMESSerializeHelper.Write(writer, this.sec_outflows);

        }

        private void DeserializeVer100(BinaryReader reader)
        {
            CurrentAreaProvider = (PondDetailingType) reader.ReadInt32();
            PondSerializerHelper.Deserialize(areaProviders, reader);
            PriOutlet_HMinor = reader.ReadDouble();
            minorOrificeType = (OrificeType) reader.ReadInt32();
            PriOutlet_OrificeWidthMinor = reader.ReadInt32();
            PriOutlet_OrificeDepthMinor = reader.ReadInt32();
            PriOutlet_OrificeDiaMinor = reader.ReadInt32();
            PriOutlet_OrificeCountMinor = reader.ReadInt32();
            PriOutlet_HMajor = reader.ReadDouble();
            majorOrificeType = (OrificeType) reader.ReadInt32();
            PriOutlet_OrificeWidthMajor = reader.ReadInt32();
            PriOutlet_OrificeDepthMajor = reader.ReadInt32();
            PriOutlet_OrificeDiaMajor = reader.ReadInt32();
            PriOutlet_OrificeCountMajor = reader.ReadInt32();
            SecOutlet_BaseWeir = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            // The setter skips the hydrograph rebuild here because _isDeserializing is set.
            SecOutlet_ARI = (ARIValues) reader.ReadInt32();
            // Read before the lists: its setter runs ResetMajorOutput, which would null the major
            // and weir results if they were already loaded.
            DesignPrimaryOutletMajor = reader.ReadBoolean();
            this.ARIMinorBasinOutflow = (ARIValues) reader.ReadInt32();
            WaterStartingLevel = reader.ReadDouble();
            this.SecondaryPeakInFlow = reader.ReadDouble();
            StorageRelations = IMESSerializeHelper.ReadList<StorageRelation>(reader);

            // ReadListWithType resolves each item's stored type through
            // LegacyMapper.TypeMappingDictionary.
            StateDischargeRelations_OrificeMinor = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader,
                                                                                                          LegacyMapper.
                                                                                                              TypeMappingDictionary);
            StateDischargeRelations_OrificeMajor = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader,
                                                                                                          LegacyMapper.
                                                                                                              TypeMappingDictionary);
            StateDischargeRelations_Weir = SerializeHelperEx.ReadListWithType<IDischargeRelation>(reader,
                                                                                                          LegacyMapper.
                                                                                                              TypeMappingDictionary);

            prim_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            prim_outflows2 = IMESSerializeHelper.ReadList<StorageOutflow>(reader);
            sec_outflows = IMESSerializeHelper.ReadList<StorageOutflow>(reader);

        }

        public void Deserialize(BinaryReader reader)
        {
            try
            {
                // Set before any property is assigned so the SecOutlet_ARI setter does not rebuild
                // hydrographs mid-read.
                this._isDeserializing = true;

                var version = reader.ReadInt32();

                // Any version other than 100 clears all outputs, and nothing past the version
                // number is read.
                if (version == 100)
                {
                    DeserializeVer100(reader);
                    // The finally block still runs after this return.
                    return;
                }

                ResetOutput();
            }
            finally
            {
                // Cleared before the follow-up steps so that DataCorrection's assignment to
                // SecOutlet_ARI rebuilds hydrographs.
                this._isDeserializing = false;
                this.DataCorrection();
                this.SecondaryDataComputation();
                // Rebuilds routing tables from the loaded relations, which needs ariList to hold
                // every ARI those relations route.
                getDetPond_RountingTableAriTable();
            }
        }

        private void DataCorrection()
        {
            // The enum's default value is treated as unset and replaced.
            if (this.SecOutlet_ARI == default(ARIValues)) this.SecOutlet_ARI = ARIValues.OneHundredYears;
        }

        private void SecondaryDataComputation()
        {
            // Hydrographs are only rebuilt when a storage table was loaded.
            if(this.StorageRelations != null)
            {
                ensureAllHydrographsExist();
            }
        }
        #endregion

        #region Copy
        public void CopyTo(DetPondSizingDevelopment target)
        {
            // Both directions call Copy.CopyObject with the source first and the target second.
            Copy.CopyObject<DetPondSizingDevelopment>(this, target);
        }

        public void CopyFrom(DetPondSizingDevelopment source)
        {
            Copy.CopyObject<DetPondSizingDevelopment>(source, this);
        }
        #endregion Copy
    }
}
