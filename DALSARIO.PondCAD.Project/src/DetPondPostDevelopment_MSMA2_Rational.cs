/*
 * Models the post-development side of a rational-method detention pond. It holds the
 * time-of-concentration inputs (overland sheet flow plus drain time) and builds three preliminary
 * volume tables, for the minor, major and secondary events. It also records basin volume estimates
 * taken from a major-storm inflow hydrograph. Tc comes either from ComputeTc or from a selected
 * drainage network via ChangeInputsBaseOnDranetNetwork, which sets isL1MitsModified and so makes
 * ComputeTc do nothing. Deserialize always ends in DoFinally, which rebuilds the tables and, when
 * possible, the volume estimates.
 */
using DALSARIO.Dranet.Data;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static DALSARIO.PondCAD.Engine.PondSerializerHelper;

namespace DALSARIO.PondCAD.Project
{
    public class DetPondPostDevelopment_MSMA2_Rational : BaseDetPondDevelopment_MSMA2_Rational, IMESCopy<DetPondPostDevelopment_MSMA2_Rational>
    {
        #region Duration -> Volume map
        /// <summary>
        /// The value doubles as a key into each table's List, so it must be an existing duration or
        /// -1. Setting it copies the effective peak flow at that duration from table 0, 1 and 2
        /// into the minor, major and secondary effective flows. At -1, or before any table has
        /// entries, only the field changes. Only table 0's entry count is checked, so the three
        /// tables are assumed to share the same duration keys.
        /// </summary>
        public double ChoosenCriticalStormDuration 
        { 
            get
            {
                return _chosenCriticalStormDuration; 
            }

            set
            {
                _chosenCriticalStormDuration = value;
                if (PrelimVolEstimation.Count > 0 && value != -1 &&PrelimVolEstimation[0].List.Count > 0 )
                {
                    EffectiveMinorRationalPeakFlow = PrelimVolEstimation[0].List[value].EffectivePeakFlow;
                    EffectiveMajorRationalPeakFlow = PrelimVolEstimation[1].List[value].EffectivePeakFlow;
                    EffectiveSecondaryRationalPeakFlow = PrelimVolEstimation[2].List[value].EffectivePeakFlow;
                }
            }
        }
        /// <summary>
        /// -1 means no duration has been chosen; the constructor and ResetOutput both put it back
        /// to -1.
        /// </summary>
        double _chosenCriticalStormDuration;
        protected override double CriticalStormDuration { get { return ChoosenCriticalStormDuration; } }

        /// <summary>
        /// Exact comparison, so any hand-entered value that differs from the major table's critical
        /// duration counts as edited. While no critical section exists, both sides can be -1, which
        /// reads as not edited.
        /// </summary>
        public bool isCriticalTcEdited { get { return !(ChoosenCriticalStormDuration == CriticalStormDurationComputed); } }

        /// <summary>
        /// Keyed by storm duration and filled by EstimateDetentionBasinVolume; cleared by
        /// ResetOutput so stale durations never mix with a new run.
        /// </summary>
        Dictionary<double, DetentionBasinVolumeItem> BasinVolumeEstimates { get; }
        #endregion

        #region Overland sheet flow time of concentation calc
        public double OverlandFlowPathLength { get; set; } 


        /// <summary>
        /// Backing value for OverlandSurfaceSlope, starting at 2.
        /// </summary>
        double S = 2;// Valuer in MS
        public double OverlandSurfaceSlope
        {
            get
            {
                return S;
            }
            set
            {
                // Assigning the value already held is ignored. Any zero or negative slope is
                // stored as 0.001, e.g. setting 0 leaves 0.001, so the overland travel-time
                // calculation never gets a non-positive slope.
                if (S != value)
                {
                    S = value;
                    // 2023-01-24 (For zero network slope issue)
                    if (S <= 0)
                        S = 0.001;
                }
                    
            }
        }

        public double ManningRoughness { get; set; } = 0.015;
        #endregion


        #region Drain Time
        public double DrainageLength { get; set; } = 350;
        public double DrainVelocity { get; set; } = 1;
        #endregion

