using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.Networks.Tests
{
    /// <summary>A manhole, as the modules' nodes are: a marked point with a ground level.</summary>
    public class Manhole : ObservableObject, INode
    {
        public Manhole() { }

        public Manhole(string mark, double x, double y)
        {
            Mark = mark;
            Position = new PointD(x, y);
        }

        public PointD Position { get => Get<PointD>(); set => Set(value); }
        /// <summary>
        /// Setting X or Y replaces the whole Position, so the change is raised for Position.
        /// </summary>
        public double X { get => Position.X; set => Position = new PointD(value, Y); }
        public double Y { get => Position.Y; set => Position = new PointD(X, value); }
        public string Mark { get => Get<string>(); set => Set(value); }
        public double Rotation => 0;
        public double GroundLevel { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// Ground level is held in metres; 15.5 m gives 15500 mm.
        /// </summary>
        public double GroundLevelMM => GroundLevel * 1000;
        public double DepthBelowInvert { get; set; }
        public NodeMarkDisplaySetting NodeMarkDisplay { get; set; } = new NodeMarkDisplaySetting();
        public IDictionary<OtherSoftwareType, long> XData { get; } = new Dictionary<OtherSoftwareType, long>();
        public override string ToString() => Mark;
    }

    /// <summary>A pipe between two manholes through its bend points, in millimetres.</summary>
    public class Pipe : ObservableObject, IEdge<Manhole>
    {
        public Pipe() { }

        public Pipe(Manhole from, Manhole to, params PointD[] bends)
        {
            From = from;
            To = to;
            IntermediatePoints = bends;
        }

        /// <summary>
        /// Points is derived from both ends and the bends, so every setter that changes them also
        /// raises Points.
        /// </summary>
        public Manhole From { get => Get<Manhole>(); set { Set(value); RaisePropertyChanged(nameof(Points)); } }
        public Manhole To { get => Get<Manhole>(); set { Set(value); RaisePropertyChanged(nameof(Points)); } }
        public IEnumerable<PointD> IntermediatePoints
        {
            // An unset value reads as empty, so Points always holds at least the two end
            // positions.
            get => Get<IEnumerable<PointD>>() ?? Enumerable.Empty<PointD>();
            set { Set(value); RaisePropertyChanged(nameof(Points)); }
        }
        public string Mark { get => Get<string>(); set => Set(value); }
        public double StartInvertLevel { get; set; }
        public double EndInvertLevel { get; set; }
        public bool IterateStartIL { get; set; }
        public bool IterateEndIL { get; set; }
        public bool IterateDimension { get; set; }
        public bool ReverseLabeling { get; set; }
        public IRunningNetwork RunningNetwork { get; set; } = new RunningNetwork { NodePrefix = "MH", EdgePrefix = "P" };

        /// <summary>
        /// For P1 in the export test this is (0,0), (10000,0), (10000,5000).
        /// </summary>
        public IEnumerable<PointD> Points => new[] { From.Position }.Concat(IntermediatePoints).Concat(new[] { To.Position }).ToList();
        /// <summary>
        /// The sum of segment lengths; for those points it is 10000 + 5000 = 15000 mm, so LengthM
        /// is 15.
        /// </summary>
        public double Length => Points.Pairwise((a, b) => a.Distance(b)).Sum();
        public double LengthM => Length / 1000;
        public List<Point3D> Shape3D => Points.Select(p => new Point3D(p.X, p.Y, 0)).ToList();
        /// <summary>
        /// Shape3D lies flat at z = 0, so the 3D length equals the plan length.
        /// </summary>
        public double Length3D => Length;
        public double Length3DM => LengthM;
        public PolygonD Shape => new PolygonD(Points.ToList());
        public PolyLineD PolyLines => new PolyLineD(Points.ToList());
        public double StartInvertLevelMM => StartInvertLevel * 1000;
        public double EndInvertLevelMM => EndInvertLevel * 1000;
        public string PartFamilyName => "Pipe";
        /// <summary>
        /// Both depths are ground level minus invert level, in metres.
        /// </summary>
        public double StartNodeDepth => From.GroundLevel - StartInvertLevel;
        public double EndNodeDepth => To.GroundLevel - EndInvertLevel;
        public IDictionary<OtherSoftwareType, long> XData { get; } = new Dictionary<OtherSoftwareType, long>();

        public Manhole StartNode => From;
        public Manhole EndNode => To;
        NodeBranchCompute.Data.INode NodeBranchCompute.Data.IBranch.StartNode => From;
        NodeBranchCompute.Data.INode NodeBranchCompute.Data.IBranch.EndNode => To;
        /// <summary>
        /// Any node other than From yields From.
        /// </summary>
        public Manhole GetNextNode(Manhole oneNode) => oneNode == From ? To : From;

        /// <summary>Swaps the ends with their levels, as the modules' pipes do.</summary>
        public void Reverse()
        {
            (From, To) = (To, From);
            (StartInvertLevel, EndInvertLevel) = (EndInvertLevel, StartInvertLevel);
            // The bends are reversed so Points follows the same path from the new start. They are
            // copied to an array so the stored sequence no longer reads from the old one.
            IntermediatePoints = IntermediatePoints.Reverse().ToArray();
            // The flag is toggled, so reversing twice restores it.
            ReverseLabeling = !ReverseLabeling;
        }

        public PointD GetNearestPointTo(PointD pt) => Points.ToList().MapPointToLineSegment(pt);

        /// <summary>
        /// These pipes get their shape only from the constructor and the setters.
        /// </summary>
        public void InsertPoint(int index, PointD position) => throw new NotSupportedException();
        public void RemovePoint(int index) => throw new NotSupportedException();
        public void MovePoint(int index, PointD destination) => throw new NotSupportedException();

        public uint Version => 1;

        /// <summary>
        /// Only the mark and the two levels are written. Deserialize must read them in this same
        /// order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(StartInvertLevel);
            writer.Write(EndInvertLevel);
        }

        /// <summary>
        /// Every version is read the same way.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            StartInvertLevel = reader.ReadDouble();
            EndInvertLevel = reader.ReadDouble();
        }

        public override string ToString() => Mark;
    }

    /// <summary>The shape data of one pipe, as the modules wrap their pipes for drawing.</summary>
    public class PipeShape : ObservableObject, IEdgeGeometryData
    {
        public IEdge Edge => null;
        public OffsetDirection OffsetDirection { get => Get<OffsetDirection>(); set => Set(value); }
        public IEnumerable<Point3D> Shape { get; set; }
        public double InnerWidth { get; set; }
        public double OuterWidth { get; set; }
        /// <summary>
        /// The wall thickness per side; widths 2 and 4 give 1.
        /// </summary>
        public double Thickness => (OuterWidth - InnerWidth) / 2;
        public double LengthM { get; set; }
        public double InverseGradient { get; set; }
        public double StartIL { get; set; }
        public IReadOnlyList<PointD> Profile { get; set; }
    }

    /// <summary>A network of manholes and pipes, as a module's project holds one.</summary>
    public class Network : INetworkContainer<Pipe, Manhole>, IEdgeFactory<Pipe, Manhole>
    {
        public Network()
        {
            // The verifications watch these monitors, so nodes and edges are added and removed
            // through the collections they wrap.
            NetworkMonitor = new NetworkMonitor<Pipe, Manhole>(NetworkEdges);
            NodeMonitor = new NodeMonitor<Manhole>(NetworkNodes);
        }

        public ObservableCollectionEx<Pipe> NetworkEdges { get; } = new ObservableCollectionEx<Pipe>();
        public ObservableCollectionEx<Manhole> NetworkNodes { get; } = new ObservableCollectionEx<Manhole>();
        public NetworkMonitor<Pipe, Manhole> NetworkMonitor { get; }
        public NodeMonitor<Manhole> NodeMonitor { get; }
        public IRunningNetwork ActiveNetwork { get; } = new RunningNetwork { NodePrefix = "MH", EdgePrefix = "P" };
        public bool ImportZDuringCADImport { get; set; }
        public string UtilityName => "Sewer";

        public Manhole Node(string mark, double x, double y)
        {
            var node = new Manhole(mark, x, y);
            NetworkNodes.Add(node);
            return node;
        }

        public Pipe Edge(string mark, Manhole from, Manhole to, params PointD[] bends)
        {
            var edge = new Pipe(from, to, bends) { Mark = mark };
            NetworkEdges.Add(edge);
            return edge;
        }

        /// <summary>
        /// Throws unless exactly one node carries the mark.
        /// </summary>
        public Manhole this[string mark] => NetworkNodes.Single(n => n.Mark == mark);

        /// <summary>
        /// Unlike Edge, this does not add the pipe to the network.
        /// </summary>
        public Pipe Create(Manhole from, Manhole to, IEnumerable<PointD> intermediates, string mark)
            => new Pipe(from, to, intermediates.ToArray()) { Mark = mark };

        /// <summary>
        /// One entry per edge, for example "P1:A&gt;B".
        /// </summary>
        public IEnumerable<string> Describe() => NetworkEdges.Select(e => $"{e.Mark}:{e.From.Mark}>{e.To.Mark}");
    }

    /// <summary>Limits on node spacing and edge length (in metres), and on the inlet-outlet angle.</summary>
    public class Limits : ObservableObject, IInputLimit, IInletOutletAngleParam
    {
        public double MinNodeSpacing { get => Get<double>(); set => Set(value); }
        public double MinLength { get => Get<double>(); set => Set(value); }
        public double MaxLength { get => Get<double>(); set => Set(value); }
        public bool BreakLengthExceedLimit { get; set; }
        public double InletOutletAngle { get => Get<double>(); set => Set(value); }
    }

    /// <summary>Records what the verifications ask it to display, by marks.</summary>
    public class Displays : IEntityDisplayFactory<Manhole>, IEntityDisplayFactory<Pipe>, IEntityDisplayFactory<IEnumerable<Pipe>>, IEntityDisplayFactory<IEnumerable<Manhole>>
    {
        /// <summary>
        /// Entries are kept in the order of the Display calls. A collection is one comma-joined
        /// entry, for example "P1,P2".
        /// </summary>
        public List<string> Shown { get; } = new List<string>();

        public IEntityDisplay Create(Manhole entity) => new Shower(() => Shown.Add(entity.Mark));
        public IEntityDisplay Create(Pipe entity) => new Shower(() => Shown.Add(entity.Mark));
        public IEntityDisplay Create(IEnumerable<Pipe> entities) => new Shower(() => Shown.Add(string.Join(",", entities.Select(e => e.Mark))));
        public IEntityDisplay Create(IEnumerable<Manhole> entities) => new Shower(() => Shown.Add(string.Join(",", entities.Select(e => e.Mark))));

        private class Shower : IEntityDisplay
        {
            private readonly Action _show;
            public Shower(Action show) => _show = show;
            public void Display(object parameter = null) => _show();
        }
    }

    public static class Wait
    {
        /// <summary>Waits up to ten seconds for a background check to come true.</summary>
        public static void Until(Func<bool> condition)
        {
            // 200 polls of 50 ms each make ten seconds. On timeout it returns without failing, so
            // the caller's assertion reports the failure.
            for (var i = 0; i < 200 && !condition(); i++)
                System.Threading.Thread.Sleep(50);
        }
    }
}
