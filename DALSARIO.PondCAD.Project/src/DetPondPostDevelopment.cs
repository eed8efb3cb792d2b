/*
 * Holds the post-development side of a detention pond project. It derives a time of concentration
 * (Tc) either from its own overland and drain inputs or from a drainage network result, then turns
 * the major-design inflow hydrograph into basin volume estimates per standard duration. ComputeTc
 * feeds the rounded Tc into the sub-area provider unless isL1MitsModified is set.
 * ChangeInputsBaseOnDranetNetwork sets that flag when it copies area, overland, drain and Tc
 * values out of the checked networks. EstimateDetentionBasinVolume fills BasinVolumeEstimates and
 * sets CriticalTime to the duration with the largest Vs, which MaximumBasinVolume then uses as its
 * cut-off. Serialization writes a version number, then the fields in a fixed order that the reader
 * must mirror.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

using DALSARIO.Utilities.Interface;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine;
using DALSARIO.Dranet.Data;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.PondCAD.Project
{
	/// <summary>
	/// Implements IMESCopy through CopyTo and CopyFrom at the end, both of which hand the whole
	/// object to the shared Copy.CopyObject utility.
	/// </summary>
	public sealed class DetPondPostDevelopment : BaseDetPondDevelopment, IMESCopy<DetPondPostDevelopment>
	{

        /// <summary>
        /// Backing field for CatchmentArea; its initial 10 is assigned directly, so it does not
        /// pass through the setter that pushes the area into SubAreaProvider.
        /// </summary>
        private double catchmentArea = 10;

		public DetPondPostDevelopment(IDetPondProject parent) : base(parent, true)
		{
            BasinVolumeEstimates = new Dictionary<double, DetentionBasinVolumeItem>();
            // Field and property initializers have already run, so this first ComputeTc works from
            // the defaults (path length 10, slope 2, roughness 0.011, drain length 350, velocity
            // 1), and since isL1MitsModified starts false it always computes.
            ComputeTc();
        }

        public double ComputedCriticalTime 
        {
            get{
                double criticalTc;
                // Yields the duration key whose basin estimate has the largest Vs, or 0 when no
                // estimates exist yet.
                findCriticalTcFromBasin(out criticalTc);

                return criticalTc;
            }
        }
        public bool isCriticalTcEdited
        {
            get{
                // True when CriticalTime differs from the duration with the largest Vs; after
                // ResetOutput it is -1 against a computed 0, so this stays true until the
                // estimates are rebuilt.
                return CriticalTime != ComputedCriticalTime;
            }
        }

        /// <summary>
        /// Each read recalculates both travel times and writes them into
        /// OverlandSheetFlowTravelTime and DrainTime, so merely reading this property, as
        /// IsTcEdited and ComputeTc do, overwrites values copied in from a drainage network.
        /// </summary>
        public override double TcComputed
        {
            get
            {
                // Overland sheet-flow time is driven by flow path length, surface slope and
                // Manning roughness; the slope setter keeps S above zero so this input is never
                // zero or negative.
                OverlandFTC overlandProvider = new OverlandFTC();
                PipeFTC pipeProvider = new PipeFTC();

                overlandProvider.L = OverlandFlowPathLength;
                overlandProvider.S = OverlandSurfaceSlope;
                overlandProvider.n = ManningRoughness;

                overlandProvider.Calculate();
                OverlandSheetFlowTravelTime = overlandProvider.Value;

                //Assignment of values for GUI if inputs are modified L1 and MITS
                pipeProvider.L = DrainageLength;
                pipeProvider.V = DrainVelocity;

                pipeProvider.Calculate();
                DrainTime = pipeProvider.Value;

                // The unrounded Tc is the plain sum of the two times; ComputeTc and IsTcEdited
                // round it to a standard duration through InflowHydrograph.ApproxDuration.
                return overlandProvider.Value + pipeProvider.Value;
            }
        }

        /// <summary>
        /// Commonly referred as extended rationale method result value
        /// </summary>
        public IDictionary<double, DetentionBasinVolumeItem> BasinVolumeEstimates { get; }

        /// <summary>
        /// When assigned, ChangeInputsBaseOnDranetNetwork hands the drainage project to this
        /// callback and skips all of its own copying logic.
        /// </summary>
        public Action<object> ChangeInputBaseOnDrainNetworkHandler { get; set; }

		#region Properties

        /// <summary>
        /// Backing field for OverlandSurfaceSlope; the default 2 is set without going through the
        /// clamp.
        /// </summary>
        private double S = 2;
        public double OverlandSurfaceSlope
        {
            get { return S; }
            set
            {
                if (S != value)
                {
                    S = value;

                    //Accommodate user input negative and zero slope which results in zero(0) computed tc
                    if (S <= 0)
                    {
                        // Example: setting 0 or -0.5 stores 0.001. The clamp sits inside the
                        // change check, so it only runs when the new value differs from the stored
                        // one.
                        S = 0.001;
                    }
                }
            }
        }

        /// <summary>
        /// Set when inputs come from a drainage network; while true, ComputeTc does nothing and
        /// IsTcEdited reports false, so the formula does not overwrite the network values.
        /// </summary>
        public bool isL1MitsModified { get; set; }

        public double OverlandSheetFlowTravelTime { get; set; }

        public double OverlandFlowPathLength { get; set; } = 10;
        public double ManningRoughness { get; set; } = 0.011;
		public double DrainageLength { get; set; } = 350;
		public double DrainVelocity { get; set; } = 1;
		public double DrainTime { get; set; }
		/// <summary>
		/// -1 marks that no critical duration has been chosen yet; ResetOutput puts it back to -1.
		/// </summary>
		public double CriticalTime { get; set; } = -1;

        public double CatchmentArea
        {
            get { return catchmentArea; }
            set
            {
                if(catchmentArea != value)
                {
                    catchmentArea = value;
                    // Only a real change reaches SubAreaProvider, so assigning the same area again
                    // leaves the sub-area split alone.
                    SubAreaProvider.TotalArea = catchmentArea;
                }
                
            }
        }

        public void ResetSubCatchments()
        {
            SubAreaProvider.Reset();
        }

		/// <summary>
		/// Indexes into the drainage project's OutputResult list, naming the networks
		/// ChangeInputsBaseOnDranetNetwork reads; null or empty switches network-driven input off.
		/// </summary>
		public int[] checkedList { get; set; }

        /// <summary>
        /// Only stored and serialized within this class.
        /// </summary>
        public bool NetworkSlopeIsZero { get; set; }
        #endregion Properties

        public override bool IsTcEdited
		{
			get { 
                if (!isL1MitsModified){
                // Rounds a freshly computed Tc the same way ComputeTc does and compares it with
                // the stored rounded value; any difference means the Tc was set by hand.
                double autoTcKnob = InflowHydrograph.ApproxDuration(TcComputed);
                
                return _roundedTc != autoTcKnob;

                }
                // Network-driven inputs never count as an edited Tc.
                return false;
        }
        }

        /// <summary>
        /// Finds, in output result z, the longest chain of drains ending at endNode by following
        /// start nodes upstream through getMaxLengthInterval. It returns that length divided by
        /// 1000, the mean drain velocity along the chain in averageVelocity, and the chain's start
        /// marks, farthest upstream first, in markRoute. Example: drains A to B (100), B to C (200)
        /// and D to C (150) into C give route A, B, a result of 0.3, and the two velocities' sum
        /// over 2.
        /// </summary>
        public double getMaxNodeLength(int z, string endNode, out double averageVelocity, List<string> initialMarkRoute, DALSARIO.Dranet.Data.Project draProj, out List<string> markRoute)
        {
            List<DALSARIO.Dranet.DranetEngine.Result> by = draProj.OutputResult;
            List<Node1> drainList = new List<Node1>();
            double totalVelocity = 0;
                IEnumerable<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> node = by[z].DrainList.Where(x => x.EndNode.Mark == endNode);
                if(node != null && node.Any())
                {
                    foreach(DALSARIO.Dranet.DranetEngine.DrainInfo.Drain node2 in node)
                    {
                        Node1 nodeWithLength = new Node1();

                        // A drain with an empty start mark has nothing upstream, so its own
                        // length, velocity and mark make up the whole chain.
                        if (node2.StartNode.Mark != string.Empty)
                        {
                            int count = 1;
                            List<string> initialMarkList = new List<string>();
                            nodeWithLength.totalLength = node2.Length + getMaxLengthInterval(node2.StartNode.Mark, z,out totalVelocity,1,draProj,out count, out initialMarkList);
                            nodeWithLength.totalVelocity = totalVelocity + node2.Velocity();
                            nodeWithLength.totalNodeCount = count;
                            initialMarkList.Add(node2.StartNode.Mark);
                            nodeWithLength.markRoute = initialMarkList;
                        }
                        else
                        {
                            nodeWithLength.totalLength = node2.Length;
                            nodeWithLength.totalVelocity = node2.Velocity();
                            nodeWithLength.totalNodeCount = 1;
                            List<string> initialMarkList = new List<string>();
                            initialMarkList.Add(node2.StartNode.Mark);
                            nodeWithLength.markRoute = initialMarkList;

                        }

                        drainList.Add(nodeWithLength);
                    }

                    // Ties on total length go to the first drain in DrainList order.
                    Node1 maxNode = drainList.Find(x => x.totalLength == drainList.Max(y => y.totalLength));
                    // The velocity sum is divided by the number of marks in the route, which
                    // equals the number of drains whose velocities were added.
                    averageVelocity = maxNode.totalVelocity / maxNode.markRoute.Count();
                    markRoute = maxNode.markRoute;
                    return drainList.Max(x => x.totalLength) / 1000;
                }
                // No drain ends at endNode: both outputs are zeroed or null and the length is 0.
                averageVelocity = 0;
                markRoute = null;
                return 0;
        }

        /// <summary>
        /// Recursive helper that returns the longest upstream length reaching endNode. It also
        /// gives the velocity sum along that chain in totalVelocity, its start marks in markList,
        /// and a count built from initialNodeCount plus the counts of deeper calls. A node with no
        /// incoming drain gives 0, an empty list and a count of 0.
        /// </summary>
        public double getMaxLengthInterval(string endNode,int z,out double totalVelocity,int initialNodeCount,DALSARIO.Dranet.Data.Project draProj,out int count, out List<string> markList)
        {
            List<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> nodeList = draProj.OutputResult[z].DrainList;
            double maxLength = 0;
            List<DrainData> drainList = new List<DrainData>();
            IEnumerable<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> node = nodeList.Where(x => x.EndNode.Mark == endNode);
            if(node != null)
            {
                foreach(DALSARIO.Dranet.DranetEngine.DrainInfo.Drain node2 in node)
                {
                    if(node2.StartNode.Mark != string.Empty)
                    {
                        List<string> initialMarkList = new List<string>();
                        double totalVelocity1;
                        // The deeper call's marks come first and this drain's start mark is
                        // appended after them, so the list runs from farthest upstream downward.
                        DrainData drainData = new DrainData()
                        {
                            Length = node2.Length + getMaxLengthInterval(node2.StartNode.Mark, z, out totalVelocity1,initialNodeCount,draProj,out count ,out initialMarkList),
                            velocity = node2.Velocity() + totalVelocity1,
                            nodeCount = initialNodeCount + count + 1,
                        };
                        initialMarkList.Add(node2.StartNode.Mark);
                        drainData.startNodeMark = initialMarkList;
                        drainList.Add(drainData);
                    }
                    else
                    {
                        List<string> initialMarkList = new List<string>();
                        initialMarkList.Add(node2.StartNode.Mark);
                        DrainData data = new DrainData()
                        {
                            Length = node2.Length,
                            velocity = node2.Velocity(),
                            nodeCount = initialNodeCount + 1,
                            startNodeMark = initialMarkList
                        };
                        drainList.Add(data);
                    }
                }

                if(drainList.Count != 0)
                {
                    double value = drainList.Max(x => x.Length);
                    // Ties on length go to the first drain found.
                    DrainData drainData = drainList.Find(x => x.Length == value);
                    totalVelocity = drainData.velocity;
                    count = drainData.nodeCount;
                    markList = drainData.startNodeMark;
                    return value;
                }
            }
            count = 0;
            totalVelocity = 0;
            markList = new List<string>();
            return maxLength;
        }

        /// <summary>
        /// Copies catchment, overland, drain and Tc inputs from the checked network results of a
        /// drainage project, tracing the governing flow path back from the drain with the largest
        /// concentration time.
        /// </summary>
        public void ChangeInputsBaseOnDranetNetwork(DALSARIO.Dranet.Data.Project draProj)
        {

            if (ChangeInputBaseOnDrainNetworkHandler != null)
            {
                ChangeInputBaseOnDrainNetworkHandler(draProj);
                return;
            }

			int[] checkedList = this.checkedList;

			if (checkedList != null && checkedList.Length != 0)
			{
                // Marks the inputs as network-driven so ComputeTc and IsTcEdited leave them alone.
                isL1MitsModified = true;
                List<DALSARIO.Dranet.DranetEngine.Result> by = draProj.OutputResult;
                List<double> areaHaList = new List<double>();
                List<List<DALSARIO.Dranet.Data.Drain>> drainLists = new List<List<DALSARIO.Dranet.Data.Drain>>();
                List<DALSARIO.Dranet.Data.Drain> allDrainsInSelectedNetwork = new List<DALSARIO.Dranet.Data.Drain>();
                List<double> totalPeakFlowList = new List<double>();
                // Each pass handles one checked index into OutputResult.
                for (int z = 0; z < checkedList.Length; z++)
                {
                    List<DALSARIO.Dranet.Data.Drain> tempDrainList = new List<DALSARIO.Dranet.Data.Drain>();
                    List<DALSARIO.Dranet.DranetEngine.DrainInfo.Drain> list = by[checkedList[z]].DrainList;
					List<double> currentConcentrationTime = new List<double>();
					foreach (DALSARIO.Dranet.DranetEngine.DrainInfo.Drain dr in list)
					{
                        // Each result drain is matched by Mark to its project record to read its
                        // concentration time.
                        currentConcentrationTime.Add(draProj.Drains.Record.Find(x => x.Mark == dr.Mark).CurrentConcentrationTime);

                    }

                    // Within one network, the drain with the largest concentration time supplies
                    // that network's peak flow; the peaks of all checked networks are later summed
                    // into MinorPeakFlow.
                    int criticalTcIndex = currentConcentrationTime.FindIndex(x => x == currentConcentrationTime.Max());
                    totalPeakFlowList.Add(list[criticalTcIndex].PeakFlowM3s);
					for (int i = 0; i < list.Count(); i++)
					{
						DALSARIO.Dranet.DranetEngine.DrainInfo.Drain drain = list[i];
                        DALSARIO.Dranet.Data.Drain draNetdrain = draProj.Drains.Record.Find(x => x.Mark == drain.Mark);
                        if (draNetdrain != null)
                        {
                            tempDrainList.Add(draNetdrain);
                            allDrainsInSelectedNetwork.Add(draNetdrain);
                        }

                        // Every catchment assigned to a drain of the network adds its hectares, so
                        // a drain with several catchments contributes each of them.
                        foreach(DALSARIO.Dranet.Data.Catchment c in draProj.Catchments.Record.Where(x => x.Drain == drain.Mark))
                        {
                            if(c != null)
                            {
                                areaHaList.Add(c.AreaHectares);
                            }
                        }
                    }
                    drainLists.Add(tempDrainList);
                }

                // Total area in hectares over all checked networks, stored rounded to three
                // places.
                double totalArea = areaHaList.Sum();

                // Across all checked networks, the drain with the largest concentration time
                // governs; ties go to the first one found.
                int index = allDrainsInSelectedNetwork.FindIndex(x => x.CurrentConcentrationTime == allDrainsInSelectedNetwork.Max(y => y.CurrentConcentrationTime));
                DALSARIO.Dranet.Data.Drain drain1 = allDrainsInSelectedNetwork[index];
                // Its project gets the same flow method and average velocity as the given project
                // before any of its values are read.
                drain1.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = draProj.Parameter.DraNetDesign.DrainFlowMethod;
                drain1.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = draProj.Parameter.DraNetDesign.AverageDrainVelocity;
                // The parent's minor ARI follows the largest ARI among the selected drains.
                var maxARI = allDrainsInSelectedNetwork.Max(x => x.ARI);
                if (_parent.ARIMinor != maxARI)
                    _parent.ARIMinor = maxARI;

                // An upstream drain governs drain1's Tc when it ends at drain1's from node and its
                // Tc plus drain1's drain time equals drain1's Tc exactly. With no from node or no
                // such drain, drain1 alone supplies the inputs; otherwise the else branch walks
                // the chain upstream.
                if(drain1.FromNode == string.Empty || draProj.Drains.Record.FindIndex(y => y.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == y.CurrentConcentrationTime + drain1.DrainTime) == -1)
                {
                    double k = 0;
                    double averageK = 0;
                    double maningRoughness = 0;
                    // Whatever the local names suggest, the first out value is the Manning
                    // roughness fallback, the second the flow path length and the third the slope,
                    // matching the call in the else branch. Each fallback is used only where the
                    // drain's own value is NaN.
                    drain1.GetDefaultOverlandValues(out k, out averageK, out maningRoughness);

                    double overLandFlowPathLength = double.IsNaN(drain1.L) ? averageK : drain1.L;
                    double overlandTime = drain1.OverlandTime;
                    double overLandSurfaceSlope = double.IsNaN(drain1.S) ? maningRoughness : drain1.S;
                    double lengthinMtr = drain1.LengthInM;
                    // DrainTime is multiplied by 60, so 300 m with a DrainTime of 5 gives 300 /
                    // 300 = 1.
                    double drainVelocity = drain1.LengthInM / (drain1.DrainTime * 60);
                    double manningRoughness = double.IsNaN(drain1.n) ? k : drain1.n;
                    double drainTime = drain1.DrainTime;
                    double tc = drain1.CurrentConcentrationTime;

                    // Values go through the property setters, so the area reaches SubAreaProvider
                    // and the slope is clamped above zero; RoundedTc comes straight from the
                    // network rather than from TcComputed.
                    CatchmentArea = Math.Round(totalArea, 3);
                    OverlandFlowPathLength = Math.Round(overLandFlowPathLength, 3);
                    DrainageLength = Math.Round(lengthinMtr,2);
                    ManningRoughness = manningRoughness;
                    OverlandSheetFlowTravelTime = overlandTime;
                    OverlandSurfaceSlope = Math.Round(overLandSurfaceSlope,2);
                    DrainVelocity = Math.Round(drainVelocity,2);
                    DrainTime = Math.Round(drainTime,2);
                    RoundedTc = Math.Round(tc,2);
                    MinorPeakFlow = totalPeakFlowList.Sum();

                    // Under the 2nd edition, the parent's location moves to the governing drain's
                    // location when the two differ.
                    if(draProj.Parameter.DraNetDesign.Edition == MSMA._2nd_Edition && _parent.Location != drain1.Location.Location)
                    {
                        _parent.SetLocation(drain1.Location.State, drain1.Location.Location, true);
                    }
                }
                else
                {
                    List<DALSARIO.Dranet.Data.Drain> drainList = new List<DALSARIO.Dranet.Data.Drain>();
					// Same upstream test as above; it always finds a drain here, because reaching
					// this branch requires one.
					int findNextDrainIndex = draProj.Drains.Record.FindIndex(y => y.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == y.CurrentConcentrationTime + drain1.DrainTime);
					double overlandFlowPathLength;
                    double ovLandTime;
                    double surfaceSlope;
                    double manningRoug;
                    double tc;
                    double totalDrainLength;
                    double drainVelocity;
                    double totalDrainTime;

                    // When drain1's PreviousConcentrationTime equals 5, several upstream drains
                    // may pass the Tc test, and the one with the largest DrainTime plus
                    // OverlandTime is chosen.
                    if (findNextDrainIndex != -1 &&  drain1.PreviousConcentrationTime == 5)
                    {
                        double maxPreglobal = draProj.Drains.Record.Where(x => x.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain1.DrainTime).Max(y => y.DrainTime + y.OverlandTime);
                        findNextDrainIndex = draProj.Drains.Record.FindIndex(x => x.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain1.DrainTime && maxPreglobal == (x.OverlandTime + x.DrainTime));
                    }
                    if (findNextDrainIndex != -1)
                    {
                             DALSARIO.Dranet.Data.Drain drain2 = draProj.Drains.Record[findNextDrainIndex];
                            drain2.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = draProj.Parameter.DraNetDesign.AverageDrainVelocity;
                             drain2.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = draProj.Parameter.DraNetDesign.DrainFlowMethod;
						// The list starts with the governing drain, so First() later gives its Tc
						// and Last() gives the farthest upstream drain reached.
						drainList.Add(drain1);
						// Keeps stepping upstream while a next drain exists, has a from node, and
						// the current drain's Tc equals that drain's Tc plus the current drain's
						// drain time.
						while (findNextDrainIndex != -1 && drain2.FromNode != string.Empty && drain1.CurrentConcentrationTime == drain2.CurrentConcentrationTime + drain1.DrainTime)
                            {
                                if (!drainList.Contains(drain2))
                                {
                                    drainList.Add(drain2);
                                }
                            // drain1 becomes the drain just added, and the next upstream drain is
                            // looked up from it with the same tie-break rule.
                            drain1 = drain2;
                                findNextDrainIndex = draProj.Drains.Record.FindIndex(x => x.ToNode == drain2.FromNode && drain2.CurrentConcentrationTime == x.CurrentConcentrationTime + drain2.DrainTime);
                            if (findNextDrainIndex != -1 && drain1.PreviousConcentrationTime == 5)
                                {
                                    double maxPreglobal = draProj.Drains.Record.Where(x => x.ToNode == drain2.FromNode && drain2.CurrentConcentrationTime == x.CurrentConcentrationTime + drain2.DrainTime).Max(y => y.DrainTime + y.OverlandTime);
                                    findNextDrainIndex = draProj.Drains.Record.FindIndex(x => x.ToNode == drain2.FromNode && drain2.CurrentConcentrationTime == x.CurrentConcentrationTime + drain2.DrainTime && maxPreglobal == (x.OverlandTime + x.DrainTime));
                                }
                                if (findNextDrainIndex != -1)
                                {
                                    drain2 = draProj.Drains.Record[findNextDrainIndex];
                                }
                            
                        }
                    }
                    double defaultManningRoughness = 0;
                    double defaultFlowPathLength = 0;
                    double defaultSurfaceSlope = 0;
                    // Lengths and drain times are summed over the whole chain, while overland
                    // values come only from its farthest upstream drain.
                    totalDrainLength = drainList.Sum(x => x.LengthInM);
                    drainList.Last().GetDefaultOverlandValues(out defaultManningRoughness, out defaultFlowPathLength, out defaultSurfaceSlope);

                    overlandFlowPathLength = double.IsNaN(drainList.Last().L) ? defaultFlowPathLength : drainList.Last().L;
                    ovLandTime = drainList.Last().OverlandTime;
                    surfaceSlope = double.IsNaN(drainList.Last().S) ? defaultSurfaceSlope : drainList.Last().S;
                    manningRoug = double.IsNaN(drainList.Last().n) ? defaultManningRoughness : drainList.Last().n;
                    totalDrainTime = drainList.Sum(x => x.DrainTime);
                    // Example: drains of 200 m and 150 m with drain times 2 and 3 give 350 / 300,
                    // stored as 1.17.
                    drainVelocity = totalDrainLength / (totalDrainTime * 60);
                    // Tc is the governing drain's own value, not a sum over the chain.
                    tc = drainList.First().CurrentConcentrationTime;


                    CatchmentArea = Math.Round(totalArea, 3);
                    OverlandFlowPathLength = Math.Round(overlandFlowPathLength, 3);
                    DrainageLength = Math.Round(totalDrainLength, 2);
                    ManningRoughness = manningRoug;
                    OverlandSheetFlowTravelTime = ovLandTime;
                    OverlandSurfaceSlope = Math.Round(surfaceSlope, 2);
                    DrainVelocity = Math.Round(drainVelocity, 2);
                    DrainTime = Math.Round(totalDrainTime, 2);
                    RoundedTc = Math.Round(tc, 2);
                    MinorPeakFlow = totalPeakFlowList.Sum();

                    if (draProj.Parameter.DraNetDesign.Edition == MSMA._2nd_Edition && _parent.Location != drainList.Last().Location.Location)
                    {
                        _parent.SetLocation(drainList.Last().Location.State, drainList.Last().Location.Location, true);
                    }
                }
			}
			else
			{
				// With no network checked, ComputeTc and IsTcEdited go back to the overland and
				// drain formula.
				isL1MitsModified = false;
			}

		}

        #region BASE OVERRIDE METHODS

        public override ISoilLoss GetSoilLossProvider()
		{
			return new PostdevSoilLoss();
		}

		public override void ResetOutput()
		{
            base.ResetOutput();  
			BasinVolumeEstimates.Clear();
		    // Clearing the estimates and resetting CriticalTime go together, so
		    // ComputedCriticalTime and MaximumBasinVolume see a consistent empty state.
		    CriticalTime = -1;
        }

        /// <summary>
        /// Marks both intermediate travel times as unknown; TcComputed fills them again on its next
        /// read.
        /// </summary>
        private void resetIntermediateTcValues()
        {
            OverlandSheetFlowTravelTime = double.NaN;
            DrainTime = double.NaN;
        }

        public override void ComputeTc()
		{
            // Skipped for network-driven inputs, so the RoundedTc copied from the network stays.
            // Otherwise Tc is rounded to a standard duration, pushed into the sub-area split, and
            // the parent is told its inputs changed.
            if (!isL1MitsModified)
            {
                double actualTc = TcComputed;
                _roundedTc = InflowHydrograph.ApproxDuration(actualTc);
                SubAreaProvider.Update(_roundedTc);
                _parent.ProjectProgress = ProjectStateEnum.InputChanged;
            }
			
		}
        
        /// <summary>
        /// Override that refreshes the basin volume estimates whenever the base class invokes it.
        /// </summary>
        protected override void postInflowgraphCreationProcess()
        {
            EstimateDetentionBasinVolume();             
        }

        /// <summary>
        /// Creates a basin volume estimate from actual Inflow Hydrograph
        /// </summary>
        public void EstimateDetentionBasinVolume()
        {
			var actualHydrograph = _parent.PostDev.GetHydrographForMajorDesign();
            // Gives, per standard duration, the critical inflow and its time, which become Qi and
            // tp below.
            var genMaxInflows = actualHydrograph.GetCriticalInflows2();

            // Clearing first lets Add run again without clashing with keys from an earlier run.
            BasinVolumeEstimates.Clear();
            for (int i = 0; i < InflowHydrograph.StdDurationValues.Length; i++)
            {
                double duration = InflowHydrograph.StdDurationValues[i];
                // The hydrograph indexer returns two sets of entries for the duration, one per
                // flag value. Their estimated volumes are added to give Vi, and the time of the
                // last entry of the first set becomes ti.
                var left = actualHydrograph[duration, true];
                var right = actualHydrograph[duration, false];

                var estimatedVolume = left.Sum(o => o.GetEstimatedTotalVolume()) + right.Sum(o => o.GetEstimatedTotalVolume());

                // Qo is taken from the pre-development major peak flow.
                BasinVolumeEstimates.Add(duration, new DetentionBasinVolumeItem() {
                                                                                    Vi = estimatedVolume,
                                                                                    Qi = genMaxInflows[duration].Inflow,
                                                                                    Qo = _parent.PreDev.MajorPeakFlow,
                                                                                    ti = left.Last().Time,
                                                                                    tp = genMaxInflows[duration].Time
                });

            }
            // Any hand-edited CriticalTime is replaced by the duration with the largest Vs each
            // time the estimates are rebuilt.
            CriticalTime = ComputedCriticalTime;
        }

        /// <summary>
        /// Drops a user edit by going back to the computed critical duration.
        /// </summary>
        public void resetCriticalTc()
        {
            CriticalTime = ComputedCriticalTime;
        }

        private void findCriticalTcFromBasin(out double criticalTc)
        {
            criticalTc = 0;

            List<DetentionBasinVolumeItem> criticalItems = BasinVolumeEstimates.Values.ToList();

            // Keeps the durations whose Vs equals the largest Vs; the maximum is recomputed for
            // each entry tested.
            var basinEstimate = BasinVolumeEstimates
                .Where(c => (c.Value.Vs == criticalItems.Max(o => o.Vs)))
                .Select(c => c.Key);

            // SingleOrDefault gives 0 when there are no estimates and throws if two durations
            // share the largest Vs.
            criticalTc = basinEstimate.SingleOrDefault();
        }

        /// <summary>
        /// Gets the maximum basin volume among the durations
        /// up to the critical time
        /// </summary>
        public double MaximumBasinVolume {
            get {
                // -1 means no estimates yet; 0 means no duration is at or below the critical time,
                // as when CriticalTime is still -1. Example: durations 10, 20 and 30 with Vs of
                // 100, 150 and 120 and a critical time of 20 give 150.
                if (BasinVolumeEstimates.Count == 0) return -1;
                List<double> maximumBasinVolumes = new List<double>();
                foreach (KeyValuePair<double, DetentionBasinVolumeItem> item in BasinVolumeEstimates)
                {
                    if(item.Key <= _parent.PostDev.CriticalTime)
                    {
                        maximumBasinVolumes.Add(BasinVolumeEstimates[item.Key].Vs);
                    }
                }

                if(maximumBasinVolumes.Count == 0) return 0;
                return maximumBasinVolumes.Max();
            } }

    #endregion BASE OVERRIDE METHODS

    /// <summary>
    /// Calls to this debug dump only run when the DEBUG symbol is defined; each run overwrites the
    /// file in the application's base directory with one row per duration.
    /// </summary>
    [Conditional("DEBUG")]
        void printVsMap()
        {
            using (StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "detbasinEstimation.txt")))
            {
                sw.WriteLine("Detention Basin Volume Estimation:");
                sw.WriteLine("================================================================");
                sw.WriteLine("Duration        ti   tp    Vs");
                sw.WriteLine("================================================================");
                foreach (var item in BasinVolumeEstimates)
                {
                    sw.WriteLine("{0}    {1}   {2}   {3}", item.Key, item.Value.ti, item.Value.tp, item.Value.Vs);
                }
                sw.WriteLine();
            }
        }


        #region SERIALIZATION

        public override void Serialize(BinaryWriter writer)
		{
			// The version number goes first so Deserialize can choose a reader; the fields follow
			// in a fixed order that DeserializeVer100 reads back one for one.
			int ver = 100;
			writer.Write(ver);
			base.Serialize(writer);
			writer.Write(OverlandFlowPathLength);
			writer.Write(OverlandSurfaceSlope);
			writer.Write(ManningRoughness);
			writer.Write(OverlandSheetFlowTravelTime);
			writer.Write(DrainageLength);
			writer.Write(DrainVelocity);
			writer.Write(DrainTime);
			writer.Write(CriticalTime);
            writer.Write(CatchmentArea);
            writer.Write(NetworkSlopeIsZero);
            writer.Write(isL1MitsModified);
			PondSerializerHelper.SerializeInt(writer, checkedList);
        }

		private void DeserializeVer100(BinaryReader reader)
		{
			base.Deserialize(reader);

			OverlandFlowPathLength = reader.ReadDouble();
            // Assigned through the setter, so a stored slope of zero or less comes back as 0.001.
            OverlandSurfaceSlope = reader.ReadDouble();
            ManningRoughness = reader.ReadDouble();
            // A NaN roughness in the stream is replaced by 0.015.
            ManningRoughness = double.IsNaN(ManningRoughness) ? 0.015 : ManningRoughness;
            OverlandSheetFlowTravelTime = reader.ReadDouble();
            DrainageLength = reader.ReadDouble();
            DrainVelocity = reader.ReadDouble();
            DrainTime = reader.ReadDouble();
            CriticalTime = reader.ReadDouble();
            // The setter also pushes the area into SubAreaProvider when it differs from the
            // current value.
            CatchmentArea = reader.ReadDouble();
            NetworkSlopeIsZero = reader.ReadBoolean();
            isL1MitsModified = reader.ReadBoolean();
            checkedList = PondSerializerHelper.DeserializeInt(reader);
		}

		public override void Deserialize(BinaryReader reader)
		{
			try
			{
				int version = reader.ReadInt32();
				// Any version other than 100 only clears the outputs; nothing more is read from
				// the stream, not even the base data.
				if (version != 100)
					ResetOutput();
				else
				    DeserializeVer100(reader);
			
			}
			finally
			{
				// Runs even when reading throws. If a major hydrograph exists, the estimates are
				// rebuilt, which also replaces the CriticalTime just read with the computed one.
				if (this._graphMajor != null) EstimateDetentionBasinVolume(); 
			}
		}

		#endregion SERIALIZATION

		/// <summary>
		/// Copies this instance into target through the shared utility; CopyFrom runs the same call
		/// in the other direction.
		/// </summary>
		public void CopyTo(DetPondPostDevelopment target)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondPostDevelopment>(this, target);
		}

		public void CopyFrom(DetPondPostDevelopment source)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondPostDevelopment>(source, this);
		}
    } 
}