        #region Calculated results
        public override bool IsTcEdited 
        { 
            get 
            {
                // Values synced from a drainage network are never reported as edited, even though
                // Tc was copied from the network and not computed.
                if (isL1MitsModified == true)
                    return false;
                // Compared at one decimal, e.g. Tc 12.34 against a computed 12.31 gives 12.3 on
                // both sides and is not flagged.
                return !(Math.Round(Tc, 1) == Math.Round(TcComputed,1));
            } 
        }
           
        #endregion

        #region L1 Mits Sync
        /// <summary>
        /// True once a non-empty network selection has been applied by
        /// ChangeInputsBaseOnDranetNetwork. While set, ComputeTc returns early and
        /// IsCatchmentAreaTally checks the synced area.
        /// </summary>
        public bool isL1MitsModified { set; get; }
        /// <summary>
        /// Sum of the AreaHectares of every catchment attached to the selected network drains.
        /// </summary>
        public double CatchmentAreaMiTSSync { get; set; }
        #endregion

        /// <summary>
        /// The default catchment is all impervious (10 impervious, 0 pervious). The tables are
        /// built right away, so PrelimVolEstimation already holds three entries before any duration
        /// is chosen.
        /// </summary>
        public DetPondPostDevelopment_MSMA2_Rational(IDetPondProject_MSMA2_Rational parent) : base(parent, CreateDefaultCatchment(),true )
        {
            BasinVolumeEstimates = new Dictionary<double, DetentionBasinVolumeItem>();
            PrelimVolEstimation = new List<PreliminaryEstimatedPondVolume_Rational_List>();
            resetPreliminaryEstimatedPondVolumeList();

            // Written to the field, not the property, so the setter does not try to read flows
            // from the fresh tables.
            _chosenCriticalStormDuration = -1;

            IncludeCCF = true;
        }

        /// <summary>
        /// Custom coefficients start as NaN next to each land use's below-10-year and above-10-year
        /// runoff coefficients.
        /// </summary>
        private static CatchmentRunoffCoefficient CreateDefaultCatchment()
        {
            return new CatchmentRunoffCoefficient
            {
                Name = "A",
                PerviousArea = 0.0,
                ImperviousArea = 10.0,

                ImperviousLandUse = "Commercial and Business Centres",
                _ImperviousRunoffLess10years = 0.9,
                _customImperviousRunoffLess10years = double.NaN,
                _ImperviousRunoffMore10years = 0.95,
                _customImperviousRunoffMore10years = double.NaN,

                PerviousLandUse = "Grass Cover",
                _PerviousRunoffLess10years = 0.40,
                _customPerviousRunoffLess10years = double.NaN,
                _PerviousRunoffMore10years = 0.50,
                _customPerviousRunoffMore10years = double.NaN

            };
        }

