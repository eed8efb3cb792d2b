/*
 * Holds one water reticulation network (observable collections of pipes, nodes and accessories,
 * plus parameters, tracing data and results) and keeps pipe invert levels tied to node ground
 * levels. Adding pipes sets their invert levels from the end nodes' ground levels minus the
 * default invert depth. A later GroundLevel change on a node recomputes the inverts of every pipe
 * end carrying that node's Mark. Saving writes six parts in a fixed order. Loading reads them back
 * with the change handlers detached and IsDeserializing set, then applies version-gated
 * corrections before reattaching the handlers.
 */
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;
using DALSARIO.Parameters.LoopWin;
using System;
using System.ComponentModel;
using System.Linq;
using INode = DALSARIO.LoopWin.Data.Entities.INode;
using PipeType = DALSARIO.LoopWin.Data.Entities.PipeType;

namespace DALSARIO.LoopWin.Data
{
    public class Project : DALSARIO.Library.Mvvm.ObservableObject, IProject, IMESSerializable, INetworkContainer<Pipe, INode>
    {
        /// <summary>
        /// Calls the parameterless constructor first, so the collections, parameters, monitors and
        /// handlers exist; the TracingData created there is then replaced by the one passed in.
        /// </summary>
        public Project(TracingData tracing)
            : this()
        {
            TracingData = tracing;
        }

        /// <summary>
        /// When true, newly added pipes keep the invert levels they arrive with instead of getting
        /// defaults from node ground levels; OnNodeChanged does not look at this flag.
        /// </summary>
        public bool ImportZDuringCADImport { get; set; }
        public string UtilityName
        {
            get { return "Water Reticulation"; }
        }

        /// <summary>
        /// Re-points title block file paths to the folder returned by ProjectFolder(), then asks
        /// TracingData to make sure its file is present.
        /// </summary>
        public void AfterOpenCorrection()
        {
            this.Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());
            TracingData.EnsureFilePresent();
        }

        public void BackupAction(string backupDir)
        {
            this.Parameters.TitleBlock.CopyToNewDir(backupDir);
        }

        public void EnsureExternalFilesPresent(string prevDir)
        {
            var current = this.ProjectFolder();
            // String.Equals here is ordinal and case-sensitive, so paths differing only in letter
            // case count as a move and trigger a copy.
            if (!String.Equals(current, prevDir))
            {
                this.Parameters.TitleBlock.CopyToNewDir(current);
            }
            TracingData.EnsureFilePresent();
        }

        public void SaveTracingFileInformation()
        {
            TracingData.SaveLayerInformation();
        }

        public Project()
        {
            Pipes = new ObservableCollectionEx<Pipe>();
            Nodes = new ObservableCollectionEx<INode>();
            Accessories = new ObservableCollectionEx<Accessory>();
            Parameters = new Parameters.Parameters();
            TracingData = new TracingData(this);
            NodeMonitor = new NodeMonitor<INode>(Nodes);
            NetworkMonitor = new NetworkMonitor<Pipe, INode>(Pipes);
            Nodes.CollectionChanged += OnNodesChanged;
            Pipes.CollectionChanged += OnPipesChanged;
        }

        /// <summary>
        /// Set by Deserialize for the whole read-and-correct phase; OnPipesChanged and
        /// OnNodeChanged return early while it is true.
        /// </summary>
        public bool IsDeserializing { get; set; }

