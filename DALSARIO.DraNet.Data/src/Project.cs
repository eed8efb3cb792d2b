/*
 * Holds a drainage project: drains, nodes and catchments in observable collections, plus
 * parameters, tracing data and saved results. It keeps derived drain values current as those
 * collections change. Adding or removing drains, or a change reported by any of the three network
 * monitors, recomputes concentration times. Changes at a drain's start node split PrevFlowRatio
 * evenly again among the drains leaving that node. While IsDeserializing is true these updates are
 * held back; Deserialize sets the flag, reads one of several stored layouts, runs data corrections
 * in its finally block and clears the flag, which triggers one recomputation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Actions;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;
using DALSARIO.DraNet.Data.Compatibility;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.DraNet.Data
{
    public class Project : ObservableObject, IDrainProject, INetworkContainer<Drain, INode>, IDrainResults
    {
        /// <summary>
        /// Runs the default constructor first, so the TracingData built there for this project is
        /// then replaced by the one given.
        /// </summary>
        public Project(TracingData tracing) : this()
        {
            TracingData = tracing;
        }

        /// <summary>
        /// The collections exist before the drain handler is hooked and the monitors are built over
        /// them; every monitor's NetworkChanged leads to UpdateTimeConcentration.
        /// </summary>
        public Project()
        {
            Drains = new ObservableCollectionEx<Drain>();
            Nodes = new ObservableCollectionEx<INode>();
            Catchments = new ObservableCollectionEx<Catchment>();
            Parameters = new Parameters.Parameters();
            TracingData = new TracingData(this);

            Drains.CollectionChanged += this.OnDrainCollectionChanged;

            NodeMonitor = new NodeMonitor<INode>(Nodes);
            NodeMonitor.NetworkChanged += this.OnNodeNetworkChanged;

            NetworkMonitor = new NetworkMonitor<Drain, INode>(Drains);
            NetworkMonitor.NetworkChanged += this.OnDrainNetworkChanged;

            CatchmentMonitor = new PolygonNetworkMonitor<Catchment>(Catchments);
            CatchmentMonitor.NetworkChanged += this.OnCatchmentNetworkChanged;
        }

        public bool ImportZDuringCADImport { get; set; }

        public string UtilityName => "Drainage";

        private void OnNodeNetworkChanged(object sender, EventArgs e)
        {
            UpdateTimeConcentration();
        }

        private void OnCatchmentNetworkChanged(object sender, EventArgs e)
        {
            UpdateTimeConcentration();
        }

        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
        }

        public void AfterOpenCorrection()
        {
            Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());
            TracingData.EnsureFilePresent();
        }

        public void BackupAction(string backupDir)
        {
            Parameters.TitleBlock.CopyToNewDir(backupDir);
        }

        /// <summary>
        /// Title block files are copied only when the project folder differs from prevDir by
        /// ordinal comparison; the tracing file check runs either way.
        /// </summary>
        public void EnsureExternalFilesPresent(string prevDir)
        {
            var curDir = this.ProjectFolder();
            if (!String.Equals(curDir, prevDir))
            {
                Parameters.TitleBlock.CopyToNewDir(curDir);
            }

            TracingData.EnsureFilePresent();
        }


        private void OnDrainNetworkChanged(object sender, EventArgs e)
        {
            UpdateTimeConcentration();
            // A changed edge direction alters which drains leave each end node, so both nodes get
            // their flow split recomputed.
            if (e is NewEdgeDirectionEvent<INode> evt)
            {
                UpdatePrevFlowRatio(evt.FromNode);
                UpdatePrevFlowRatio(evt.ToNode);
            }
        }

        public TracingSettings TracingSettings => Parameters.TracingSetting;

        public NetworkMonitor<Drain, INode> NetworkMonitor { get; }
        public NodeMonitor<INode> NodeMonitor { get; }
        public PolygonNetworkMonitor<Catchment> CatchmentMonitor { get; }

        /// <summary>
        /// Every added drain gets this project's Parameters for its rainfall intensity and
        /// concentration time. Outside deserialization it also splits flow again at its start node.
        /// Unless Z values come from a CAD import, its start and end invert levels are set to its
        /// end nodes' ground levels, with NaN becoming 0. A removed drain splits flow again among
        /// the drains Drains holds at its start node.
        /// </summary>
        private void OnDrainCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var drain in e.NewItems.Cast<Drain>())
                {
                    drain.RainfallIntensity.Parameters = Parameters;
                    drain.ConcentrationTime.Parameters = Parameters;

                    if (!IsDeserializing)
                    {
                        UpdatePrevFlowRatio(drain.From);
                        if (!ImportZDuringCADImport)
                        {
                            drain.StartInvertLevel = double.IsNaN(drain.From.GroundLevel) ? 0d : drain.From.GroundLevel;
                            drain.EndInvertLevel = double.IsNaN(drain.To.GroundLevel) ? 0d : drain.To.GroundLevel;
                        }
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (var drain in e.OldItems.Cast<Drain>())
                {
                    if (!IsDeserializing)
                    {
                        UpdatePrevFlowRatio(drain.From);
                    }
                }
            }

            UpdateTimeConcentration();
        }

        /// <summary>
        /// Returns at once while deserializing or while any monitor reports IsUpdating; otherwise
        /// it computes over all drains and nodes, and any exception thrown by the computation is
        /// swallowed.
        /// </summary>
        public void UpdateTimeConcentration()
        {
            if (IsDeserializing) return;
            if (NodeMonitor.IsUpdating || NetworkMonitor.IsUpdating || CatchmentMonitor.IsUpdating) return;
            try
            {
                var computer = new ConcentrationTimeComputation(Drains, Nodes);
                computer.Compute();
            }
            catch
            {
                // no op
            }
        }

        /// <summary>
        /// Groups drains by their From node, keeping collection order within each list.
        /// </summary>
        private static Dictionary<INode, List<Drain>> ConstructDict(ObservableCollectionEx<Drain> Drains)
        {
            var result = new Dictionary<INode, List<Drain>>();
            foreach (var pc in Drains)
            {
                if (!result.ContainsKey(pc.From))
                    result[pc.From] = new List<Drain>();

                result[pc.From].Add(pc);
            }

            return result;
        }

        /// <summary>
        /// Gives each drain leaving startNode an equal share: three drains get 1/3 each, and a
        /// single drain gets 1. The grouping is rebuilt from all drains on every call.
        /// </summary>
        private void UpdatePrevFlowRatio(INode startNode)
        {
            var drains = GetInvolvedDrain(startNode).ToList();

            for (int i = 0; i < drains.Count; i++)
            {
                drains[i].PrevFlowRatio = 1.0 / drains.Count;
            }
        }

        private IEnumerable<Drain> GetInvolvedDrain(INode startNode)
        {
            var pcDict = ConstructDict(Drains);

            if (pcDict.ContainsKey(startNode))
                return pcDict[startNode];

            return Enumerable.Empty<Drain>();
        }

        public TracingData TracingData { get; }
        public ObservableCollectionEx<Drain> Drains { get; }
        public ObservableCollectionEx<INode> Nodes { get; }
        public ObservableCollectionEx<Catchment> Catchments { get; }
        public Parameters.Parameters Parameters { get; }

        public string ProjectVersion
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Smallest rectangle around all node positions, e.g. nodes at (2, 3) and (5, 1) give
        /// origin (2, 1), width 3 and height 2. With no nodes the start extremes remain, so width
        /// and height come out as negative infinity.
        /// </summary>
        public RectangleD BoundingBox
        {
            get
            {
                double minx = double.MaxValue;
                double miny = double.MaxValue;
                double maxx = double.MinValue;
                double maxy = double.MinValue;

                foreach (var no in Nodes)
                {
                    minx = Math.Min(minx, no.Position.X);
                    miny = Math.Min(miny, no.Position.Y);

                    maxx = Math.Max(maxx, no.Position.X);
                    maxy = Math.Max(maxy, no.Position.Y);
                }

                return new RectangleD(minx, miny, maxx - minx, maxy - miny);
            }
        }

        IMasterParameter IProject.Parameters => Parameters;

        public List<List<DrainOutput>> Result
        {
            get => Get<List<List<DrainOutput>>>();
            set => Set(value);
        }

        public string File
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// When IsDeserializing turns false, this runs the concentration time update that was
        /// skipped during loading.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(IsDeserializing))
            {
                if (!IsDeserializing)
                {
                    UpdateTimeConcentration();
                }
            }
        }

        #region IMESSerializable Support

        uint IMESSerializable.Version => 6;

        ObservableCollectionEx<Drain> INetworkContainer<Drain, INode>.NetworkEdges => Drains;
        ObservableCollectionEx<INode> INetworkContainer<Drain, INode>.NetworkNodes => Nodes;

        /// <summary>
        /// Layouts 3 and later read these back in this same order through DeserializeVer3.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Parameters);
            writer.Write(TracingData);
            writer.Write(Drains);
            writer.Write(Nodes);
            writer.Write(Catchments);
            writer.Write(Result);
        }

        /// <summary>
        /// The drain handler is unhooked while the drain list is read and is called by hand
        /// instead: a Remove event for the old drains, then an Add event for the loaded ones, so
        /// each loaded drain is tied to Parameters.
        /// </summary>
        private void DeserializeVer3(IMESDeserializer reader)
        {
            reader.ReadObject(Parameters);
            reader.ReadObject(TracingData);
            this.Drains.CollectionChanged -= this.OnDrainCollectionChanged;
            OnDrainCollectionChanged(Drains,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, Drains.ToArray()));
            reader.ReadListIntoCollection(Drains);
            OnDrainCollectionChanged(Drains,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, Drains.ToArray()));
            this.Drains.CollectionChanged += this.OnDrainCollectionChanged;
            reader.ReadListIntoCollection(Nodes);
            reader.ReadListIntoCollection(Catchments);
            var list = reader.ReadList<List<DrainOutput>>();
            Result = list?.ToList();
        }
        
        /// <summary>
        /// Versions 4 to 6 all read through here; DataCorrection handles what differs between them.
        /// </summary>
        private void DeserializeVer4(IMESDeserializer reader)
        {
            DeserializeVer3(reader);
        }

        /// <summary>
        /// Moves the legacy invert level and iterate flag from each drain's end nodes onto the
        /// drain; nodes are read after drains, so this runs only once loading is done.
        /// </summary>
        private void MapLegacyIteration()
        {
            foreach (var d in Drains)
            {
                d.StartInvertLevel = d.From.ILLegacy;
                d.IterateStartIL = d.From.IterateILLegacy;
                d.EndInvertLevel = d.To.ILLegacy;
                d.IterateEndIL = d.To.IterateILLegacy;
            }
        }

        /// <summary>
        /// Every drain gets a customised constraint converted from the project's design parameters.
        /// </summary>
        private void MapConstraints()
        {
            foreach (var d in Drains)
            {
                d.ConstraintType = ConstraintType.Customize;
                d.Constraint = ProjectConverter.Convert(Parameters.Design);
            }
        }

        /// <summary>
        /// Swaps each drain's type for the match in the parameters' type list, found by ID and part
        /// family name, and keeps the current type when none is found.
        /// </summary>
        private void DrainTypeRelinked()
        {
            foreach (var d in Drains)
            {
                DrainType replacement = Parameters.DrainTypes.FindDrainType(d.DrainType.ID, d.DrainType.PartFamilyName);
                if (replacement != null)
                {
                    d.SetDrainTypeSilent(replacement);
                }
            }
        }

        private void DrainIDCorrection()
        {
            foreach (var d in Drains)
            {
            }
        }
        private void ILNaNCorrection()
        {
            foreach (var d in Drains)
            {
                if (Double.IsNaN(d.StartInvertLevel))
                    d.StartInvertLevel = 0.0;

                if (Double.IsNaN(d.EndInvertLevel))
                    d.EndInvertLevel = 0.0;
            }
        }

        /// <summary>
        /// Runs after every load, whatever the version; result lists from version 4 or earlier are
        /// discarded.
        /// </summary>
        private void DataCorrection(uint version)
        {
            DrainIDCorrection();
            DrainTypeRelinked();
            ILNaNCorrection();
            
            if (version <= 4)
            {
                Result = null;
            }

            // Drain outputs saved in their own version 1 hold no input drain; each takes the drain
            // of its mark, as the analysis links them.
            foreach (var output in (Result ?? new List<List<DrainOutput>>()).SelectMany(r => r).Where(o => o.GetInput() == null))
            {
                output.LinkInput(Drains.FirstOrDefault(d => d.Mark == output.Mark));
            }

            // Up to version 5, an unnamed first running network gets the default name. Each drain
            // whose running network is not in the list moves onto the first network; with no
            // networks nothing changes.
            if (version <= 5)
            {
                var networks = Parameters.Input.RunningNetworks;
                if (networks.Any())
                {
                    if (string.IsNullOrEmpty(networks.First().Name))
                    {
                        networks.First().Name = RunningNetworkInfo.DefaultName;
                    }
                    foreach (var drain in Drains)
                    {
                        if (!networks.Contains(drain.RunningNetwork))
                        {
                            drain.RunningNetwork = networks.First();
                        }
                    }
                }
            }
        }

        public bool IsDeserializing 
        {
            get => Get<bool>();
            set => Set(value);
        }

        IRunningNetwork INetworkContainer<Drain, INode>.ActiveNetwork => this.Parameters.Input.UserDefaultSetting.RunningNetwork;

        /// <summary>
        /// DataCorrection and the flag reset sit in finally, so they also run after the early
        /// returns and when reading throws.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                IsDeserializing = true;
                // In layouts 1 and 2, version 2 stores Parameters first and version 1 stores it
                // after the catchments; both then map legacy node invert levels and constraints
                // onto drains.
                if (version < 3)
                {
                    if (version > 1)
                    {
                        reader.ReadObject(Parameters);
                    }
                    reader.ReadObject(TracingData);
                    this.Drains.CollectionChanged -= this.OnDrainCollectionChanged;
                    OnDrainCollectionChanged(Drains,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, Drains.ToArray()));
                    reader.ReadListIntoCollection(Drains);
                    OnDrainCollectionChanged(Drains,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, Drains.ToArray()));
                    this.Drains.CollectionChanged += this.OnDrainCollectionChanged;
                    reader.ReadListIntoCollection(Nodes);
                    reader.ReadListIntoCollection(Catchments);

                    if (version == 1)
                    {
                        reader.ReadObject(Parameters);
                    }

                    var list = reader.ReadList<List<DrainOutput>>();
                    Result = list?.ToList();

                    Result = new List<List<DrainOutput>>();
                    MapLegacyIteration();
                    MapConstraints();
                    return;
                }

                // Layout 3 skips the legacy invert mapping but still gets constraints from the
                // design parameters.
                if (version == 3)
                {
                    DeserializeVer3(reader);
                    MapConstraints();
                    return;
                }

                DeserializeVer4(reader);
            }
            finally
            {
                DataCorrection(version);
                IsDeserializing = false;
            }
        }

        #endregion
    }
}