        /// <summary>
        /// Rebuilds the three tables from the parent's trial count and the current Tc, areas and
        /// runoff coefficients. The secondary event reuses the major-event coefficients, while each
        /// event uses its own pre-development peak flow and IDF coefficients.
        /// </summary>
        public void resetPreliminaryEstimatedPondVolumeList()
        {
            var data1 = new List<PrelimEstPondVolRational>();
            var data2 = new List<PrelimEstPondVolRational>();
            var data3 = new List<PrelimEstPondVolRational>();


            // One entry per trial, each at a larger multiple of Tc (see
            // CreatePrelimVolEstimation).
            for (int i = 0; i < _parent.PreliminaryNumberOfTrial; ++i)
            {
                data1.Add(
                    CreatePrelimVolEstimation(i, _parent.ARIMinor, _parent.PreDev.EffectiveMinorRationalPeakFlow, minorCImpervious, minorCPervious)
                    );
                data2.Add(
                    CreatePrelimVolEstimation(i, _parent.ARIMajor, _parent.PreDev.EffectiveMajorRationalPeakFlow, majorCpreImpervious, majorCprePervious)
                    );
                data3.Add(
                    CreatePrelimVolEstimation(i, _parent.ARISecondary,  _parent.PreDev.EffectiveSecondaryRationalPeakFlow, majorCpreImpervious, majorCprePervious)
                    );
            }

            // ToDictionary keys entries by duration and throws ArgumentException if two trials
            // produce the same duration. The SortedDictionary then keeps durations in ascending
            // order.
            var PreliminaryEstimatedPondVolume_MinorEvent = new PreliminaryEstimatedPondVolume_Rational_List(new SortedDictionary<double, PrelimEstPondVolRational>(data1.ToDictionary(keyVal => keyVal.duration, keyval => keyval)), _parent.LocationIndex, _parent.ARIMinor, _parent.CatchmentArea, _parent.MinorIDFCoeff, _parent.IDFParam);
            //Only for chart and report purpose, calculate the min inetensity 
            if (_parent.LocationIndex != -1)
                PreliminaryEstimatedPondVolume_MinorEvent.calculateIntensity();

            var PreliminaryEstimatedPondVolume_MajorEvent = new PreliminaryEstimatedPondVolume_Rational_List(new SortedDictionary<double, PrelimEstPondVolRational>(data2.ToDictionary(keyVal => keyVal.duration, keyval => keyval)), _parent.LocationIndex, _parent.ARIMajor, _parent.CatchmentArea, _parent.MajorIDFCoeff, _parent.IDFParam);
            //Only for chart and report purpose, calculate the min inetensity 
            if (_parent.LocationIndex != -1)
                PreliminaryEstimatedPondVolume_MajorEvent.calculateIntensity();

            var PreliminaryEstimatedPondVolume_SecondaryEvent = new PreliminaryEstimatedPondVolume_Rational_List(new SortedDictionary<double, PrelimEstPondVolRational>(data3.ToDictionary(keyVal => keyVal.duration, keyval => keyval)), _parent.LocationIndex, _parent.ARISecondary, _parent.CatchmentArea, _parent.SecondaryIDFCoeff, _parent.IDFParam);
            //Only for chart and report purpose, calculate the min inetensity 
            if (_parent.LocationIndex != -1)
                PreliminaryEstimatedPondVolume_SecondaryEvent.calculateIntensity();

            // Cleared before adding, so the list always ends with exactly three tables. Position
            // matters elsewhere: 0 is minor, 1 is major and 2 is secondary.
            PrelimVolEstimation.Clear();
            PrelimVolEstimation.Add(PreliminaryEstimatedPondVolume_MinorEvent);
            PrelimVolEstimation.Add(PreliminaryEstimatedPondVolume_MajorEvent);
            PrelimVolEstimation.Add(PreliminaryEstimatedPondVolume_SecondaryEvent);
        }

        /// <summary>
        /// Read by index throughout the class: [0] minor, [1] major, [2] secondary.
        /// </summary>
        public List<PreliminaryEstimatedPondVolume_Rational_List> PrelimVolEstimation { get; }
        /// <summary>
        /// qPreMajor is the pre-development effective peak flow of whichever event is passed in,
        /// not only the major one.
        /// </summary>
        PrelimEstPondVolRational CreatePrelimVolEstimation(int i, ARIValues ariValues,double qPreMajor,double cImPervious, double cPervious)
        {
            return new PrelimEstPondVolRational(qPreMajor, ModificationFactor)
            {
                ARI = (int)ariValues,
                TcMultiple = 1 + i * Math.Round(_parent.PreliminaryIncrementalFactorToTc, 4),
                unitDuration = Tc,
                ImperviousCpost = cImPervious,
                ImperviousArea = totalImperviousArea,
                PerviousArea = totalPerviousArea,
                PerviousCpost = cPervious
            };
        }

        #region Drains and Catchment Allocations
        public double OverlandSheetFlowTravelTime { get; set; }
        public double DrainTime { get; set; }

        /// <summary>
        /// Indexes into the drainage project's OutputResult, one per selected network.
        /// </summary>
        public int[] checkedList { set; get; }

        public bool NetworkSlopeIsZero { get; set; }

