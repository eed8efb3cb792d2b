/*
 * Holds the post-development inputs for a time-area detention pond and derives its time of
 * concentration as the overland sheet flow time plus the drain travel time. The inputs can instead
 * be filled from the selected networks of a Dranet project. In that case the drain with the
 * largest concentration time is taken and traced upstream while its time is carried from a feeding
 * drain. Once that happens, isL1MitsModified is set, which stops ComputeTc from changing anything
 * and makes IsTcEdited report false. After an inflow hydrograph exists,
 * EstimateDetentionBasinVolume tabulates storage per standard duration. ComputedCriticalTime and
 * MaximumBasinVolume are derived from that table. The fields are saved in a version 100 binary
 * layout, and reading must follow the same order.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    #region using directives

    using System;
    using System.Linq;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Engine;
    using Engine.IDF;
    using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
    using Parameters;
    using DALSARIO.Parameters.PondCAD;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Utilities.Interface;
    using DALSARIO.Dranet.Data;
    using DALSARIO.Dranet.DranetEngine;
    #endregion


    /// <summary>
    /// Time area detention pond serialization scheme - developed condition.
    /// </summary>
    public sealed class DetPondPostDevelopment_MSMA2_TimeArea : BaseDetPondDevelopment_MSMA2_TimeArea, IMESSerialize, IMESCopy<DetPondPostDevelopment_MSMA2_TimeArea>
    {
        /// <summary>
        /// Gets or sets the critical time point for pond design.
        /// </summary>
        public double CriticalTime { get; set; } = -1;

        /// <summary>
        /// Backing field for CatchmentArea, which defaults to 10.0. Writes through the property
        /// also push the value into SubAreaProvider.
        /// </summary>
        private double catchmentArea = 10.0;

        /// <summary>
        /// Gets critical time calculated by the engine.
        /// </summary>
        public double ComputedCriticalTime
        {
            get
            {
                // This is recomputed on every read from BasinVolumeEstimates rather than cached,
                // so it gives 0 whenever the table is empty.
                double critical;
                findCriticalTcFromBasin(out critical);
                return critical;
            }
        }

        /// <summary>
        /// isCriticalTcEdited
        /// </summary>
        public bool isCriticalTcEdited
        {
            get
            {
                // After ResetOutput, CriticalTime is -1 and the empty table gives a computed value
                // of 0, so this reads true until EstimateDetentionBasinVolume or resetCriticalTc
                // runs.
                return CriticalTime != ComputedCriticalTime;
            }
        }

        /// <summary>
        /// This getter has side effects: each read overwrites OverlandSheetFlowTravelTime and
        /// DrainTime with freshly calculated values, even when the inputs came from a drainage
        /// network. It returns their unrounded sum.
        /// </summary>
        public override double TcComputed
        {
            get
            {
                var overlandFTC = new OverlandFTC();
                var pipeFTC = new PipeFTC();

                // These are the same inputs ComputeTc passes in, so both give the same components
                // for the same property values.
                overlandFTC.L = OverlandFlowPathLength;
                overlandFTC.S = OverlandSurfaceSlope;
                overlandFTC.n = ManningRoughness;
                overlandFTC.Calculate();
                OverlandSheetFlowTravelTime = overlandFTC.Value;

                pipeFTC.L = DrainageLength;
                pipeFTC.V = DrainVelocity;
                pipeFTC.Calculate();
                DrainTime = pipeFTC.Value;

                return overlandFTC.Value + pipeFTC.Value;
            }
        }

        /// <summary>
        /// Gets or sets for the handler method to update the input values based on the
        /// dranet network when reading it's project file.
        /// </summary>
        public Action<object> ChangeInputBaseOnDrainNetworkHandler { get; set; }

        /// <summary>
        /// Tabulates the volume results using the unit hydrographs.
        /// </summary>
        public Dictionary<double, DetentionBasinVolumeItem> BasinVolumeEstimates { get; }

        /// <summary>
        /// Gets or sets the overland surface slope in percent.
        /// </summary>
        public double OverlandSurfaceSlope
        {
            get
            {
                // Reads the private field S, which starts at 2.0.
                return this.S;
            }
            set
            {
                // A write with the current value is ignored. Any other value that is zero or
                // negative is replaced by 0.001, so setting 0 or -2 stores 0.001.
                if (this.S != value)
                {
                    this.S = value;
                    if (this.S <= 0)
                    {
                        this.S = 0.001;
                    }
                }
            }
        }

        /// <summary>
        /// For detection of go back to L1 elements
        /// </summary>
        public bool isL1MitsModified { get; set; }

        /// <inheritdoc />
        public override bool IsTcEdited
        {
            get
            {
                // For hand-entered inputs, this compares the _roundedTc saved by ComputeTc with
                // the value ApproxDuration gives for the current TcComputed. Reading TcComputed
                // here also refreshes the component times.
                if (!isL1MitsModified)
                {
                    var rounded = Engine.DetPond_MSMA2.InflowHydrograph.ApproxDuration(this.StdDurationGet, this.TcComputed, false);
                    return this._roundedTc != rounded;
                }
                // Network-derived inputs are never reported as edited.
                return false;
            }
        }

        /// <summary>
        /// Backing field of OverlandSurfaceSlope. The setter keeps it above zero for every value
        /// written after construction.
        /// </summary>
        private double S = 2.0;
        
        /// <summary>
        /// Gets or sets overland flow path length in check.
        /// </summary>
        public double OverlandFlowPathLength { get; set; } = 10.00;

        /// <summary>
        /// Gets or sets Manning Roughness
        /// </summary>
        public double ManningRoughness { get; set; } = 0.015;
        
        /// <summary>
        /// Gets the time of overland sheet flow T1 component.
        /// </summary>
        public double OverlandSheetFlowTravelTime { get; set; }

        /// <summary>
        /// Gets or sets drain length in network.
        /// </summary>
        public double DrainageLength { get; set; } = 350.00;

        /// <summary>
        /// Gets or sets mean round velocity in m/s
        /// </summary>
        public double DrainVelocity { get; set; } = 1.0;

        /// <summary>
        /// Gets the computed travel time through the drainage network.
        /// </summary>
        public double DrainTime { get; set; }

        /// <summary>
        /// get and set the selectedCatchment area.
        /// </summary>
        public double CatchmentArea
        {
            // Returns the stored area without consulting SubAreaProvider.
            get => this.catchmentArea;
            set
            {
                // Only a real change touches SubAreaProvider, so reassigning the same area keeps
                // any user-made subcatchment split.
                if (this.catchmentArea != value)
                {
                    this.catchmentArea = value;
                    // all subcatchment should be impervious with this range of change
                    this.SubAreaProvider.PerviousAllZero = true;
                    // the total is determined by the user
                    this.SubAreaProvider.TotalArea = this.catchmentArea;
                }
            }
        }

        /// <summary>
        /// Resets the sub catchments.
        /// </summary>
        public void ResetSubCatchments()
        {
            // subcatchment for max-tc should be all impervious
            if (!this.SubAreaProvider.PerviousAllZero)
            {
                // The user-defined flag is raised only when the all-impervious flag had to be
                // switched on here. If it was already on, UserDefined is left as it was.
                this.SubAreaProvider.PerviousAllZero = true;
                this.SubAreaProvider.UserDefined = true;
            }

            // Reset runs in both cases, after the flags are settled.
            this.SubAreaProvider.Reset();
        }

        /// <summary>
        /// array of checked list.
        /// </summary>
        public int[] checkedList { get; set; }

        /// <summary>
        /// bool if the network slpe is zero
        /// </summary>
        public bool NetworkSlopeIsZero { get; set; }

        /// <summary>
        ///  max length calculation
        /// </summary>
        /// <param name="z"></param>
        /// <param name="endNode"></param>
        /// <param name="averageVelocity"></param>
        /// <param name="initialMarkRoute"></param>
        /// <param name="draProj"></param>
        /// <param name="markRoute"></param>
        /// <returns></returns>
        public double getMaxNodeLength(int z, string endNode, out double averageVelocity, List<string> initialMarkRoute, DALSARIO.Dranet.Data.Project draProj, out List<string> markRoute)
        {
            // z selects one network tab of the Dranet output, and only that tab's drains are
            // searched.
            var outputResult = draProj.OutputResult;
            var selectedOutputTab = outputResult[z];
            var drainOutput = selectedOutputTab.DrainList;
            var nodeList = new List<Node1>();
            double velocity = 0;
            // Each drain in the tab whose end node mark equals endNode starts a candidate route,
            // and each candidate is extended upstream through getMaxLengthInterval.
            var eachEndNode = drainOutput.Where(x => x.EndNode.Mark == endNode);
            if (eachEndNode != null)
            {
                foreach (var end in eachEndNode)
                {
                    var startNodeMark = end.StartNode.Mark;
                    var start1 = new Node1();

                    if (end.StartNode.Mark != string.Empty)
                    {
                        // These initial values are overwritten through the out parameters of the
                        // recursive call.
                        int count = 1;
                        var marks = new List<string>();
                        // A route's length is this drain's length plus the longest chain ending at
                        // its start node, and its velocity is the sum of the velocities along that
                        // chain. Example: a drain of 200 whose start node is fed by one 300 drain
                        // starting at an unmarked node gives 500.
                        start1.totalLength = end.Length + getMaxLengthInterval(end.StartNode.Mark, z, out velocity, 1, draProj, out count, out marks);
                        start1.totalVelocity = velocity + end.Velocity();
                        start1.totalNodeCount = count;
                        // The route's marks run from the upstream end toward endNode. The most
                        // upstream entry is the empty mark of the unmarked start node.
                        marks.Add(end.StartNode.Mark);
                        start1.markRoute = marks;
                    }
                    else
                    {
                        // A drain starting at an unmarked node forms a one-drain route whose only
                        // mark is that empty mark.
                        start1.totalLength = end.Length;
                        start1.totalVelocity = end.Velocity();
                        start1.totalNodeCount = 1;
                        var marks = new List<string>();
                        marks.Add(end.StartNode.Mark);
                        start1.markRoute = marks;
                    }
                    nodeList.Add(start1);
                }
                // The longest route wins, and on equal lengths the first one found is kept.
                var maxNode = nodeList.Find(x => x.totalLength == nodeList.Max(y => y.totalLength));
                // The average divides the summed velocities by the number of marks on the route.
                // In the 500 example, velocities 1.2 and 0.8 over two marks give 1.0.
                averageVelocity = maxNode.totalVelocity / maxNode.markRoute.Count();
                // The winning length is returned scaled by 1/1000, so 500 becomes 0.5.
                var result = nodeList.Max(x => x.totalLength) / 1000;

                // get maxNode mark route
                markRoute = maxNode.markRoute;

                return result;
            }
            averageVelocity = 0;
            markRoute = null;
            return 0;
        }


        /// <summary>
        /// get max length interval
        /// </summary>
        /// <param name="endNode"></param>
        /// <param name="z"></param>
        /// <param name="totalVelocity"></param>
        /// <param name="count"></param>
        /// <param name="markList"></param>
        /// <param name="initialNodeCount"></param>
        /// <param name="draProj"></param>
        /// <returns></returns>
        public double getMaxLengthInterval(string endNode, int z, out double totalVelocity, int initialNodeCount, DALSARIO.Dranet.Data.Project draProj, out int count, out List<string> markList)
        {
            // This is a recursive upstream search. Each call looks at drains ending at the given
            // node and returns the longest chain found above it, together with its summed
            // velocity, node count and marks.
            var dr = draProj.OutputResult[z].DrainList;
            double breaker = 0;
            var list = new List<DrainData>();
            var eachEndNode = dr.Where(x => x.EndNode.Mark == endNode);
            if (eachEndNode != null)
            {
                foreach (var drain in eachEndNode)
                {
                    // A drain with a marked start node recurses first, so the chain length is
                    // built up from the top down as the calls return.
                    if (drain.StartNode.Mark != string.Empty)
                    {
                        var marks = new List<string>();
                        double velocity = 0;
                        var end = new DrainData();
                        end.Length = drain.Length + getMaxLengthInterval(drain.StartNode.Mark, z, out velocity, initialNodeCount, draProj, out count, out marks);
                        end.velocity = drain.Velocity() + velocity;
                        // The node count adds initialNodeCount and 1 at each level. With
                        // initialNodeCount 1, a top drain gives 2 and the drain below it gives 1 +
                        // 2 + 1 = 4.
                        end.nodeCount = initialNodeCount + count + 1;
                        // The mark is appended after recursion, so the list is ordered from the
                        // farthest upstream start node downward.
                        marks.Add(drain.StartNode.Mark);
                        end.startNodeMark = marks;
                        list.Add(end);
                    }
                    else
                    {

                        var marks = new List<string>();
                        marks.Add(drain.StartNode.Mark);
                        var end = new DrainData();
                        end.Length = drain.Length;
                        end.velocity = drain.Velocity();
                        // A drain starting at an unmarked node ends the recursion. Its only mark
                        // is that empty mark.
                        end.nodeCount = initialNodeCount + 1;
                        end.startNodeMark = marks;
                        list.Add(end);
                    }
                }
                // When no drain ends at the node, the list stays empty and the method falls
                // through to the zero results.
                if (list.Count != 0)
                {
                    var breakertrial = list.Max(x => x.Length);
                    // On equal lengths, the first drain found supplies the velocity, count and
                    // marks.
                    var result = list.Find(x => x.Length == breakertrial);
                    totalVelocity = result.velocity;
                    count = result.nodeCount;
                    markList = result.startNodeMark;

                    return breakertrial;
                }
            }
            // A node with no incoming drain contributes length 0, velocity 0, count 0 and an empty
            // mark list.
            count = 0;
            totalVelocity = 0;
            markList = new List<string>();
            return breaker;
        }

        /// <summary>
        /// Changes the inputs base on dranet network.
        /// </summary>
        /// <param name="draProj">The dranet project which is to be used for updating inputs.</param>
        public void ChangeInputsBaseOnDranetNetwork(DALSARIO.Dranet.Data.Project draProj)
        {
            // When a handler is set, all the work is handed to it. None of the fields below,
            // including isL1MitsModified, are touched in that case.
            if (ChangeInputBaseOnDrainNetworkHandler != null)
            {
                ChangeInputBaseOnDrainNetworkHandler(draProj);
                return;
            }

            var selectedNetworkIndex = checkedList;
            // With no networks checked, isL1MitsModified is cleared, so ComputeTc again calculates
            // from the hand-entered values.
            if (selectedNetworkIndex != null && selectedNetworkIndex.Length != 0)
            {
                // Setting this flag freezes ComputeTc, so the values assigned below are not
                // overwritten by a later recalculation.
                isL1MitsModified = true;
                var outputResult = draProj.OutputResult;
                var areaList = new List<double>();
                var drainListList = new List<List<Drain>>();
                var allDrainsInSelectedNetwork = new List<Drain>();
                var peakFlowList = new List<double>();

                for (var i = 0; i < selectedNetworkIndex.Length; i++)
                {
                    var selectedTab = outputResult[selectedNetworkIndex[i]];
                    var drainsInSelectedNetwork = new List<Drain>();

                    var drainOutput = selectedTab.DrainList;

                    var listOfCurrentConcentrationTime = new List<double>();
                    foreach (var x in drainOutput)
                    {
                        // Concentration times come from the project's Drains record with the same
                        // Mark, not from the output entry.
                        listOfCurrentConcentrationTime.Add(draProj.Drains.Record.Find(y => y.Mark == x.Mark).CurrentConcentrationTime);
                    }
                    // The first drain at the network's largest concentration time is chosen. Its
                    // peak flow is that network's contribution to MinorPeakFlow.
                    var indexOfMax = listOfCurrentConcentrationTime.FindIndex(x => x == listOfCurrentConcentrationTime.Max());
                    peakFlowList.Add(drainOutput[indexOfMax].PeakFlowM3s);

                    for (var j = 0; j < drainOutput.Count(); j++)
                    {
                        var drain1 = drainOutput[j];
                        var drainRef = draProj.Drains.Record.Find(x => x.Mark == drain1.Mark);
                        if (drainRef != null)
                        {
                            drainsInSelectedNetwork.Add(drainRef);
                            allDrainsInSelectedNetwork.Add(drainRef);
                        }
                        // Catchments are matched to a drain by its mark, and every matching area
                        // is collected. The total becomes CatchmentArea.
                        var result = draProj.Catchments.Record.Where(x => x.Drain == drain1.Mark);
                        foreach (var cat in result)
                        {
                            if (cat != null)
                            {
                                areaList.Add(cat.AreaHectares);
                            }
                        }
                    }
                    drainListList.Add(drainsInSelectedNetwork);
                }
                var sumOfAreas = areaList.Sum();

                // This is the governing drain: the first one, across all selected networks, with
                // the largest current concentration time.
                var index = allDrainsInSelectedNetwork.FindIndex(x => x.CurrentConcentrationTime == allDrainsInSelectedNetwork.Max(y => y.CurrentConcentrationTime));
                var drain = allDrainsInSelectedNetwork[index];

                // The project's flow method and average drain velocity are copied onto the drain's
                // own project parameters before its default overland values are read.
                drain.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = draProj.Parameter.DraNetDesign.DrainFlowMethod;
                drain.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = draProj.Parameter.DraNetDesign.AverageDrainVelocity;
                // The minor ARI of the parent is raised or lowered to the largest ARI among the
                // selected drains.
                var currentARI = allDrainsInSelectedNetwork.Max(x => x.ARI);
                if (_parent.ARIMinor != currentARI)
                {
                    _parent.ARIMinor = currentARI;
                }

                // This branch is taken when the drain has no upstream node, or when no drain
                // feeding its from-node carries the time. Example: with Tc 12.5 and DrainTime 2.5,
                // a feeder with Tc 10.0 carries it, because 10.0 + 2.5 equals 12.5 exactly, and
                // that sends control to the chain branch instead.
                if (drain.FromNode == string.Empty || draProj.Drains.Record.FindIndex(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime) == -1)
                {
                        double @break1 = 0, slope1 = 0, @break2 = 0;
                        // The first, second and third outputs serve as defaults for roughness,
                        // overland length and slope. Each is used only where the drain's own n, L
                        // or S is NaN.
                        drain.GetDefaultOverlandValues(out @break1, out slope1, out @break2);
                        var overlandFlowPathLength = double.IsNaN(drain.L) ? slope1 : drain.L;
                        var overlandSheetFlowTravelTime = drain.OverlandTime;
                        var overlandSurfaceSlope = double.IsNaN(drain.S) ? @break2 : drain.S;
                        var drainageLength = drain.LengthInM;
                        // Velocity is length divided by DrainTime times 60, so 300 over a
                        // DrainTime of 5 gives 1.0. A DrainTime of 0 gives infinity, or NaN when
                        // the length is also 0.
                        var drainVelocity = drain.LengthInM / (drain.DrainTime * 60);
                        var manningRoughness = double.IsNaN(drain.n) ? @break1 : drain.n;
                        var drainTime = drain.DrainTime;
                        var roundedTc = drain.CurrentConcentrationTime;


                    // Each value is rounded half away from zero: area to 3 places, slope, velocity
                    // and times to 2 places. For example, areas 0.5, 1.25 and 2.1254 sum to 3.8754
                    // and store 3.875. The area and slope setters still apply their own rules
                    // afterwards.
                    CatchmentArea = Math.Round(sumOfAreas, 3, MidpointRounding.AwayFromZero);
                    OverlandFlowPathLength = Math.Round(overlandFlowPathLength, 3, MidpointRounding.AwayFromZero);
                    DrainageLength = Math.Round(drainageLength, 2, MidpointRounding.AwayFromZero);
                    ManningRoughness = manningRoughness;
                    OverlandSheetFlowTravelTime = overlandSheetFlowTravelTime;
                    OverlandSurfaceSlope = Math.Round(overlandSurfaceSlope, 2, MidpointRounding.AwayFromZero);
                    DrainVelocity = Math.Round(drainVelocity, 2, MidpointRounding.AwayFromZero);
                    DrainTime = Math.Round(drainTime, 2, MidpointRounding.AwayFromZero);
                    // RoundedTc takes the drain's concentration time directly rather than going
                    // through ApproxDuration.
                    RoundedTc = Math.Round(roundedTc, 2, MidpointRounding.AwayFromZero);
                    // Peak flows of all selected networks are summed, so 0.8 and 1.1 give 1.9.
                    MinorPeakFlow = peakFlowList.Sum();
                    // The parent's location follows the drain's location only for first-edition
                    // designs, and only when it differs.
                    if (draProj.Parameter.DraNetDesign.Edition == MSMA._1st_Edition && _parent.Location != drain.Location2.Location)
                    {
                        _parent.SetLocation(drain.Location2.State, drain.Location2.Location);
                    }
                }
                else
                {
                    // The list is built from the governing drain upstream, so First is the
                    // downstream end and Last is the most upstream drain reached.
                    var drainlistWithPreconTime = new List<Drain>();
                    var idxDrainWithSameToNode = draProj.Drains.Record.FindIndex(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime);
                    // When the drain's PreviousConcentrationTime is exactly 5.0, the feeder chosen
                    // among the qualifying ones is the one with the largest OverlandTime plus
                    // DrainTime, not simply the first.
                    if (idxDrainWithSameToNode != -1 && drain.PreviousConcentrationTime == 5.0)
                    {
                        var maxPreTc = draProj.Drains.Record.Where(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime)
                                                           .Max(x => x.OverlandTime + x.DrainTime);
                        idxDrainWithSameToNode = draProj.Drains.Record.FindIndex(x => x.ToNode == drain.FromNode && drain.CurrentConcentrationTime == x.CurrentConcentrationTime + drain.DrainTime
                                                                                                                  && maxPreTc == x.OverlandTime + x.DrainTime);
                    }
                    if (idxDrainWithSameToNode != -1)
                    {
                        var drain1 = draProj.Drains.Record[idxDrainWithSameToNode];
                        drain1.ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity = draProj.Parameter.DraNetDesign.AverageDrainVelocity;
                        drain1.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod = draProj.Parameter.DraNetDesign.DrainFlowMethod;
                        // The governing drain goes in first.
                        drainlistWithPreconTime.Add(drain);
                        // The walk continues while a feeder was found, the feeder has an upstream
                        // node, and the feeder's time plus the current drain's DrainTime equals
                        // the current drain's time.
                        while (idxDrainWithSameToNode != -1 && drain1.FromNode != string.Empty && drain.CurrentConcentrationTime == (drain1.CurrentConcentrationTime + drain.DrainTime))
                        {
                            if(!drainlistWithPreconTime.Contains(drain1))
                            {
                                drainlistWithPreconTime.Add(drain1);
                            }
                            
                            // The current drain moves up one step, so the next test and search are
                            // made against the feeder just reached.
                            drain = drain1;
                            idxDrainWithSameToNode = draProj.Drains.Record.FindIndex(x => x.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain1.DrainTime);
                            if (idxDrainWithSameToNode != -1 && drain.PreviousConcentrationTime == 5.0)
                            {
                                var maxPreTc = draProj.Drains.Record.Where(x => x.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain1.DrainTime)
                                                                   .Max(x => x.OverlandTime + x.DrainTime);
                                idxDrainWithSameToNode = draProj.Drains.Record.FindIndex(x => x.ToNode == drain1.FromNode && drain1.CurrentConcentrationTime == x.CurrentConcentrationTime + drain1.DrainTime
                                                                                                                          && maxPreTc == x.OverlandTime + x.DrainTime);
                            }
                            // When no further feeder exists, drain1 stays equal to the current
                            // drain and the loop ends on the index test.
                            if (idxDrainWithSameToNode != -1)
                            {
                                drain1 = draProj.Drains.Record[idxDrainWithSameToNode];
                            }
                        }
                        // This adds the last drain reached when the loop stopped before listing
                        // it, for example because its FromNode is empty.
                        if (!drainlistWithPreconTime.Contains(drain1))
                        {
                            drainlistWithPreconTime.Add(drain1);
                        }
                    }

                    double defaultRoughness = 0, defaultLength = 0, defaultSlope = 0;
                    // Length and drain time are summed along the chain, while the overland values
                    // come from the most upstream drain. Example: lengths 120 and 180 with times 2
                    // and 3 give 300, a time of 5 and a velocity of 1.0.
                    var drainageLength = drainlistWithPreconTime.Sum(x => x.LengthInM);
                    drainlistWithPreconTime.Last().GetDefaultOverlandValues(out defaultRoughness, out defaultLength, out defaultSlope);
                    var overlandFlowPathLength = double.IsNaN(drainlistWithPreconTime.Last().L) ? defaultLength : drainlistWithPreconTime.Last().L;
                    var overlandSheetFlowTravelTime = drainlistWithPreconTime.Last().OverlandTime;
                    var overlandSurfaceSlope = double.IsNaN(drainlistWithPreconTime.Last().S) ? defaultSlope : drainlistWithPreconTime.Last().S;
                    var manningRoughness1 = double.IsNaN(drainlistWithPreconTime.Last().n) ? defaultRoughness : drainlistWithPreconTime.Last().n;
                    var drainVelocity = drainageLength / (drainlistWithPreconTime.Sum(x => x.DrainTime) * 60);
                    var drainTime = drainlistWithPreconTime.Sum(x => x.DrainTime);
                    // The design Tc is still the governing downstream drain's concentration time.
                    var roundedTc = drainlistWithPreconTime.First().CurrentConcentrationTime;

                    CatchmentArea = Math.Round(sumOfAreas, 3, MidpointRounding.AwayFromZero);
                    OverlandFlowPathLength = Math.Round(overlandFlowPathLength, 3, MidpointRounding.AwayFromZero);
                    DrainageLength = Math.Round(drainageLength, 2, MidpointRounding.AwayFromZero);
                    ManningRoughness = manningRoughness1;
                    OverlandSheetFlowTravelTime = overlandSheetFlowTravelTime;
                    OverlandSurfaceSlope = Math.Round(overlandSurfaceSlope, 2, MidpointRounding.AwayFromZero);
                    DrainVelocity = Math.Round(drainVelocity, 2, MidpointRounding.AwayFromZero);
                    DrainTime = Math.Round(drainTime, 2, MidpointRounding.AwayFromZero);
                    RoundedTc = Math.Round(roundedTc, 2, MidpointRounding.AwayFromZero);
                    MinorPeakFlow = peakFlowList.Sum();
                    // In this branch, the location is taken from the most upstream drain of the
                    // chain.
                    if (draProj.Parameter.DraNetDesign.Edition == MSMA._1st_Edition && _parent.Location != drainlistWithPreconTime.Last().Location2.Location)
                    {
                        _parent.SetLocation(drainlistWithPreconTime.Last().Location2.State, drainlistWithPreconTime.Last().Location2.Location);
                    }
                }
            }
            else
                isL1MitsModified = false;
        }

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DetPondPostDevelopment_MSMA2_TimeArea"/> class.
        /// </summary>
        /// <param name="parent">The parent pond project.</param>
        public DetPondPostDevelopment_MSMA2_TimeArea(IDetPondProject_MSMA2_TimeArea parent)
            : base(parent, true)
        {
            // The table must exist before anything reads ComputedCriticalTime. ComputeTc runs here
            // because a new instance starts with isL1MitsModified false.
            this.BasinVolumeEstimates = new Dictionary<double, DetentionBasinVolumeItem>();
            this.ComputeTc();
            // This is set after ComputeTc, so the Tc calculation runs before the flag is on.
            this.IncludeCCF = true;
        }

        #endregion

        /// <inheritdoc />
        public override ISoilLoss GetSoilLossProvider()
        {
            // A fresh post-development soil loss provider is returned on each call.
            return new PostdevSoilLoss();
        }

        private void resetIntermediateTcValues()
        {
            // Component times are marked NaN, meaning not yet calculated, only for hand-entered
            // inputs. Network-derived values are kept.
            if (!isL1MitsModified)
            {
                this.OverlandSheetFlowTravelTime = double.NaN;
                this.DrainTime = double.NaN;
            }
        }

        /// <inheritdoc />
        public override void ResetOutput()
        {
            base.ResetOutput();
            this.BasinVolumeEstimates.Clear();
            // -1 is the marker for an unset critical time. Deserialize checks for it before
            // restoring a saved value.
            this.CriticalTime = -1;
        }

        /// <inheritdoc />
        public override void ComputeTc()
        {
            // With network-derived inputs, this does nothing, so those values and RoundedTc stay
            // as assigned.
            if (!isL1MitsModified)
            {
                var overlandFTC = new OverlandFTC();
                var pipeFTC = new PipeFTC();

                overlandFTC.L = this.OverlandFlowPathLength;
                overlandFTC.S = this.OverlandSurfaceSlope;
                overlandFTC.n = this.ManningRoughness;
                overlandFTC.Calculate();
                this.OverlandSheetFlowTravelTime = overlandFTC.Value;

                pipeFTC.L = this.DrainageLength;
                pipeFTC.V = this.DrainVelocity;
                pipeFTC.Calculate();
                this.DrainTime = pipeFTC.Value;

                // TcComputed recalculates the same two components before the sum is passed to
                // ApproxDuration. That result becomes the value IsTcEdited later compares against.
                this._roundedTc = Engine.DetPond_MSMA2.InflowHydrograph.ApproxDuration(this.StdDurationGet, this.TcComputed, false);
                // The subcatchment provider is refreshed for the new rounded Tc, and the parent is
                // flagged as having changed input.
                this.SubAreaProvider.Update(this.StdDurationGet, this._roundedTc);
                _parent.ProjectProgress = ProjectStateEnum.InputChanged;
            }
        }

        /// <inheritdoc />
        protected override void postInflowgraphCreationProcess()
        {
            // Volumes are estimated here because they need the inflow hydrographs that have just
            // been created.
            this.EstimateDetentionBasinVolume();
        }

        /// <summary>
        /// Estimates the detention basin volume.
        /// </summary>
        public void EstimateDetentionBasinVolume()
        {
            // The hydrographs and their critical inflows come from the parent's post-development
            // object.
            var hydrographs = this._parent.PostDev.GetHydrographForMajorDesign();
            var maxInflowMap = hydrographs.GetCriticalInflows2();

            this.BasinVolumeEstimates.Clear();
            for (var x = 0; x < this.StdDurationGet.StdDurationValues.Length; x++)
            {
                var duration = this.StdDurationGet.StdDurationValues[x];
                // For each standard duration, two hydrograph sets are read through the boolean
                // index. Vi is the total of their estimated volumes.
                var rinf = hydrographs[duration, true];
                var rfin = hydrographs[duration, false];

                var sumVi = rfin.Sum(o => o.GetEstimatedTotalVolume()) + rinf.Sum(o => o.GetEstimatedTotalVolume());
                // Add throws if StdDurationValues repeats a duration, so the durations must be
                // distinct.
                this.BasinVolumeEstimates.Add(duration, new DetentionBasinVolumeItem()
                {
                    Vi = sumVi,
                    Qi = maxInflowMap[duration].Inflow,
                    Qo = this._parent.PreDev.MajorPeakFlow,
                    ti = rinf.Last().Time,
                    tp = maxInflowMap[duration].Time,
                    RationalMethod = false
                });
            }

            // Any critical time entered by the user is replaced by the duration with the largest
            // storage. Deserialize relies on restoring its saved value after this call.
            this.CriticalTime = this.ComputedCriticalTime;
        }

        /// <summary>
        /// Resets the critical tc.
        /// </summary>
        public void resetCriticalTc()
        {
            // This discards a user-edited critical time in favour of the one derived from the
            // current table.
            this.CriticalTime = this.ComputedCriticalTime;
        }

        private void findCriticalTcFromBasin(out double criticalTc)
        {
            criticalTc = 0.0;
            // The item list is used to find the largest Vs, and the dictionary supplies the
            // duration key that belongs to it.
            var criticalItems = this.BasinVolumeEstimates.Values.ToList();
            // The critical duration is the one with the largest storage Vs. If no estimates exist,
            // this gives 0. If two durations share the maximum, the first one is taken.
            var results = (from c in this.BasinVolumeEstimates
                           where c.Value.Vs == criticalItems.Max(o => o.Vs)
                           select c.Key);
            criticalTc = results.FirstOrDefault();
        }

        /// <summary>
        /// Gets maximum basin volumes recorded in estimation.
        /// </summary>
        public double MaximumBasinVolume
        {
            get
            {
                // -1 means no estimate has been made yet, which callers can tell apart from a real
                // volume.
                if (this.BasinVolumeEstimates.Count == 0)
                {
                    return -1;
                }

                var vss = new List<double>();
                foreach (var item in this.BasinVolumeEstimates)
                {
                    // Only durations up to the parent's post-development critical time are
                    // considered. Example: Vs of 100, 140 and 120 at 10, 15 and 30 with a critical
                    // time of 15 gives 140.
                    if (item.Key <= this._parent.PostDev.CriticalTime)
                    {
                        vss.Add(this.BasinVolumeEstimates[item.Key].Vs);
                    }
                }

                if (vss.Count == 0)
                {
                    // A critical time below every duration, such as the -1 marker, gives 0 rather
                    // than -1.
                    return 0.0;
                }

                return vss.Max();
            }
        }
        
        /// <summary>
        /// Calls to this are dropped from builds without the DEBUG symbol. When it runs, it
        /// overwrites the text file in the application's base directory with one row per duration.
        /// </summary>
        [Conditional("DEBUG")]
        private void printVsMap()
        {
            using (StreamWriter sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "detbasinEstimation.txt")))
            {
                sw.WriteLine("Detention Basin Volume Estimation:");
                sw.WriteLine("================================================================");
                sw.WriteLine("Duration        ti   tp    Vs");
                sw.WriteLine("================================================================");
                foreach (var item in this.BasinVolumeEstimates)
                {
                    sw.WriteLine("{0}    {1}   {2}   {3}", item.Key, item.Value.ti, item.Value.tp, item.Value.Vs);
                }
                sw.WriteLine();
            }
        }

        /// <summary>
        /// Serializes critical properties
        /// </summary>
        /// <param name="writer">BinaryWriter instance</param>
        public override void Serialize(BinaryWriter writer)
        {
            // The version number is written before the base data, and Deserialize reads it back
            // first.
            var ver = 100;
            writer.Write(ver);
            base.Serialize(writer);

            // The field order here must match DeserializeVer100 exactly. The checked network
            // indices come last.
            writer.Write(this.OverlandFlowPathLength);
            writer.Write(this.OverlandSurfaceSlope);
            writer.Write(this.ManningRoughness);
            writer.Write(this.OverlandSheetFlowTravelTime);
            writer.Write(this.DrainageLength);
            writer.Write(this.DrainVelocity);
            writer.Write(this.DrainTime);
            writer.Write(this.CriticalTime);
            writer.Write(this.CatchmentArea);
            writer.Write(this.NetworkSlopeIsZero);
            writer.Write(this.isL1MitsModified);
            PondSerializerHelper.SerializeInt(writer, this.checkedList);
        }

        private void DeserializeVer100(BinaryReader reader)
        {
            // The base data comes next, mirroring Serialize.
            base.Deserialize(reader);
            this.OverlandFlowPathLength = reader.ReadDouble();
            // Reading goes through the setter, so a stored slope of zero or less comes back as
            // 0.001.
            this.OverlandSurfaceSlope = reader.ReadDouble();
            this.ManningRoughness = reader.ReadDouble();
            // A NaN roughness is replaced by the 0.015 default.
            this.ManningRoughness = !Double.IsNaN(ManningRoughness) ? ManningRoughness : 0.015;
            this.OverlandSheetFlowTravelTime = reader.ReadDouble();
            this.DrainageLength = reader.ReadDouble();
            this.DrainVelocity = reader.ReadDouble();
            this.DrainTime = reader.ReadDouble();
            this.CriticalTime = reader.ReadDouble();
            // A changed area goes through the setter, which also resets the subcatchment provider.
            this.CatchmentArea = reader.ReadDouble();
            this.NetworkSlopeIsZero = reader.ReadBoolean();
            // Restoring this flag decides whether later ComputeTc calls recalculate or keep the
            // loaded values.
            this.isL1MitsModified = reader.ReadBoolean();
            this.checkedList = PondSerializerHelper.DeserializeInt(reader);
        }

        /// <summary>
        /// Deserializes critical properties
        /// </summary>
        /// <param name="reader">BinaryReader instance</param>
        public override void Deserialize(BinaryReader reader)
        {
            try
            {
                // Only version 100 is read. Any other version resets the output and reads nothing
                // further.
                var ver = reader.ReadInt32();
                if (ver == 100)
                {
                    this.DeserializeVer100(reader);
                }
                else
                {
                    this.ResetOutput();
                }
            }
            finally
            {
                // This runs even if reading throws. When a major hydrograph exists, the volumes
                // are rebuilt from it.
                if (this._graphMajor != null)
                {
                    // The saved value is kept because the estimate overwrites CriticalTime.
                    // Example: saved 30 and computed 60 ends at 30, so isCriticalTcEdited reads
                    // true.
                    var savedCriticalTime = this.CriticalTime;
                    this.EstimateDetentionBasinVolume();
                    if (savedCriticalTime != -1)
                    {
                        this.CriticalTime = savedCriticalTime;
                    }
                }
            }
        }

        /// <summary>
        /// Copies this instance to target.
        /// </summary>
        /// <param name="target">The target.</param>
        public void CopyTo(DetPondPostDevelopment_MSMA2_TimeArea target)
        {
            // Copying is delegated to Copy.CopyObject, with this instance as the source.
            Copy.CopyObject(this, target);
        }

        /// <summary>
        /// Copies to this instance from source.
        /// </summary>
        /// <param name="source">The source.</param>
        public void CopyFrom(DetPondPostDevelopment_MSMA2_TimeArea source)
        {
            // Copy.CopyObject is called with the roles reversed, so this instance is the target.
            Copy.CopyObject(source, this);
        }
    }
}
