/*
 * Computes the outlet stage of a sediment basin: orifice sizing for the outlet pipe, the peak flow
 * the emergency spillway must carry, and the spillway's own capacity. Orifice values come from the
 * parent's basin sizing dimensions and are recomputed when the orifice diameter changes.
 * CalcRunoffCoefficient runs the IDF calculator, set up by prepareIDFCalc from the location, storm
 * duration, rainfall depth and a–d coefficients kept here, then derives runoff coefficients, peak
 * flow and the required spillway capacity. User overrides for rainfall depth, Fd, coefficients and
 * intensity sit beside the computed values, and a flag or nullable value picks which one is read.
 * All state persists through a versioned binary layout.
 */
using System.IO;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using static DALSARIO.PondCAD.Engine.IDF.FCDetail;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.sedBasin;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{

    public sealed class OutletDesign : BaseSedBasin, IMESSerialize, IMESCopy<OutletDesign>
    {

        /// <summary>
        /// Backing store for NoOfOrificeHintOutletDesign, filled from getNoOfOrificeRequired
        /// whenever the orifice area or the per-orifice area is recalculated.
        /// </summary>
        internal int OutletDesignNoOfOrificeHint;
        /// <summary>
        /// Backing store for ImperviousEmergencySpillway; it starts at 0, unlike the pervious
        /// value, which starts at 10.
        /// </summary>
        internal double Impervious;
        /// <summary>
        /// a–d are copied into the IDF output by prepareIDFCalc and marked as custom by their
        /// property setters; fd reaches the calculator only while CustomFD is true.
        /// </summary>
        public double fd, a, b, c, d;

        internal int outletDesignDiameterOfEachOrifice = 50;
        internal double pervious = 10d;
        /// <summary>
        /// rainfallDepth holds the user's depth and oriRainfallDepth the default one; both start at
        /// 100 and P24EmergencySpillway chooses between them.
        /// </summary>
        private double rainfallDepth = 100d;
        private double oriRainfallDepth = 100d;
        /// <summary>
        /// ari is only read in this class, so IDF runs and coefficient resets here always use the
        /// twenty-year ARI.
        /// </summary>
        private ARIValues ari = ARIValues.TwentyYears; private double discharge = double.NaN;
        /// <summary>
        /// One calculator instance is reused by every run; prepareIDFCalc resets its output before
        /// each analysis.
        /// </summary>
        private IDFCalculator idfCalc = new IDFCalculator(false);

        public int RCCGraphTypeImp { get; set; } = 1;

        public int RCCGraphTypePerv { get; set; } = 1;

        /// <summary>
        /// Null means the computed intensity is used; ResetRainfallIntensity sets it back to null.
        /// </summary>
        internal double? userIntensity;
        private double intensity;
        /// <summary>
        /// Both runoff coefficients stay NaN until CalcRunoffCoefficient finds a Rural or Urban
        /// choice for the matching RCC value.
        /// </summary>
        public double CImperviousEmergencySpillway { get; set; } = double.NaN;

        public double CPerviousEmergencySpillway { get; set; } = double.NaN;

        /// <summary>
        /// Starts empty so that the first read of IDFIntermediateResult triggers an analysis.
        /// </summary>
        private IDFOutput intermediate = new IDFOutput(false);

        /// <summary>
        /// The riser head must be taken from the parameters, and UpdateCsp run, while the object is
        /// built, so Csp matches the default spillway width of 2 and head of 0.2 before any setter
        /// is used.
        /// </summary>
        public OutletDesign(ISedBasinProject parent, ParaSedBasin sedBasinParam) : base(parent)
        {
            // in case the catchment navigates out without goes to calculation
            _parent.ProjectProgress = Parameters.ProjectStateEnum.Catchment;
            RiserPipeHead_mm = sedBasinParam.RiserPipeHead; 
            UpdateCsp();
        }

        public int RiserPipeHead_mm { get; set; }

        /// <summary>
        /// Lazy result: the IDF analysis runs only while the cached output is empty. If Analyze
        /// fails, the empty output is returned and the next read tries again. A filled cache is
        /// kept even when the inputs change, until CalcRunoffCoefficient replaces it.
        /// </summary>
        public IDFOutput IDFIntermediateResult
        {
            get
            {
                if (intermediate.IsEmpty)
                {
                    prepareIDFCalc();
                    if (idfCalc.Analyze())
                    {
                        intermediate = new IDFOutput(idfCalc.Output, false);
                    }
                }
                return intermediate;
            }
        }
        public double AverageSurfaceAreaOutletPipe { get; set; }
        public int OutletRiserDiameterOutletDesign { get; set; }
        public double OrificeAreaOutletDesign { get; set; }

        /// <summary>
        /// Setting the diameter recomputes the area of one orifice and the hinted count only when
        /// all five sizing values are known. The count uses OrificeAreaOutletDesign as last
        /// computed by OutletDesignOutletPipeCalc. During deserialization the stored area and hint,
        /// read just after this setter runs, overwrite these recomputed values.
        /// </summary>
        public int DiameterOfEachOrifice
        {
            get => outletDesignDiameterOfEachOrifice;
            set
            {
                outletDesignDiameterOfEachOrifice = value;
                if (!(double.IsNaN(_parent.Sizing.TopWidthBasinSizing) ||
                    double.IsNaN(_parent.Sizing.TopLengthBasinSizing) ||
                    double.IsNaN(_parent.Sizing.BottomWidthBasinSizing) ||
                    double.IsNaN(_parent.Sizing.BottomLengthBasinSizing) ||
                    double.IsNaN(_parent.Sizing.SedimentStorageDepthY2)
                    ))
                {
                    outletDesignCalculation outlet1 = new outletDesignCalculation();
                    AreaOfEachOrificeOutletDesign = outlet1.getAreaOfEachOrifice(DiameterOfEachOrifice);
                    NoOfOrificeHintOutletDesign = outlet1.getNoOfOrificeRequired(OrificeAreaOutletDesign, AreaOfEachOrificeOutletDesign);
                }
            }
        }
        public double AreaOfEachOrificeOutletDesign { get; set; }
        public int NoOfOrifice { get; set; }
        /// <summary>
        /// Gets the average surface area from the basin's top and bottom widths and lengths, then
        /// the required orifice area from that area, a settling depth and the sediment storage
        /// depth. The settling depth is the dry one for dry basins and the wet one for every other
        /// type. Finally it derives the area of one orifice and how many are needed. If any of the
        /// five guarded sizing values is NaN, nothing is updated and earlier results remain.
        /// </summary>
        public void OutletDesignOutletPipeCalc()
        {
            outletDesignCalculation outlet1 = new outletDesignCalculation();
            if (!double.IsNaN(_parent.Sizing.TopWidthBasinSizing) &&
                !double.IsNaN(_parent.Sizing.TopLengthBasinSizing) &&
                !double.IsNaN(_parent.Sizing.BottomWidthBasinSizing) &&
                !double.IsNaN(_parent.Sizing.BottomLengthBasinSizing) &&
                !double.IsNaN(_parent.Sizing.SedimentStorageDepthY2))
            {
                AverageSurfaceAreaOutletPipe = outlet1.getAverageSurfaceArea(_parent.Sizing.TopWidthBasinSizing, _parent.Sizing.TopLengthBasinSizing,
                    _parent.Sizing.BottomWidthBasinSizing, _parent.Sizing.BottomLengthBasinSizing);
                if (_parent.Type == BasinType.Dry)
                {
                    OrificeAreaOutletDesign = outlet1.getOrificeArea(AverageSurfaceAreaOutletPipe, _parent.Sizing.SettlingZoneDepthDry, _parent.Sizing.SedimentStorageDepthY2);
                }
                else
                {
                    OrificeAreaOutletDesign = outlet1.getOrificeArea(AverageSurfaceAreaOutletPipe, _parent.Sizing.SettlingDepthwet, _parent.Sizing.SedimentStorageDepthY2);
                }
                AreaOfEachOrificeOutletDesign = outlet1.getAreaOfEachOrifice(DiameterOfEachOrifice);
                NoOfOrificeHintOutletDesign = outlet1.getNoOfOrificeRequired(OrificeAreaOutletDesign, AreaOfEachOrificeOutletDesign);
            }
        }
        /// <summary>
        /// The calculated suggestion; NoOfOrifice is a separate value that no calculation here
        /// changes.
        /// </summary>
        public int NoOfOrificeHintOutletDesign
        {
            get => OutletDesignNoOfOrificeHint;
            set
            {
                OutletDesignNoOfOrificeHint = value;
            }
        }

        /// <summary>
        /// Read live from the parent project, so it is neither stored nor serialized by this class.
        /// </summary>
        public double AreaEmergencySpillway { get => _parent.CatchAreaBasinRequirement; }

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

        public RCCValues RCCImpv { get; set; }
        public RCCValues RCCPerv { get; set; }

        /// <summary>
        /// Returns the user depth only while CustomRainfallDepth is true. Assigning here sets the
        /// flag, and assigning OriginalRainfallDepth clears it, so whichever of the two was set
        /// last decides what the IDF run uses.
        /// </summary>
        public double P24EmergencySpillway
        {
            get => CustomRainfallDepth ? rainfallDepth : OriginalRainfallDepth;
            set
            {
                rainfallDepth = value;
                CustomRainfallDepth = true;
            }
        }
        public double OriginalRainfallDepth
        {
            get => oriRainfallDepth;
            set
            {
                oriRainfallDepth = value;
                CustomRainfallDepth = false;
            }
        }

        public bool CustomRainfallDepth { get; set; }
        public bool CustomFD { get; set; }

        /// <summary>
        /// Same pattern as the rainfall depth, but the OriginalFd setter does not clear CustomFD.
        /// OriginalFd is refreshed from the calculator on every prepareIDFCalc.
        /// </summary>
        public double FDemergencySpillway
        {
            get => CustomFD ? fd : OriginalFd;
            set
            {
                fd = value;
                CustomFD = true;
            }
        }

        public double OriginalFd { get; set; }

        /// <summary>
        /// Set by any of the four coefficient setters and cleared by UpdateCoefficients. The
        /// coefficient getters return the stored field whatever this flag says.
        /// </summary>
        public bool CustomCoeff { get; set; }

        public double CoeffAEmergencySpillway
        {
            get => a;
            set
            {
                a = value;
                CustomCoeff = true;
            }
        }

        public double CoeffBEmergencySpillway
        {
            get => b;
            set
            {
                b = value;
                CustomCoeff = true;
            }
        }

        public double CoeffCEmergencySpillway
        {
            get => c;
            set
            {
                c = value;
                CustomCoeff = true;
            }
        }

        public double CoeffDEmergencySpillway
        {
            get => d;
            set
            {
                d = value;
                CustomCoeff = true;
            }
        }

        /// <summary>
        /// Loads the location's coefficient set for the current ari from the urban-centre list. It
        /// is skipped when there is no parent or LocationIndex is -1, meaning no location was
        /// resolved.
        /// </summary>
        public void ResetCoefficients()
        {
            if (_parent != null && _parent.LocationIndex > -1)
            {
                CoefficientItem c = FC4UrbanCentre.Instance.List[_parent.LocationIndex].Coefficients[ari];
                UpdateCoefficients(c);
            }
        }

        /// <summary>
        /// Clears the flag first, then writes the fields directly rather than through the setters,
        /// so the flag stays false.
        /// </summary>
        public void UpdateCoefficients(CoefficientItem coeff)
        {
            CustomCoeff = false;
            a = coeff.a;
            b = coeff.b;
            c = coeff.c;
            d = coeff.d;
        }

        /// <summary>
        /// A user value, once set, wins over the computed intensity until ResetRainfallIntensity
        /// clears it.
        /// </summary>
        public double RainfallIntensityEmergencySpillway
        {
            get => userIntensity.HasValue ? userIntensity.Value : intensity;
            set => userIntensity = value;
        }

        public void ResetRainfallIntensity() => userIntensity = null;

        /// <summary>
        /// Runs the IDF analysis and returns early, keeping all earlier results, if it fails. The
        /// effective intensity, including any user override, drives both runoff-coefficient curves
        /// and the peak flow. The riser discharge capacity is computed for every basin type, but
        /// only a dry basin subtracts it through getRequiredSpillwayDischargeCapacity. For any
        /// other type the required spillway capacity equals the peak flow.
        /// </summary>
        public void CalcRunoffCoefficient()
        {
            prepareIDFCalc();
            if (!idfCalc.Analyze()) return;
            
            intermediate = new IDFOutput(idfCalc.Output,false);
            intensity = idfCalc.Output.AvgRainfallIntensity;

            // updating discharge value for back compatibility.
            if (RCCValues.Rural == RCCImpv)
            {
                // The stored graph-type integer is cast to the curve enum; when RCCImpv is neither
                // Rural nor Urban the previous coefficient is kept.
                CImperviousEmergencySpillway = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)RCCGraphTypeImp, RainfallIntensityEmergencySpillway);
            }
            else if (RCCValues.Urban == RCCImpv)
            {
                CImperviousEmergencySpillway = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)RCCGraphTypeImp, RainfallIntensityEmergencySpillway);
            }
            if (RCCValues.Rural == RCCPerv)
            {
                // Same selection for the pervious area, driven by its own RCC value and graph
                // type.
                CPerviousEmergencySpillway = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)RCCGraphTypePerv, RainfallIntensityEmergencySpillway);
            }
            else if (RCCValues.Urban == RCCPerv)
            {
                CPerviousEmergencySpillway = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)RCCGraphTypePerv, RainfallIntensityEmergencySpillway);
            }
            outletDesignCalculation outlet1 = new outletDesignCalculation();
            ARIPeakFlowOutletDesign = outlet1.getARIPeakFlow(ImperviousEmergencySpillway, PerviousEmergencySpillway, CImperviousEmergencySpillway, CPerviousEmergencySpillway, RainfallIntensityEmergencySpillway);
            OutletRiserDischargeCapacityOutletDesign = outlet1.getOutletRiserDischargeCapacity(OutletRiserDiameterOutletDesign, RiserPipeHead_mm);
            if (_parent.Type == BasinType.Dry)
            {
                RequiredSpillwayDischargeCapacity = outlet1.getRequiredSpillwayDischargeCapacity(ARIPeakFlowOutletDesign, OutletRiserDischargeCapacityOutletDesign);
            }
            else
            {
                RequiredSpillwayDischargeCapacity = ARIPeakFlowOutletDesign;
            }
        }

        /// <summary>
        /// The steps run in order: location, storm duration from the requirement stage, rainfall
        /// depth and ARI are set before the output is reset. If the location is not found (index
        /// below 0), it stops before computing the factors. Otherwise PrecalcFactors runs first, so
        /// the coefficients kept here then overwrite its a–d. The calculator's own Fd is saved as
        /// OriginalFd before any user fd replaces it.
        /// </summary>
        public void prepareIDFCalc()

        {
            if (idfCalc == null) throw new System.NullReferenceException("IDF calculator is not created.");

            idfCalc.SetLocation(_parent.State, _parent.Location);
            idfCalc.StormDurationMinutes = _parent.Requirement.TtotalBasinRequirement;
            idfCalc.TwoP24h = P24EmergencySpillway;
            idfCalc.ARI = ari;

            idfCalc.ResetOutput();
            if (idfCalc.Location < 0) return;

            idfCalc.PrecalcFactors();
            idfCalc.Output.A = a;
            idfCalc.Output.B = b;
            idfCalc.Output.C = c;
            idfCalc.Output.D = d;
            OriginalFd = idfCalc.Output.Fd;
            if (CustomFD) idfCalc.Output.Fd = fd;
        }

        public double ARIPeakFlowOutletDesign { get; set; }
        public double OutletRiserDischargeCapacityOutletDesign { get; set; }
        public double RequiredSpillwayDischargeCapacity { get; set; }
        /// <summary>
        /// NaN whenever the spillway width or head is zero or NaN; see UpdateCsp.
        /// </summary>
        public double Csp { get; set; }

        /// <summary>
        /// Recomputed by both spillway setters and by the constructor. With width 2 and head 0.2 it
        /// calls getCsp(2, 0.2); with width 0 or head NaN, Csp becomes NaN.
        /// </summary>
        private void UpdateCsp()
        {
            outletDesignCalculation outlet1 = new outletDesignCalculation();
            if (!double.IsNaN(SpillwayWidthOutletDesign) && SpillwayWidthOutletDesign != 0d && !double.IsNaN(SpillwayHeadOutletDesign) && SpillwayHeadOutletDesign != 0d)
            {
                Csp = outlet1.getCsp(SpillwayWidthOutletDesign, SpillwayHeadOutletDesign);
            }
            else
            {
                Csp = double.NaN;
            }
        }

        private double _spillwayWidthOutletDesign = 2d;
        public double SpillwayWidthOutletDesign
        {
            get => _spillwayWidthOutletDesign;
            set
            {
                _spillwayWidthOutletDesign = value;
                UpdateCsp();
            }
        }


        private double _spillwayHeadOutletDesign = 0.2;
        public double SpillwayHeadOutletDesign
        {
            get => _spillwayHeadOutletDesign;
            set
            {
                _spillwayHeadOutletDesign = value;
                UpdateCsp();
            }
        }

        public double SpillwayDischargeCapacityOutletDesign { get; set; }

        /// <summary>
        /// Converts the integer millimetre head to metres, for example 300 mm to 0.3.
        /// </summary>
        public double RiserPipeHead_M => RiserPipeHead_mm / 1000d;
        /// <summary>
        /// A dry basin stacks settling zone, sediment storage, spillway head and riser head; other
        /// types leave out the riser head. For example, a dry basin with 1.0 + 0.5 + 0.2 and a 300
        /// mm riser gives 2.0.
        /// </summary>
        public double TotalBasinDepth
        {
            get
            {
                if (_parent.Type == BasinType.Dry)
                {
                    return _parent.Sizing.DrySettlingZoneDepth + _parent.Sizing.SedimentStorageDepthY2 + SpillwayHeadOutletDesign + RiserPipeHead_M;
                }
                else
                {
                    return _parent.Sizing.SettlingDepthwet + _parent.Sizing.SedimentStorageDepthY2 + SpillwayHeadOutletDesign;
                }
            }
        }
        /// <summary>
        /// Uses the Csp already kept current by the width and head setters, so no recomputation is
        /// needed here.
        /// </summary>
        public void EmergencySpillwayCalc2()
        {
            outletDesignCalculation outlet1 = new outletDesignCalculation();
            SpillwayDischargeCapacityOutletDesign = outlet1.getSpillwayDischargeCapacity(Csp, SpillwayWidthOutletDesign, SpillwayHeadOutletDesign);
        }


        #region IMESSerialize
        /// <summary>
        /// Version 4 layout, which DeserializeVer04 must read in exactly this order. Rainfall
        /// depth, Fd, the RCC graph types and the user-intensity flag are not written, so a loaded
        /// object keeps its current values for them.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            const int VER = 4;
            writer.Write(VER);
            writer.Write(AverageSurfaceAreaOutletPipe);
            writer.Write(OutletRiserDiameterOutletDesign);
            writer.Write(OrificeAreaOutletDesign);
            writer.Write(DiameterOfEachOrifice);
            writer.Write(AreaOfEachOrificeOutletDesign);
            writer.Write(NoOfOrifice);
            writer.Write(NoOfOrificeHintOutletDesign);
            writer.Write(ImperviousEmergencySpillway);
            writer.Write(PerviousEmergencySpillway);

            writer.Write((int)RCCImpv);
            writer.Write((int)RCCPerv);

            writer.Write(CustomCoeff);
            writer.Write(a);
            writer.Write(b);
            writer.Write(c);
            writer.Write(d);

            // The effective intensity is written, and the reader stores it as the computed
            // intensity, so a user override comes back as the computed value.
            writer.Write(RainfallIntensityEmergencySpillway);
            writer.Write(CImperviousEmergencySpillway);
            writer.Write(CPerviousEmergencySpillway);
            writer.Write(ARIPeakFlowOutletDesign);
            writer.Write(OutletRiserDischargeCapacityOutletDesign);
            writer.Write(RequiredSpillwayDischargeCapacity);
            writer.Write(SpillwayWidthOutletDesign);
            writer.Write(SpillwayHeadOutletDesign);
            writer.Write(SpillwayDischargeCapacityOutletDesign);
            writer.Write(RiserPipeHead_mm);
            writer.Write(Csp);
        }
        /// <summary>
        /// The version 1 layout stores RCC graph types, rainfall depth and Fd where version 3
        /// stores RCC values, and it has no riser head.
        /// </summary>
        private void deserializeV01(BinaryReader reader)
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

            RCCGraphTypeImp = reader.ReadInt32();
            RCCGraphTypePerv = reader.ReadInt32();
            // The two depth setters toggle CustomRainfallDepth, so the stored flag read third must
            // come last to stand.
            P24EmergencySpillway = reader.ReadDouble();
            OriginalRainfallDepth = reader.ReadDouble();
            CustomRainfallDepth = reader.ReadBoolean();
            CustomFD = reader.ReadBoolean();
            // Assigned to the field rather than the property so the CustomFD flag just read is not
            // forced to true.
            fd = reader.ReadDouble();
            OriginalFd = reader.ReadDouble();

            CustomCoeff = reader.ReadBoolean();
            a = reader.ReadDouble();
            b = reader.ReadDouble();
            c = reader.ReadDouble();
            d = reader.ReadDouble();

            intensity = reader.ReadDouble();
            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();
            ARIPeakFlowOutletDesign = reader.ReadDouble();
            OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            RequiredSpillwayDischargeCapacity = reader.ReadDouble();
            // These setters also recompute Csp, which versions 1 to 3 do not store.
            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
        }

        /// <summary>
        /// Version 2 equals version 1 plus the riser head at the end.
        /// </summary>
        private void deserializeV02(BinaryReader reader)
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

            RCCGraphTypeImp = reader.ReadInt32();
            RCCGraphTypePerv = reader.ReadInt32();
            P24EmergencySpillway = reader.ReadDouble();
            OriginalRainfallDepth = reader.ReadDouble();
            CustomRainfallDepth = reader.ReadBoolean();
            CustomFD = reader.ReadBoolean();
            fd = reader.ReadDouble();
            OriginalFd = reader.ReadDouble();

            CustomCoeff = reader.ReadBoolean();
            a = reader.ReadDouble();
            b = reader.ReadDouble();
            c = reader.ReadDouble();
            d = reader.ReadDouble();

            intensity = reader.ReadDouble();
            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();
            ARIPeakFlowOutletDesign = reader.ReadDouble();
            OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            RequiredSpillwayDischargeCapacity = reader.ReadDouble();
            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
            RiserPipeHead_mm = reader.ReadInt32();
        }

        /// <summary>
        /// Version 3 drops the graph types, rainfall depth and Fd values and stores the two RCC
        /// values in their place.
        /// </summary>
        private void DeserializeVer03(BinaryReader reader)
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
            RCCImpv = (RCCValues)reader.ReadInt32();
            RCCPerv = (RCCValues)reader.ReadInt32();

            CustomCoeff = reader.ReadBoolean();
            a = reader.ReadDouble();
            b = reader.ReadDouble();
            c = reader.ReadDouble();
            d = reader.ReadDouble();

            intensity = reader.ReadDouble();
            CImperviousEmergencySpillway = reader.ReadDouble();
            CPerviousEmergencySpillway = reader.ReadDouble();
            ARIPeakFlowOutletDesign = reader.ReadDouble();
            OutletRiserDischargeCapacityOutletDesign = reader.ReadDouble();
            RequiredSpillwayDischargeCapacity = reader.ReadDouble();
            SpillwayWidthOutletDesign = reader.ReadDouble();
            SpillwayHeadOutletDesign = reader.ReadDouble();
            SpillwayDischargeCapacityOutletDesign = reader.ReadDouble();
            RiserPipeHead_mm = reader.ReadInt32();
        }

        /// <summary>
        /// Reads the version 3 fields, then the stored Csp, which replaces the value the spillway
        /// setters recomputed.
        /// </summary>
        private void DeserializeVer04(BinaryReader reader)
        {
            DeserializeVer03(reader);
            Csp = reader.ReadDouble();
        }
        /// <summary>
        /// For an unknown version only the version number is consumed and the object keeps its
        /// current values.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1: deserializeV01(reader); break;
                case 2: deserializeV02(reader); break;
                case 3: DeserializeVer03(reader); break;
                case 4: DeserializeVer04(reader); break;
            }
        }
        #endregion IMESSerialize

        #region IMESCopy
        public void CopyTo(OutletDesign target) => Utilities.Interface.Copy.CopyObject(this, target);
        public void CopyFrom(OutletDesign source) => Utilities.Interface.Copy.CopyObject(source, this);
        #endregion IMESCopy

    }
}