        /// <summary>
        /// When set, this delegate takes over ChangeInputsBaseOnDranetNetwork completely and the
        /// built-in sync below does not run.
        /// </summary>
        public Action<object> ChangeInputBaseOnDrainNetworkHandler { set; get; }
        /// <summary>
        /// Pulls Tc inputs, peak flow, ARI, area and location from a drainage network project. It
        /// finds the drain with the longest concentration time across the selected networks and
        /// uses it as the outlet. If that drain's Tc is not set by an upstream drain, its own
        /// overland and drain values are used. Otherwise it walks upstream along the chain of
        /// drains that set Tc and sums their lengths and drain times.
        /// </summary>
        public void ChangeInputsBaseOnDranetNetwork(object draProjObj)
        {
            if(ChangeInputBaseOnDrainNetworkHandler != null)
            {
                ChangeInputBaseOnDrainNetworkHandler?.Invoke(draProjObj);
                return;
            }
            // The argument must be a Dranet Project; any other type throws InvalidCastException
            // here.
            var project = (DALSARIO.Dranet.Data.Project)draProjObj;


            // An empty or missing selection only clears the sync flag and leaves all inputs as
            // they were.
            if (checkedList == null || checkedList.Length == 0)
            {
                isL1MitsModified = false;
                return;
            }

            isL1MitsModified = true;

            DALSARIO.Dranet.Data.Project dranet = project;
            List<Result> outputResults = dranet.OutputResult;

            List<double> Catchment_Area_List = new List<double>();
            List<List<Drain>> listOfListOfDrains = new List<List<Drain>>();
            var allDrainsInSelectedNetwork = new List<Drain>();
            List<double> top_network_flow_RP = new List<double>();
            //sum of NetworkPeakFlow


            for (int i = 0; i < checkedList.Length; ++i)
            {
                var currentConcentrationTime = new List<double>();
                List<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> drainsInNetwork = outputResults[checkedList[i]].DrainList;

                foreach (var dr in drainsInNetwork)
                    currentConcentrationTime.Add(project.Drains.Record.Find(x => x.Mark == dr.Mark).CurrentConcentrationTime);

                // Picks the first drain holding the network's largest concentration time. Its peak
                // flow stands for the whole network, and these per-network peaks are summed below.
                var index = currentConcentrationTime.FindIndex(x => x == currentConcentrationTime.Max<double>());
                // Concentration times come from project.Drains.Record, matched by Mark, and the
                // peak flow from the result drain at the same position.
                top_network_flow_RP.Add(drainsInNetwork[index].PeakFlowM3s);


                //Get all related Drains to the current network
                List<Drain> drainsInCurrNetwork = new List<Drain>();
                for (int j = 0; j < drainsInNetwork.Count(); ++j)
                {
                    var drainProp = drainsInNetwork[j];
                    var matchedDrain = project.Drains.Record.Find(x => x.Mark == drainProp.Mark);
                    if (matchedDrain != null)
                    {
                        drainsInCurrNetwork.Add(matchedDrain);
                        allDrainsInSelectedNetwork.Add(matchedDrain);
                    }


                    // Every catchment draining into the drain adds its area, so NetworkArea is the
                    // total area of all selected networks.
                    foreach (var catchment in project.Catchments.Record.Where(x => x.Drain == drainProp.Mark))
                    {
                        if (catchment != null)
                            Catchment_Area_List.Add(catchment.AreaHectares);
                    }
                }
                listOfListOfDrains.Add(drainsInCurrNetwork);
            }


            var NetworkPeakFlow = top_network_flow_RP.Sum();
            var NetworkArea = Catchment_Area_List.Sum();

            //final concentration time
            int FinalConcentrationTimeIndex = allDrainsInSelectedNetwork.FindIndex(y => y.CurrentConcentrationTime == allDrainsInSelectedNetwork.Max<Drain>(x => x.CurrentConcentrationTime));
            Drain drain = allDrainsInSelectedNetwork[FinalConcentrationTimeIndex];
            //update flow method parameter
            drain.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = project.Parameter.DraNetDesign.DrainFlowMethod;
            drain.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = project.Parameter.DraNetDesign.AverageDrainVelocity;

            // The minor ARI is raised or lowered to the highest design ARI among the selected
            // drains.
            var maxNetworkARI = allDrainsInSelectedNetwork.Max(x => x.ARI);
            if (_parent.ARIMinor != maxNetworkARI)
                _parent.ARIMinor = maxNetworkARI;

            // The drain's Tc is governed by itself when it has no upstream node, or when no drain
            // ending at its FromNode satisfies upstream Tc plus this drain's DrainTime equal to
            // this drain's Tc.
            if (drain.FromNode == string.Empty || (project.Drains.Record.FindIndex(y => y.ToNode == drain.FromNode && drain.CurrentConcentrationTime == y.CurrentConcentrationTime + drain.DrainTime) == -1))
            {
                drain.GetDefaultOverlandValues(out double l, out double L2, out double S);

                // NaN drain values fall back to the defaults from GetDefaultOverlandValues: L2 for
                // path length, the third out value for slope and the first for Manning's n.
                var OverlandFlowpathLength = double.IsNaN(drain.L) ? L2 : drain.L;
                var overlandFlowTime = drain.OverlandTime;
                var overlandSheetSlope = double.IsNaN(drain.S) ? S : drain.S; ;
                var _drainageLength = drain.LengthInM;
                // Velocity in m/s from a length in m and a time in min, e.g. 300 m over 5 min
                // gives 300 / 300 = 1 m/s.
                var drainV = drain.LengthInM / (drain.DrainTime * 60);
                var _manningRoughness = (double.IsNaN(drain.n) ? l : drain.n);
                var drainageTime = drain.DrainTime;
                var overlandFlowTimeToStructure = drain.CurrentConcentrationTime;

                CatchmentAreaMiTSSync = NetworkArea;
                OverlandFlowPathLength = Math.Round(OverlandFlowpathLength, 3); // m
                DrainageLength = Math.Round(_drainageLength, 2); //m
                ManningRoughness = _manningRoughness; // unitless
                OverlandSheetFlowTravelTime = overlandFlowTime; // min
                // The rounded slope still passes through the OverlandSurfaceSlope setter, so a
                // rounded 0 becomes 0.001.
                OverlandSurfaceSlope = Math.Round(overlandSheetSlope, 2); // %
                DrainVelocity = Math.Round(drainV, 2); // m/s
                DrainTime = Math.Round(drainageTime, 2); //min
                // Tc takes the drain's concentration time as it is, not
                // OverlandSheetFlowTravelTime + DrainTime.
                Tc = overlandFlowTimeToStructure; //min

                EffectiveMinorRationalPeakFlow = NetworkPeakFlow;

                // Only for a 2nd-edition design does the parent's state and location follow the
                // drain's Location2; SetLocation is only called on a change.
                if (project.Parameter.DraNetDesign.Edition == DALSARIO.Parameters.PondCAD.MSMA._2nd_Edition)
                {
                    if (_parent.Location != drain.Location2.Location)
                        _parent.SetLocation(drain.Location2.State, drain.Location2.Location);
                }
            }
            else
            {
                List<Drain> drainsInSeries = new List<Drain>();
                var drainIndex = project.Drains.Record.FindIndex(z => z.ToNode == drain.FromNode && drain.CurrentConcentrationTime == z.CurrentConcentrationTime + drain.DrainTime);

                // When PreviousConcentrationTime is 5.0, several upstream drains can meet the Tc
                // equation. The candidate with the largest DrainTime + OverlandTime is chosen
                // instead of the first match.
                if (drainIndex != -1 && drain.PreviousConcentrationTime == 5.0)
                {
                    var maxPreTc = project.Drains.Record.Where(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime).Max<Drain>(y => y.DrainTime + y.OverlandTime);
                    drainIndex = project.Drains.Record.FindIndex(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime && maxPreTc == x.OverlandTime + x.DrainTime);
                    

                }

                if (drainIndex != -1)
                {
                    var drain_1 = project.Drains.Record[drainIndex];
                    drain_1.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = project.Parameter.DraNetDesign.AverageDrainVelocity;
                    drain_1.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = project.Parameter.DraNetDesign.DrainFlowMethod;
                    //first drain of each consecutive netwotk
                    drainsInSeries.Add(drain);

                    // Each pass moves drain one step upstream and looks for the next drain that
                    // sets its Tc. The walk stops when no match is found or when the candidate has
                    // no FromNode. Contains keeps a drain from being added twice.
                    while (drainIndex != -1 && (drain_1.FromNode != string.Empty && drain.CurrentConcentrationTime == drain_1.CurrentConcentrationTime + drain.DrainTime))
                    {
                        if (!drainsInSeries.Contains(drain_1))
                            drainsInSeries.Add(drain_1);

                        //Find the next drain
                        drain = drain_1;
                        drainIndex = project.Drains.Record.FindIndex(z => z.ToNode == drain_1.FromNode && drain_1.CurrentConcentrationTime == z.CurrentConcentrationTime + drain_1.DrainTime);

                        if (drainIndex != -1 && drain.PreviousConcentrationTime == 5.0)
                        {
                            var maxPreTc = project.Drains.Record.Where(x => x.ToNode == drain_1.FromNode && drain_1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain_1.DrainTime).Max<Drain>(y => y.DrainTime + y.OverlandTime);
                            drainIndex = project.Drains.Record.FindIndex(x => x.ToNode == drain_1.FromNode && drain_1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain_1.DrainTime && maxPreTc == x.OverlandTime + x.DrainTime);
                            
                        }

                        if (drainIndex != -1)
                        {
                            drain_1 = project.Drains.Record[drainIndex];
                        }
                    }
                }
                var drainsInSeriesOverallSheetTime = 0.0;
                // The last entry is the most upstream drain reached, so its overland values
                // describe the start of the flow path.
                drainsInSeries.Last().GetDefaultOverlandValues(out double l1, out double l2, out drainsInSeriesOverallSheetTime);

                var OverlandFlowpathLength = double.IsNaN(drainsInSeries.Last().L) ? l2 : drainsInSeries.Last().L;
                var overlandFlowTime = drainsInSeries.Last().OverlandTime;

                var overlandSheetSlope = double.IsNaN(drainsInSeries.Last().S) ? drainsInSeriesOverallSheetTime : drainsInSeries.Last().S;
                var _manningRoughness = double.IsNaN(drainsInSeries.Last().n) ? l1 : drainsInSeries.Last().n;

                // Lengths and drain times are summed over the whole series, so DrainVelocity is
                // the average over that chain.
                var _drainageLength = drainsInSeries.Sum(x => x.LengthInM);
                var drainageTime = drainsInSeries.Sum(x => x.DrainTime);
                var drainV = _drainageLength / (drainageTime * 60);
                // The first entry is the outlet drain, so its concentration time becomes Tc.
                var overlandFlowTimeToStructure = drainsInSeries.First().CurrentConcentrationTime;
                CatchmentAreaMiTSSync = NetworkArea;
                OverlandFlowPathLength = Math.Round(OverlandFlowpathLength, 3);
                DrainageLength = Math.Round(_drainageLength, 2);
                ManningRoughness = _manningRoughness;
                OverlandSheetFlowTravelTime = overlandFlowTime;
                OverlandSurfaceSlope = Math.Round(overlandSheetSlope, 2);
                DrainVelocity = Math.Round(drainV, 2);
                DrainTime = Math.Round(drainageTime, 2); //min
                Tc = overlandFlowTimeToStructure;

                EffectiveMinorRationalPeakFlow = NetworkPeakFlow;

                if (project.Parameter.DraNetDesign.Edition == DALSARIO.Parameters.PondCAD.MSMA._2nd_Edition)
                {
                    if (_parent.Location != drainsInSeries.Last().Location2.Location)
                        _parent.SetLocation(drainsInSeries.Last().Location2.State,drainsInSeries.Last().Location2.Location);
                }
            }
        }
        #endregion
 