        private void OnPipesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsDeserializing) return;

            // Example: a pipe added from a node with GroundLevel 100 and DefaultInvertDepth 1.2
            // gets StartInvertLevel 98.8. An end with no node or a NaN level leaves that invert
            // untouched, and removed pipes are ignored.
            if (e.NewItems != null && !ImportZDuringCADImport)
            {
                foreach (Pipe pipe in e.NewItems.Cast<Pipe>())
                {
                    if (pipe.From != null && !double.IsNaN(pipe.From.GroundLevel))
                    {
                        pipe.StartInvertLevel = pipe.From.GroundLevel - this.Parameters.Input.InputLimit.DefaultInvertDepth;
                    }
                    if (pipe.To != null && !double.IsNaN(pipe.To.GroundLevel))
                    {
                        pipe.EndInvertLevel = pipe.To.GroundLevel - this.Parameters.Input.InputLimit.DefaultInvertDepth;
                    }
                }
            }
        }

        private void OnNodesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Keeps one PropertyChanged subscription per node in the collection so GroundLevel
            // edits reach OnNodeChanged; removed nodes are unsubscribed.
            if (e.NewItems != null)
            {
                foreach (INode node in e.NewItems.Cast<INode>())
                {
                    node.PropertyChanged += OnNodeChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (INode node in e.OldItems.Cast<INode>())
                {
                    node.PropertyChanged -= OnNodeChanged;
                }
            }
        }

        private void OnNodeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsDeserializing) return;

            // Ends are matched by Mark rather than by reference, so every pipe end carrying the
            // same Mark is updated; a NaN ground level sets the invert to 0 instead of NaN.
            if (e.PropertyName == nameof(INode.GroundLevel))
            {
                INode node = (INode)sender;
                foreach (Pipe pipe in this.Pipes)
                {
                    if (pipe.From.Mark == node.Mark)
                    {
                        pipe.StartInvertLevel = double.IsNaN(node.GroundLevel) ? 0 : node.GroundLevel - this.Parameters.Input.InputLimit.DefaultInvertDepth;
                    }

                    if (pipe.To.Mark == node.Mark)
                    {
                        pipe.EndInvertLevel = double.IsNaN(node.GroundLevel) ? 0 : node.GroundLevel - this.Parameters.Input.InputLimit.DefaultInvertDepth;
                    }
                }
            }
        }

        public ObservableCollectionEx<Pipe> Pipes { get; }
        public ObservableCollectionEx<INode> Nodes { get; }
        public ObservableCollectionEx<Accessory> Accessories { get; }

        public Results Results
        {
            get { return this.Get<Results>(); }
            set { this.Set(value); }
        }

        IMasterParameter IProject.Parameters
        {
            get { return Parameters; }
        }

        public string ProjectVersion
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Box around node positions only; pipes and accessories add nothing. Example: nodes at
        /// (0,5) and (10,2) give origin (0,2), width 10, height 3.
        /// </summary>
        public RectangleD BoundingBox
        {
            get
            {
                double minX = Double.MaxValue;
                double minY = Double.MaxValue;
                double maxX = Double.MinValue;
                double maxY = Double.MinValue;
                foreach (INode node in Nodes)
                {
                    minX = Math.Min(minX, node.Position.X);
                    minY = Math.Min(minY, node.Position.Y);
                    maxX = Math.Max(maxX, node.Position.X);
                    maxY = Math.Max(maxY, node.Position.Y);
                }
                return new RectangleD(minX, minY, maxX - minX, maxY - minY);
            }
        }

        public Parameters.Parameters Parameters { get; }

        public string File
        {
            get { return this.Get<String>(); }
            set { this.Set(value); }
        }

        public TracingData TracingData { get; }
        public NetworkMonitor<Pipe, INode> NetworkMonitor { get; }
        public NodeMonitor<INode> NodeMonitor { get; }

        ObservableCollectionEx<Pipe> INetworkContainer<Pipe, INode>.NetworkEdges
        {
            get { return Pipes; }
        }

        ObservableCollectionEx<INode> INetworkContainer<Pipe, INode>.NetworkNodes
        {
            get { return Nodes; }
        }

        public TracingSettings TracingSettings
        {
            get { return Parameters.TracingSetting; }
        }

        /// <summary>
        /// Copies each end node's ILLegacy onto the pipe's start and end inverts; it runs only for
        /// version 1 files.
        /// </summary>
        private void MapLegacyIteration()
        {
            foreach (var pipe in Pipes)
            {
                pipe.StartInvertLevel = pipe.From.ILLegacy;
                pipe.EndInvertLevel = pipe.To.ILLegacy;
            }
        }

        /// <summary>
        /// Current format version; Deserialize receives the stored version, and
        /// DataRecoveryCorrection and SetWaterDemandInputMode branch on it.
        /// </summary>
        uint IMESSerializable.Version
        {
            get { return 6; }
        }

        IRunningNetwork INetworkContainer<Pipe, INode>.ActiveNetwork
        {
            get { return Parameters.Input.UserDefaultSetting.RunningPipe; }
        }

        /// <summary>
        /// The order must match Deserialize exactly: parameters, nodes, pipes, accessories, tracing
        /// data, results.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Parameters);
            writer.Write(Nodes);
            writer.Write(Pipes);
            writer.Write(Accessories);
            writer.Write(TracingData);
            writer.Write(Results);
        }

        /// <summary>
        /// Rebinds each pipe to the project's PipeType with the same Type name, so pipes share the
        /// parameter instances. A pipe without a diameter gets the first diameter of that type, or
        /// the default value when the list is empty.
        /// </summary>
        private void DataRecovery()
        {
            foreach (Pipe pipe in Pipes)
            {
                PipeType pType = Parameters.PipeTypes.FirstOrDefault(type => pipe.PipeType.Type == type.Type) ?? pipe.PipeType;
                pipe.PipeType = pType;
                if (pipe.Diameter == null)
                {
                    // pType is the stored type when no project type matches.
                    pipe.Diameter = pType.Diameters.FirstOrDefault();
                }
            }

        }

        /// <summary>
        /// based on previous logic
        /// </summary>
        /// <param name="version"></param>
        private void SetWaterDemandInputMode(uint version)
        {
            // For files of version 5 or older the input mode is inferred. A node whose stored
            // demand equals the demand computed from its inputs is marked calculated; any other
            // node is marked manual.
            if (version <= 5)
            {
                foreach (var node in Nodes)
                {
                    if (IsMatching(node))
                        node.IsManual = false;
                    else
                        node.IsManual = true;
                }
            }
        }


        /// <summary>
        /// Corrections are cumulative by version. A version 3 file, for example, runs DataRecovery
        /// and the blocks for 3 and 4, but not MapLegacyIteration or the hydrant flow reset.
        /// </summary>
        private void DataRecoveryCorrection(uint version)
        {
            if (version == 1)
            {
                MapLegacyIteration();
            }

            DataRecovery();     // FirstOrDefault PipeType

            // Older files get every node's HydrantFlow from the project-wide FireFlowWaterDemand.
            if (version <= 2)
            {
                foreach (var node in this.Nodes)
                {
                    node.HydrantFlow = Parameters.Analysis.FireFlowWaterDemand;
                }
            }

            if (version <= 3)
            {
                Results = null;
            }

            // Pipes whose RunningPipe is not among the project's running networks are moved to the
            // first network, which is given RunningNetworkInfo.DefaultName if unnamed; with no
            // networks nothing changes.
            if (version <= 4)
            {
                var rn = this.Parameters.Input.RunningNetworks;
                if (rn.Any())
                {
                    if (String.IsNullOrEmpty(rn.First().Name))
                        rn.First().Name = RunningNetworkInfo.DefaultName;

                    var def = rn.First();
                    foreach (var pipe in this.Pipes)
                    {
                        if (!rn.Contains(pipe.RunningPipe))
                            pipe.RunningPipe = def;
                    }
                }
            }
        }

        /// <summary>
        /// Each input's building demand is taken in LiterPerDay via ConvertTo and multiplied by its
        /// unit count; the sum is negated and divided by 86400. Example: 10 units at 440 give
        /// -4400/86400 ≈ -0.0509, which rounds to -0.05. Both sides are compared after rounding to
        /// two decimals, away from zero.
        /// </summary>
        private bool IsMatching(INode node)
        {
            var dem = node.WaterDemand;
            var calc = node.WaterDemandInputs.Sum(i => -i.NrOfUnits * i.Type.Unit.ConvertTo(WaterDemandUnit.LiterPerDay, i.Type.WaterDemand)) * (1.0 / 86400);

            return Math.Round(calc, 2, MidpointRounding.AwayFromZero) == Math.Round(dem, 2, MidpointRounding.AwayFromZero);

        }

        /// <summary>
        /// Handlers are detached and IsDeserializing is set so that filling the collections does
        /// not overwrite stored invert levels. The finally block runs the corrections and
        /// reattaches handlers even if reading throws. Nodes were added while CollectionChanged was
        /// detached, so their PropertyChanged handlers are attached here, removing first so that no
        /// node ends up with two.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            IsDeserializing = true;
            Nodes.CollectionChanged -= OnNodesChanged;
            Pipes.CollectionChanged -= OnPipesChanged;
            try
            {
                reader.ReadObject(Parameters);
                reader.ReadListIntoCollection(this.Nodes);
                reader.ReadListIntoCollection(this.Pipes);
                reader.ReadListIntoCollection(this.Accessories);
                reader.ReadObject(TracingData);
                Results = reader.ReadObject<Results>();
            }
            finally
            {
                DataRecoveryCorrection(version);
                SetWaterDemandInputMode(version);  // reconciling and update new data structures

                Nodes.CollectionChanged += OnNodesChanged;
                Pipes.CollectionChanged += OnPipesChanged;
                foreach (INode node in Nodes)
                {
                    node.PropertyChanged -= OnNodeChanged;
                    node.PropertyChanged += OnNodeChanged;
                }
                IsDeserializing = false;
            }
        }
    }
}
