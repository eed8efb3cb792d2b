/*
 * Sizes the outlet of an MSMA2 sediment basin: orifice area and count from the parent's basin
 * dimensions, rainfall intensity from IDF coefficients at the shared ARI, peak flow, riser and
 * spillway capacities, and total basin depth. Most results are computed afresh on each get from
 * the parent's Sizing, Type and location. Orifice results and spillway discharge capacity are
 * stored only when OutletDesignOutletPipeCalc, the DiameterOfEachOrifice setter or
 * EmergencySpillwayCalc2 runs. The spillway width and head setters refresh Csp at once. Serialize
 * writes layout 5, and Deserialize reads layouts 1 to 5, correcting CCF for the older ones.
 */
using System;
using System.IO;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.PondCAD.Engine.sedBasin;
using DALSARIO.PondCAD.Project.OSD;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    public sealed class OutletDesign_MSMA2 : BaseSedBasin_MSMA2, IMESSerialize, IMESCopy<OutletDesign_MSMA2>
    {
        #region Fileds
        internal int OutletDesignNoOfOrificeHint;
        internal double Impervious;
        internal double? userIntensity;

        /// <summary>
        /// This field is static, so one value serves every instance. It picks the coefficient table
        /// entry in CustomCoeff, ResetIDFCoefficients and the CCF correction, and it sets the ARI
        /// of the computed intensity. It starts at ten years.
        /// </summary>
        public static ARIValues ari = ARIValues.TenYears;

        internal int outletDesignOutletRiserDiameter = 900;
        internal int outletDesignDiameterOfEachOrifice = 50;
        /// <summary>
        /// Stays NaN until the area of one orifice is computed or loaded.
        /// </summary>
        internal double outletDesignAreaOfEachOrifice = double.NaN;
        internal int outletDesignNoOfOrifice = 1;
        internal double pervious = 10;

        /// <summary>
        /// Backing values for spillway width and head. The defaults 2 and 0.2 are non-zero numbers,
        /// so the constructor's UpdateCsp yields a real Csp.
        /// </summary>
        private double spillwayWidthOutletDesign = 2;
        private double spillwayHeadOutletDesign = 0.2;
        #endregion

        public string RCCGraphTypeImpText { get; set; } = string.Empty;
        public string RCCGraphTypePervText { get; set; } = string.Empty;

        public double CImperviousEmergencySpillway { get; set; } = double.NaN;
        public double CPerviousEmergencySpillway { get; set; } = double.NaN;

        #region Ctor

        /// <summary>
        /// Marks the parent's progress as Catchment, takes the riser pipe head from the basin
        /// parameters and starts with a new IDF coefficient set. Field initializers run first, so
        /// UpdateCsp sees width 2 and head 0.2.
        /// </summary>
        public OutletDesign_MSMA2(ISedBasinProject_MSMA2 parent, ParaSedBasin sedBasinParam) : base(parent)
        {
            _parent.ProjectProgress = ProjectStateEnum.Catchment;
            RiserPipeHead_mm = sedBasinParam.RiserPipeHead;
            IDFCoefficient = new IDFCoefficient();
            UpdateCsp();
        }
        #endregion

        #region Property Definition
        /// <summary>
        /// Held in millimetres. RiserPipeHead_M divides it by 1000.0, so 300 gives 0.3, while the
        /// riser discharge capacity takes the millimetre value.
        /// </summary>
        public int RiserPipeHead_mm { get; set; }
        public double AverageSurfaceAreaOutletPipe { get; set; }
        public int OutletRiserDiameterOutletDesign { get; set; }
       
        public double OrificeAreaOutletDesign { get; set; }

        /// <summary>
        /// Setting a diameter also refreshes the area of one orifice and the count hint. The hint
        /// is worked out from the stored OrificeAreaOutletDesign, so it reflects the last
        /// OutletDesignOutletPipeCalc or load.
        /// </summary>
        public int DiameterOfEachOrifice
        {
            get
            {
                return outletDesignDiameterOfEachOrifice;
            }
            set
            {

                outletDesignDiameterOfEachOrifice = value;
               
                // All five basin dimensions must be numbers. If any is NaN, only the diameter
                // changes and the earlier area and hint stay.
                if (!double.IsNaN(_parent.Sizing.TopWidthBasinSizing) && !double.IsNaN(_parent.Sizing.TopLengthBasinSizing) && !double.IsNaN(_parent.Sizing.BottomWidthBasinSizing) && !double.IsNaN(_parent.Sizing.BottomLengthBasinSizing) && !double.IsNaN(_parent.Sizing.SedimentStorageDepthY2))
                {
                    outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
                
                    AreaOfEachOrificeOutletDesign = Calc.getAreaOfEachOrifice(DiameterOfEachOrifice);
                    NoOfOrificeHintOutletDesign = Calc.getNoOfOrificeRequired(OrificeAreaOutletDesign, AreaOfEachOrificeOutletDesign);
                }
            }
        }

        public double AreaOfEachOrificeOutletDesign
        {
            get
            {
                return outletDesignAreaOfEachOrifice;
            }
            set
            {
                outletDesignAreaOfEachOrifice = value;
            }
        }
        public int NoOfOrifice
        {
            get
            {
                return outletDesignNoOfOrifice;
            }
            set
            {
                outletDesignNoOfOrifice = value;
            }
        }
        /// <summary>
        /// Runs the orifice sizing chain in order, each step feeding the next. First comes the
        /// average surface area from the top and bottom widths and lengths. Then comes the required
        /// orifice area from that area, a settling depth and the sediment storage depth. Last come
        /// the area of one orifice for the current diameter and the count hint.
        /// </summary>
        public void OutletDesignOutletPipeCalc()
        {
            outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
            // If any of the five dimensions is NaN, nothing is updated and the previous results
            // remain.
            if (!double.IsNaN(_parent.Sizing.TopWidthBasinSizing) && !double.IsNaN(_parent.Sizing.TopLengthBasinSizing) && !double.IsNaN(_parent.Sizing.BottomWidthBasinSizing) && !double.IsNaN(_parent.Sizing.BottomLengthBasinSizing) && !double.IsNaN(_parent.Sizing.SedimentStorageDepthY2))
            {
                AverageSurfaceAreaOutletPipe = Calc.getAverageSurfaceArea(_parent.Sizing.TopWidthBasinSizing, _parent.Sizing.TopLengthBasinSizing, _parent.Sizing.BottomWidthBasinSizing, _parent.Sizing.BottomLengthBasinSizing);

                // Dry basins use the dry settling zone depth; every other type uses the wet
                // settling depth.
                if (_parent.Type == BasinType.Dry)
                {
                    OrificeAreaOutletDesign = Calc.getOrificeArea(AverageSurfaceAreaOutletPipe, _parent.Sizing.SettlingZoneDepthDry, _parent.Sizing.SedimentStorageDepthY2);
                }
                else
                {
                    OrificeAreaOutletDesign = Calc.getOrificeArea(AverageSurfaceAreaOutletPipe, _parent.Sizing.SettlingDepthwet, _parent.Sizing.SedimentStorageDepthY2);
                }

                AreaOfEachOrificeOutletDesign = Calc.getAreaOfEachOrifice(DiameterOfEachOrifice);
                NoOfOrificeHintOutletDesign = Calc.getNoOfOrificeRequired(OrificeAreaOutletDesign, AreaOfEachOrificeOutletDesign);
            }
        }

        /// <summary>
        /// A suggested orifice count. Only deserialization writes NoOfOrifice, so the hint and the
        /// count can differ.
        /// </summary>
        public int NoOfOrificeHintOutletDesign
        {
            get
            {
                return OutletDesignNoOfOrificeHint;
            }
            set
            {
                OutletDesignNoOfOrificeHint = value;
            }
        }


        /// <summary>
        /// Read from the parent's basin catchment area on each get, so it is neither stored nor
        /// serialized here.
        /// </summary>
        public double AreaEmergencySpillway
        {
            get
            {
                return _parent.CatchAreaBasinRequirement;
            }
        }

        public double ImperviousEmergencySpillway
        {
            get
            {
                return Impervious;
            }
            set
            {
                Impervious = value;
            }
        }

        public double PerviousEmergencySpillway
        {
            get
            {
                return pervious;
            }
            set
            {
                pervious = value;
            }
        }

        public double RCCImpv { get; set; }
        public double RCCPerv { get; set; }

        /// <summary>
        /// Created once in the constructor and never reassigned in this class. Resets and loads
        /// change its coefficients in place.
        /// </summary>
        public IDFCoefficient IDFCoefficient { get; }

        /// <summary>
        /// True when this object's coefficients differ from the table entry for the parent's
        /// location at the shared ari. With location index -1 it is false.
        /// </summary>
        public bool CustomCoeff
        {
            get
            {
                if (_parent.LocationIndex != -1)
                {
                    return !IDFCoefficient.Equals(FC4UrbanCentre.Instance.List[_parent.LocationIndex].coef[ari]);
                }
                return false;
            }
        }

        /// <summary>
        /// Builds a new coefficient item from the λ, K, θ, ƞ and CCF of the parent location's table
        /// entry at ari, so the table entry itself is never assigned to IDFCoefficient. Does
        /// nothing without a parent or with a negative location index.
        /// </summary>
        public void ResetIDFCoefficients()
        {
            if (_parent != null)
            {
                if (_parent.LocationIndex > -1)
                {
                    FCDetail FCDetail = FC4UrbanCentre.Instance.List[_parent.LocationIndex];
                    FCDetail.CoefficientItem ci = new FCDetail.CoefficientItem(FCDetail.coef[ari].λ, FCDetail.coef[ari].K, FCDetail.coef[ari].θ, FCDetail.coef[ari].ƞ, FCDetail.coef[ari].CCF);
                    IDFCoefficient.Coefficients = ci;
                }
            }
        }

        /// <summary>
        /// Compares at two decimals, so an override of 120.004 against a computed 120.001 (both
        /// 120.00) does not count as edited. Each read runs the IDF calculation.
        /// </summary>
        public bool RainfallIntensityEdited
        {
            get
            {
                return Math.Round(ComputeIntensity, 2) != Math.Round(RainfallIntensity, 2);
            }
        }

        /// <summary>
        /// A set value is kept as an override and returned in place of the computed intensity until
        /// ResetRainfallIntensity clears it. While the override is null, every read recomputes.
        /// </summary>
        public double RainfallIntensity 
        { get
            {
                if (userIntensity != null)
                {
                    return (double)userIntensity;
                }
                return ComputeIntensity;
            }
            set 
            {
                userIntensity = value;
            }
        }


        public void ResetRainfallIntensity()
        {
            userIntensity = null;
        }

        public void CalcRunoffCoefficient()
        {

        }

        /// <summary>
        /// Returns 0 when the parent lacks a state or location. Otherwise it sets up an IDF
        /// calculator with the parent's CCF flag, the location, the shared ari and a storm duration
        /// equal to the basin requirement's total time. It copies this object's coefficients into
        /// the output between PrecalcFactors and Analyze, so edited coefficients drive the average
        /// intensity returned.
        /// </summary>
        private double ComputeIntensity
        {
            get
            {
                if (string.IsNullOrEmpty(_parent.Location) || string.IsNullOrEmpty(_parent.State))
                {
                    return 0;
                }

                IDFCalculator idfCalc = new IDFCalculator(false, _parent.ParaIDF.IncludeCCF);
                idfCalc.SetLocation(_parent.State, _parent.Location);
                idfCalc.StormDurationMinutes = _parent.Requirement.TtotalBasinRequirement;
                idfCalc.ARI = ari;
                idfCalc.ResetOutput();
                idfCalc.PrecalcFactors();
                idfCalc.Output.CopyFrom(IDFCoefficient);
                idfCalc.Analyze();
                return idfCalc.Output.AvgRainfallIntensity;
            }
        }

        
        /// <summary>
        /// Recomputed on each get from the impervious and pervious values, their runoff
        /// coefficients and RainfallIntensity, so it follows any override.
        /// </summary>
        public double ARIPeakFlowOutletDesign
        {
            get
            {
                outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
                return Calc.getARIPeakFlow(ImperviousEmergencySpillway, PerviousEmergencySpillway, RCCImpv, RCCPerv, RainfallIntensity);
            }
        }

        /// <summary>
        /// Recomputed on each get from the riser diameter and the riser head in millimetres.
        /// </summary>
        public double OutletRiserDischargeCapacityOutletDesign
        {
            get
            {
                outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
                return Calc.getOutletRiserDischargeCapacity(OutletRiserDiameterOutletDesign, RiserPipeHead_mm);
            }
        }
        /// <summary>
        /// Dry basins, and wet ones with an outlet pipe, pass both the peak flow and the riser
        /// capacity to the calculator. A wet basin without an outlet pipe leaves the riser out and
        /// requires the spillway to take the whole ARI peak flow.
        /// </summary>
        public double RequiredSpillwayDischargeCapacity
        {
            get
            {
                outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
                if (_parent.Type == BasinType.Dry)
                {
                    return Calc.getRequiredSpillwayDischargeCapacity(ARIPeakFlowOutletDesign, OutletRiserDischargeCapacityOutletDesign);
                }
                else
                {
                    if (WetOutletPipeEnabled)
                    {
                        return Calc.getRequiredSpillwayDischargeCapacity(ARIPeakFlowOutletDesign, OutletRiserDischargeCapacityOutletDesign);
                    }
                    return ARIPeakFlowOutletDesign;
                }
            }
        }


        /// <summary>
        /// Control section coefficient
        /// </summary>
        public double Csp { get; set; } 

        /// <summary>
        /// Csp is computed only when width and head are both non-zero numbers; otherwise it becomes
        /// NaN, so head 0 gives NaN. This runs from the constructor and from both spillway setters.
        /// </summary>
        private void UpdateCsp()
        {
            outletDesignCalculation_MSMA2 Calc = new outletDesignCalculation_MSMA2();
            if (!double.IsNaN(SpillwayWidthOutletDesign) && SpillwayWidthOutletDesign != 0 && !double.IsNaN(SpillwayHeadOutletDesign) && SpillwayHeadOutletDesign != 0)
            {
                Csp = Calc.getCsp(SpillwayWidthOutletDesign, SpillwayHeadOutletDesign);
            }
            else
                Csp = double.NaN;
        }
        public double SpillwayWidthOutletDesign
        {
            get
            {
                return spillwayWidthOutletDesign;
            }
            set
            {
                spillwayWidthOutletDesign = value;
                UpdateCsp();
            }
        }
        public double SpillwayHeadOutletDesign
        {
            get
            {
                return spillwayHeadOutletDesign;
            }
            set
            {
                spillwayHeadOutletDesign = value;
                UpdateCsp();
            }
        }
        public double SpillwayDischargeCapacityOutletDesign { get; set; }

        public double RiserPipeHead_M
        {
            get { return RiserPipeHead_mm / 1000.0; }
        }

        /// <summary>
        /// Sums settling depth, sediment storage depth, spillway head and riser head in metres. A
        /// wet basin without an outlet pipe leaves out the riser head. For example, dry settling
        /// 1.0 + storage 0.5 + head 0.2 + riser 300 mm gives 2.0.
        /// </summary>
        public double TotalBasinDepth
        {
            get {
                if (_parent.Type == BasinType.Dry)
                {
                    return (_parent.Sizing.DrySettlingZoneDepth + _parent.Sizing.SedimentStorageDepthY2 + SpillwayHeadOutletDesign + RiserPipeHead_M);
                }
                else
                {
                    if (WetOutletPipeEnabled)
                    {
                        return (_parent.Sizing.SettlingDepthwet + _parent.Sizing.SedimentStorageDepthY2 + SpillwayHeadOutletDesign + RiserPipeHead_M);
                    }
                    return (_parent.Sizing.SettlingDepthwet + _parent.Sizing.SedimentStorageDepthY2 + SpillwayHeadOutletDesign );
                }
            }
        }


        /// <summary>
        /// Switches the wet-basin branches of RequiredSpillwayDischargeCapacity and
        /// TotalBasinDepth; dry basins ignore it.
        /// </summary>
        public bool WetOutletPipeEnabled { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Stores the discharge capacity from the current Csp, width and head. Unlike Csp, it is
        /// not refreshed by the width or head setters, so this has to be called again after either
        /// changes.
        /// </summary>
        public void EmergencySpillwayCalc2()
        {
            outletDesignCalculation_MSMA2 Calc2 = new outletDesignCalculation_MSMA2();

            SpillwayDischargeCapacityOutletDesign = Calc2.getSpillwayDischargeCapacity(Csp, SpillwayWidthOutletDesign, spillwayHeadOutletDesign);
        }


        /// <summary>
        /// Writes layout 5. Each deserialize branch reads fields in its layout's exact order, so a
        /// new field belongs at the end with a new version and a matching reader. Graph type text
        /// goes Perv then Imp, the order layouts 3 to 5 read, while layouts 1 and 2 stored Imp
        /// first.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 5;

            writer.Write(ver);

            writer.Write(AverageSurfaceAreaOutletPipe);
            writer.Write(OutletRiserDiameterOutletDesign);
            writer.Write(OrificeAreaOutletDesign);
            writer.Write(DiameterOfEachOrifice);
            writer.Write(AreaOfEachOrificeOutletDesign);
            writer.Write(NoOfOrifice);
            writer.Write(NoOfOrificeHintOutletDesign);

            writer.Write(ImperviousEmergencySpillway);
            writer.Write(PerviousEmergencySpillway);
            writer.Write(RCCImpv);
            writer.Write(RCCPerv);
            
            writer.Write(RCCGraphTypePervText);
            writer.Write(RCCGraphTypeImpText);

            // Rainfall Intensity. - version 2
            IMESSerializeHelper.Write(writer, IDFCoefficient);
            // The nullable helper keeps "no override" apart from any stored intensity value.
            IMESSerializeHelper.Write(writer, userIntensity);

            writer.Write(CImperviousEmergencySpillway);
            writer.Write(CPerviousEmergencySpillway);
            
            writer.Write(SpillwayWidthOutletDesign);
            writer.Write(SpillwayHeadOutletDesign);
            writer.Write(SpillwayDischargeCapacityOutletDesign);
            
            writer.Write(WetOutletPipeEnabled);
            writer.Write(RiserPipeHead_mm);
            
            
            writer.Write(Csp);
        }


        // Version 1
        private void deserializeV01(BinaryReader reader)
        {
            // double
            AverageSurfaceAreaOutletPipe = reader.ReadDouble();
            OutletRiserDiameterOutletDesign = reader.ReadInt32();

            OrificeAreaOutletDesign = reader.ReadDouble();
            // The DiameterOfEachOrifice setter may recompute area and hint from the parent's
            // sizing. Both are read straight after it, so the stored values win; keep this order.
            DiameterOfEachOrifice = reader.ReadInt32();
            AreaOfEachOrificeOutletDesign = reader.ReadDouble();
            NoOfOrifice = reader.ReadInt32();
            NoOfOrificeHintOutletDesign = reader.ReadInt32();

            ImperviousEmergencySpillway = reader.ReadDouble();
            PerviousEmergencySpillway = reader.ReadDouble();
            RCCGraphTypeImpText = reader.ReadString();
            RCCGraphTypePervText = reader.ReadString();

            // Rainfall Intensity.
            reader.ReadBoolean(); //update Custom Coef

            // Layouts 1 to 3 store four coefficients and no CCF. CCF starts at 1.0 here, and
            // Deserialize then applies CCFCorrection for these layouts.
            double λ = reader.ReadDouble();
            double K = reader.ReadDouble();
            double θ = reader.ReadDouble();
            double ƞ = reader.ReadDouble();

            IDFCoefficient.Coefficients = new FCDetail.CoefficientItem(λ, K, θ, ƞ, 1.0);
            // Assigning through RainfallIntensity stores the saved value as an override, so
            // layouts 1 to 3 always load with userIntensity set.
            RainfallIntensity = reader.ReadDouble();

            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();

            // These three properties are computed on each get, so the stored values are read only
            // to advance the stream.
            double ARIPeakFlowOutletDesign = reader.ReadDouble();
            double OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            double RequiredSpillwayDischargeCapacity = reader.ReadDouble();

            // The width and head setters recompute Csp, which layouts 1 to 3 do not store.
            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            // Layout 1 ends here. RCCImpv, RCCPerv, WetOutletPipeEnabled and RiserPipeHead_mm keep
            // the values held before loading, such as the head taken in the constructor.
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
        }

        // Version 2
        private void deserializeV02(BinaryReader reader)
        {
            // Layout 2 is layout 1 with the riser pipe head appended. The RCC coefficients and the
            // wet outlet flag keep their prior values.
            AverageSurfaceAreaOutletPipe = reader.ReadDouble();
            OutletRiserDiameterOutletDesign = reader.ReadInt32();
            OrificeAreaOutletDesign = reader.ReadDouble();
            DiameterOfEachOrifice = reader.ReadInt32();
            AreaOfEachOrificeOutletDesign = reader.ReadDouble();
            NoOfOrifice = reader.ReadInt32();
            NoOfOrificeHintOutletDesign = reader.ReadInt32();

            ImperviousEmergencySpillway = reader.ReadDouble();
            PerviousEmergencySpillway = reader.ReadDouble();
            RCCGraphTypeImpText = reader.ReadString();
            RCCGraphTypePervText = reader.ReadString();

            // Rainfall Intensity.
            reader.ReadBoolean(); //update Custom Coef

            double λ = reader.ReadDouble();
            double K = reader.ReadDouble();
            double θ = reader.ReadDouble();
            double ƞ = reader.ReadDouble();

            IDFCoefficient.Coefficients = new FCDetail.CoefficientItem(λ, K, θ, ƞ, 1.0);
            
            RainfallIntensity = reader.ReadDouble();
            
            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();

            // Intermediate Data
            double ARIPeakFlowOutletDesign = reader.ReadDouble();
            double OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            double RequiredSpillwayDischargeCapacity = reader.ReadDouble();

            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();

            RiserPipeHead_mm = reader.ReadInt32();
        }

        /// <summary>
        /// Mirrors Serialize field for field. Coefficients come back with their stored CCF, and
        /// userIntensity is restored as stored, with null meaning no override.
        /// </summary>
        private void DeserializeVer5(BinaryReader reader)
        {
            AverageSurfaceAreaOutletPipe = reader.ReadDouble();
            OutletRiserDiameterOutletDesign = reader.ReadInt32();
            OrificeAreaOutletDesign = reader.ReadDouble();
            DiameterOfEachOrifice = reader.ReadInt32();
            AreaOfEachOrificeOutletDesign = reader.ReadDouble();
            NoOfOrifice = reader.ReadInt32();
            NoOfOrificeHintOutletDesign = reader.ReadInt32();

            ImperviousEmergencySpillway = reader.ReadDouble();
            PerviousEmergencySpillway = reader.ReadDouble();
            RCCImpv = reader.ReadDouble();
            RCCPerv = reader.ReadDouble();

            RCCGraphTypePervText = reader.ReadString();
            RCCGraphTypeImpText = reader.ReadString();

            // Rainfall Intensity.
            IMESSerializeHelper.Read(reader, IDFCoefficient);
            userIntensity = IMESSerializeHelper.ReadDoubleNullable(reader);

            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();

            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();

            WetOutletPipeEnabled = reader.ReadBoolean();
            RiserPipeHead_mm = reader.ReadInt32();

            // Read last so the stored Csp replaces the one the width and head setters computed
            // while loading.
            Csp = reader.ReadDouble();
        }

        /// <summary>
        /// Layout 4 is layout 3 with Csp appended, again overriding the value the setters computed.
        /// </summary>
        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            Csp = reader.ReadDouble();     
        }

        /// <summary>
        /// Layout 3 adds RCCImpv and RCCPerv, reads the graph text Perv then Imp, and appends the
        /// wet outlet flag and the riser head. Its IDF data still uses the four-coefficient form.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            AverageSurfaceAreaOutletPipe = reader.ReadDouble();
            OutletRiserDiameterOutletDesign = reader.ReadInt32();
            OrificeAreaOutletDesign = reader.ReadDouble();
            DiameterOfEachOrifice = reader.ReadInt32();
            AreaOfEachOrificeOutletDesign = reader.ReadDouble();
            NoOfOrifice = reader.ReadInt32();
            NoOfOrificeHintOutletDesign = reader.ReadInt32();

            ImperviousEmergencySpillway = reader.ReadDouble();
            PerviousEmergencySpillway = reader.ReadDouble();
            RCCImpv = reader.ReadDouble();
            RCCPerv = reader.ReadDouble();

            RCCGraphTypePervText = reader.ReadString();
            RCCGraphTypeImpText = reader.ReadString();

            // Rainfall Intensity.
            reader.ReadBoolean(); //update Custom Coef

            double λ = reader.ReadDouble();
            double K = reader.ReadDouble();
            double θ = reader.ReadDouble();
            double ƞ = reader.ReadDouble();

            IDFCoefficient.Coefficients = new FCDetail.CoefficientItem(λ, K, θ, ƞ, 1.0);

            RainfallIntensity = reader.ReadDouble();

            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();

            // Intermediate Data
            double ARIPeakFlowOutletDesign = reader.ReadDouble();
            double OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            double RequiredSpillwayDischargeCapacity = reader.ReadDouble();

            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();

            WetOutletPipeEnabled = reader.ReadBoolean();
            RiserPipeHead_mm = reader.ReadInt32();
        }

        /// <summary>
        /// Reads the version and dispatches on it; an unknown version returns after reading just
        /// that number. The finally block runs even then, and when a reader throws. It applies
        /// CCFCorrection for any version up to 4, using the shared ari and the parent's location
        /// index, so layouts 1 to 4 get their CCF adjusted after loading.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();

            try
            {
                switch (ver)
                {
                    default: return;
                    case 1: deserializeV01(reader); break;
                    case 2: deserializeV02(reader); break;
                    case 3: DeserializeVer3(reader); break;
                    case 4: DeserializeVer4(reader); break;
                    case 5: DeserializeVer5(reader); break;
                }
            }
            finally
            {
                // For backword compatibility. To be removed int eh future.
                if (ver <= 4)
                {
                    CorrectionUtils.CCFCorrection(IDFCoefficient, OutletDesign_MSMA2.ari, _parent.LocationIndex);   
                }
            }
        }

        /// <summary>
        /// Both methods go through Copy.CopyObject, with this object as the source in CopyTo and as
        /// the target in CopyFrom.
        /// </summary>
        public void CopyTo(OutletDesign_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(OutletDesign_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