        /// <summary>
        /// Setting the property to -1 goes through the setter, which leaves the effective flows
        /// alone at -1.
        /// </summary>
        public override void ResetOutput()
        {
            base.ResetOutput();
            BasinVolumeEstimates.Clear();
            ChoosenCriticalStormDuration = -1;
        }
        #region Estimation of basin Volume under rational method
        public override double TcComputed { get { return OverlandSheetFlowTravelTime + DrainTime; } }

        public override void ComputeTc()
        {
            // Inputs synced from a network keep their Tc; nothing is recomputed.
            if (isL1MitsModified == true) return;
            //overland sheet flow time of concentration calculation
            OverlandFTC overlandFTC = new OverlandFTC();
            overlandFTC.L = OverlandFlowPathLength;
            overlandFTC.S = OverlandSurfaceSlope;
            overlandFTC.n = ManningRoughness;
            overlandFTC.Calculate();

            OverlandSheetFlowTravelTime = overlandFTC.Value;

            //Pipe Time of concentration calculation 
            PipeFTC pipeFTC = new PipeFTC();
            pipeFTC.L = DrainageLength;
            pipeFTC.V = DrainVelocity;
            pipeFTC.Calculate();

            // A NaN pipe time is stored as 0, so TcComputed becomes the overland time alone.
            DrainTime = double.IsNaN(pipeFTC.Value) ? 0.0 : pipeFTC.Value;
            Tc = TcComputed;

            // Marks the parent project as having its parameters set once Tc has been recomputed.
            _parent.ProjectProgress = Parameters.ProjectStateEnum.ParameterSet;
        }

        public override bool IsCatchmentAreaTally()
        {
            // Passes when not synced; otherwise the synced network area must match the catchment's
            // total area at three decimals, e.g. 10.0004 and 10.0001 both round to 10.000.
            return isL1MitsModified == false || Math.Round(CatchmentAreaMiTSSync, 3) == Math.Round(totalImperviousArea + totalPerviousArea, 3); 
        }
        public double CriticalStormDurationComputed 
        { 
            get 
            {
                // Taken from the major table (index 1). Returns -1 when that table or its critical
                // section does not exist yet.
                if (PrelimVolEstimation.Count <= 1 || PrelimVolEstimation[1].CriticalSection == null)
                    return -1;
                return PrelimVolEstimation[1].CriticalSection.duration; 
            } 
        }

        public override void CalcInflowHydrograph()
        {
            // critical one
            EstimateDetentionBasinVolume();//EstimateDetBasin
        }
        /// <summary>
        /// Builds the major-storm inflow hydrograph from the major table's duration and effective
        /// peak flow pairs. It then records, for each duration in the minor table, the total volume
        /// of the rectangular and triangular inflows at that duration. Every such duration must
        /// also be a key of the major table, or the Qi and ti lookups throw.
        /// </summary>
        private void EstimateDetentionBasinVolume()
        {
            var inflowHydrograph = InflowHydrographCreation(StormDesignType.Major);
            inflowHydrograph.Calculate_RationalMethod(_parent.LevelPoolRoutingTimeStep, this._parent.PostDev.PrelimVolEstimation[1].List.Select(li => (li.Key, li.Value.EffectivePeakFlow)).ToList());

            // Dictionary.Add throws on a repeated key, so the previous run's entries must be
            // removed first.
            BasinVolumeEstimates.Clear();

            //Use the PrelimVolEstimation.RationalDurationValues instead of  InflowResult[] because InflowResult[] is reverse order (decending)
            foreach (var duration in _parent.PostDev.PrelimVolEstimation[0].RationalDurationValues)
            {
                var rectInFlow = inflowHydrograph[duration, true];
                var triInFlow = inflowHydrograph[duration, false];
                var Vi = rectInFlow.Sum(o => o.GetEstimatedTotalVolume()) + triInFlow.Sum(o => o.GetEstimatedTotalVolume());
                BasinVolumeEstimates.Add(duration, new DetentionBasinVolumeItem {
                    Vi = Vi,
                    Qi = PrelimVolEstimation[1].List[duration].EffectivePeakFlow,
                    Qo = _parent.PreDev.EffectiveMajorRationalPeakFlow,
                    ti = PrelimVolEstimation[1].List[duration].unitDuration,
                    tp = duration,
                    RationalMethod = true
                });
            }

        }

        /// <summary>
        /// Same effect as resetCriticalTc. Going through the property also refreshes the three
        /// effective peak flows, and fails if the computed duration is neither -1 nor a table key.
        /// </summary>
        public void calculateCriticalTc()
        {
            resetCriticalTc();
        }
        public void resetCriticalTc()
        {
            ChoosenCriticalStormDuration = CriticalStormDurationComputed;
        }
        #endregion

        /// <summary>
        /// -1 when no estimates exist. Otherwise the largest Vs among durations no longer than the
        /// chosen critical duration, e.g. durations 10, 20, 30 with 20 chosen compare only the
        /// first two. 0 when none qualify, as when the duration is still -1.
        /// </summary>
        public double MaximumBasinVolume
        {
            get
            {
                if (BasinVolumeEstimates.Count == 0) 
                    return -1;

                var result = new List<double>();
                foreach (var bv in BasinVolumeEstimates)
                {
                    if (bv.Key <= _parent.PostDev.ChoosenCriticalStormDuration)
                    {
                        result.Add(BasinVolumeEstimates[bv.Key].Vs);
                    }
                }
                
                if(result.Count == 0)
                    return 0;
                return result.Max();
            }

        }

        /// <summary>
        /// Calls are dropped from non-DEBUG builds. In DEBUG builds, the file in the application
        /// folder is overwritten on each call.
        /// </summary>
        [Conditional("DEBUG")]
        void printVsMap()
        {
            using (StreamWriter oSW = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "detbasinEstimation.txt")))
            {
                oSW.WriteLine("Detention Basin Volume Estimation:");
                oSW.WriteLine("================================================================");
                oSW.WriteLine("Duration        ti   tp    Vs");
                oSW.WriteLine("================================================================");
                foreach (var bv in BasinVolumeEstimates)
                    oSW.WriteLine("{0}    {1}   {2}   {3}", bv.Key, bv.Value.ti, bv.Value.tp, bv.Value.Vs);

                oSW.WriteLine();

            }
        }

        /// <summary>
        /// Writes version 101, then the base data, then each field. DeserializeVer101 must read
        /// them back in exactly this order and with the same types.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            //V100initial
            //V101 include critical storm duration
            int nVer = 101;
            writer.Write(nVer);
            base.Serialize(writer);

            writer.Write(OverlandFlowPathLength);
            writer.Write(OverlandSurfaceSlope);

            writer.Write(ManningRoughness);
            writer.Write(OverlandSheetFlowTravelTime);

            writer.Write(DrainageLength);
            writer.Write(DrainVelocity);

            writer.Write(DrainTime);

            writer.Write(ChoosenCriticalStormDuration);

            writer.Write(CatchmentAreaMiTSSync);

            writer.Write(NetworkSlopeIsZero);

            writer.Write(isL1MitsModified);

            // The checked network indices go last, through the shared helper that DeserializeInt
            // reads back.
            SerializeInt(writer, checkedList);
        }

        private void DeserializeVer101(BinaryReader reader)
        {
            base.Deserialize(reader);
            OverlandFlowPathLength = reader.ReadDouble();
            // Goes through the setter, so a stored slope of zero or less comes back as 0.001.
            OverlandSurfaceSlope = reader.ReadDouble();

            ManningRoughness = reader.ReadDouble();
            // A NaN roughness read from the stream is replaced by the 0.015 default.
            ManningRoughness = !double.IsNaN(ManningRoughness) ? ManningRoughness : 0.015;
            OverlandSheetFlowTravelTime = reader.ReadDouble();
            DrainageLength = reader.ReadDouble();

            DrainVelocity = reader.ReadDouble();
            DrainTime = reader.ReadDouble();

            // Bypasses the setter so no lookup runs against tables that DoFinally rebuilds
            // afterwards; the effective flows are not refreshed from this value.
            _chosenCriticalStormDuration = reader.ReadDouble();

            CatchmentAreaMiTSSync = reader.ReadDouble();
            NetworkSlopeIsZero = reader.ReadBoolean();

            isL1MitsModified = reader.ReadBoolean();

            checkedList = DeserializeInt(reader);
        }
        public override void Deserialize(BinaryReader reader)
        {
            try
            {
                var version = reader.ReadInt32();
                // Only version 101 is read. Any other version only resets outputs, and the rest of
                // this object's data stays unread in the stream.
                if (version == 101)
                    DeserializeVer101(reader);
                else
                {
                    ResetOutput();
                }
            }
            finally
            {
                // Runs even if reading throws, so the tables are always rebuilt to match whatever
                // state was loaded.
                DoFinally();
            }

            

        }

        /// <summary>
        /// Rebuilds the three tables from current inputs. Basin volumes are estimated only when the
        /// parent has both a state and a location; otherwise the previous estimates are kept.
        /// </summary>
        public void DoFinally()
        {
            resetPreliminaryEstimatedPondVolumeList();
            if (!(string.IsNullOrEmpty(_parent.State) || string.IsNullOrEmpty(_parent.Location)))
                EstimateDetentionBasinVolume();
        }

        /// <summary>
        /// Copies this object's state into target through the shared Copy helper.
        /// </summary>
        public void CopyTo(DetPondPostDevelopment_MSMA2_Rational target)
        {
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Same helper with the roles reversed: source's state is copied into this object.
        /// </summary>
        public void CopyFrom(DetPondPostDevelopment_MSMA2_Rational source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
