/*
 * Models a pipe between two Nodes, From and To, with optional bends in IntermediatePoints, invert
 * levels at both ends, design iteration flags, a constraint set and force-main properties.
 * Geometry is derived on every read: Points chains From.Position, the bends and To.Position, and
 * Length, Shape, Shape3D and the nearest-point query are all computed from that chain, so they
 * follow node moves without being stored. Invert levels are kept in metres, while Shape3D works in
 * millimetres. The sewer is saved at layout version 7, and Deserialize reads a shared prefix and
 * then only the fields each older version had.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DALSARIO.Utilities.Extension;
using System.Security.Cryptography.X509Certificates;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Interface;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.SewNet.Data.PE;
using DALSARIO.SewNet.SewNetEngine.ForceMain;

namespace DALSARIO.SewNet.Data.Entities
{
    using SewerTypes = DALSARIO.SewNet.SewNetEngine.Sewer.SewerTypes;

    public class Sewer : ObservableObject, IEdge<Node>, IBranch<Node>, IPolygonShape, IPolylineShape, IBareLine2D, IMarkedEntity, IExData
    {
        public ObservableCollection<PEInput> PEInputs { get; } = new ObservableCollection<PEInput>();
        public Sewer()
        {
            // A new sewer starts as a gravity main with dimension, gradient and both invert levels
            // open to iteration. It also gets its own empty XData, constraint and running network
            // objects.
            IterateDimension = true;
            IterateGradient = true;
            SewerType = SewerTypes.Gravity;
            ForceMainPropreties = new ForceMainSewerProperties();
            XData = new Dictionary<OtherSoftwareType, long>();
            IterateStartIL = true;
            IterateEndIL = true;
            Constraint = new SewerConstraint();
            RunningNetwork = new RunningNetwork();
        }

        /// <summary>
        /// Makes the sewer run the other way while keeping its data tied to the same physical ends.
        /// It swaps the nodes, the invert levels and the start and end iterate flags, reverses the
        /// bends so that Points still runs from the new From to the new To, and toggles
        /// ReverseLabeling. Calling it twice restores the original direction.
        /// </summary>
        public void Reverse()
        {
            var tmp = From;
            var tmp2 = StartInvertLevel;
            From = To;
            To = tmp;
            StartInvertLevel = EndInvertLevel;
            EndInvertLevel = tmp2;
            // ToArray materializes the reversed sequence before it is stored.
            IntermediatePoints = IntermediatePoints.Reverse().ToArray();
            ReverseLabeling = !ReverseLabeling;

            var _iterateEndIL = IterateEndIL;
            var _iterateStartIL = IterateStartIL;
            IterateStartIL = _iterateEndIL;
            IterateEndIL = _iterateStartIL;
        }

        public RunningNetwork RunningNetwork { get => Get<RunningNetwork>(); set => Set(value); }



        public ConstraintType ConstraintType { get => Get<ConstraintType>(); set => Set(value); }

        public SewerConstraint Constraint { get => Get<SewerConstraint>(); set => Set(value); }

        DALSARIO.NodeBranchCompute.Data.INode IBranch.EndNode => EndNode;

        public string Mark { get => Get<string>(); set => Set(value); }

        public Node From { get => Get<Node>(); set => Set(value); }
        public Node To { get => Get<Node>(); set => Set(value); }

        /// <summary>
        /// An unset value reads as an empty sequence, so Points and Reverse never enumerate null.
        /// </summary>
        public IEnumerable<PointD> IntermediatePoints { get => Get<IEnumerable<PointD>>() ?? Enumerable.Empty<PointD>(); set => Set(value); }
        public double StartInvertLevel { get => Get<double>(); set => Set(value); }
        
        
        [Delegator(nameof(StartInvertLevel))]
        public double StartInvertLevelMM => StartInvertLevel * 1000;


        public bool IterateStartIL { get => Get<bool>(); set => Set(value); } // indicate if this is a gravity main that calculate by reverse calc or a force main which get invert level from pump output.

        public double EndInvertLevel { get => Get<double>(); set => Set(value); }

        [Delegator(nameof(EndInvertLevel))]
        public double EndInvertLevelMM => EndInvertLevel * 1000;


        public bool IterateEndIL { get => Get<bool>(); set => Set(value); } // indicate if this is a gravity main.

        [Delegator(nameof(From), nameof(Node.Position))]
        [Delegator(nameof(To), nameof(Node.Position))]
        [Delegator(nameof(IntermediatePoints))]
        public IEnumerable<PointD> Points
        {
            get
            {
                // Always yields at least two points, so Pairwise produces at least one segment.
                // From and To must be set, or enumeration throws at the first yield.
                yield return From.Position;
                foreach (var pt in IntermediatePoints)
                    yield return pt;
                yield return To.Position;
            }
        }

        // order has to been start and end because custom attribute [Delegator()] can not evaulate correctly over 2 nodes with sequence other than strictly from start then end
        // otherwise the number of sewer is described in data table will wrong : number of sewer wil be doubled 
        [Delegator(nameof(From), nameof(Node.GroundLevel))]
        private object GLMonitorStart { get { return null; } }

        [Delegator(nameof(To), nameof(Node.GroundLevel))]
        private object GLMonitorEnd { get { return null; } }

        public PolygonD Shape => new PolygonD(Points.ToList());

        public void InsertPoint(int index, PointD position) => EdgeHelper.InsertPoint<Node>(this, index, position);

        public void RemovePoint(int index) => EdgeHelper.RemovePoint<Node>(this, index);

        public void MovePoint(int index, PointD to) => EdgeHelper.MovePoint<Node>(this, index, to);

        [Delegator(nameof(Points))]
        [Delegator(nameof(StartInvertLevel))]
        [Delegator(nameof(EndInvertLevel))]
        public List<Point3D> Shape3D
        {
            get
            {
                var segments = Points.Pairwise().ToList();
                var totalLength = Length; // also in mm 
                // A zero length would make the slope divide by zero, so a sewer whose ends
                // coincide returns just its two end points.
                if (totalLength == 0)
                    return new List<Point3D>() { new Point3D(From.X, From.Y, StartInvertLevelMM), new Point3D(To.X, To.Y, EndInvertLevelMM) };

                // Invert level is interpolated linearly along the plan length. Example: ends at 10
                // m and 9 m (10000 and 9000 mm) with points (0,0), (3000,0), (3000,4000) give a
                // length of 7000 and a slope of -1000/7000. The bend at distance 3000 then gets
                // 10000 - 428.57 = 9571.43 mm.
                var totalILDelta = (EndInvertLevelMM - StartInvertLevelMM);
                var slope = totalILDelta / totalLength; //  in mm
                var distFromStart = 0.0; // mm
                var shape3D = new List<Point3D>();
                foreach (var oneSegment in segments)
                {
                    var start_il = StartInvertLevelMM + distFromStart * slope;
                    // Each segment adds only its start point, at the level for the distance
                    // covered so far. distFromStart advances after the add, so the first point
                    // gets StartInvertLevelMM exactly.
                    shape3D.Add(new Point3D(oneSegment.Item1, start_il));
                    distFromStart += oneSegment.Item2.Distance(oneSegment.Item1);
                }
                // The end point is added on its own with EndInvertLevelMM, so the result has one
                // entry for each point in Points.
                shape3D.Add(new Point3D(To.Position, EndInvertLevelMM));
                return shape3D;
            }
        }

        public string PartFamilyName => PipeType.Type;

        /// <summary>
        /// Dividing by 1000 gives metres when positions are in millimetres, e.g. 7000 gives 7.
        /// </summary>
        [Delegator(nameof(Length))]
        public double LengthM => Length / 1000;

        /// <summary>
        /// Length3D recomputes Shape3D on every read, and Shape3D in turn recomputes Points and
        /// Length.
        /// </summary>
        [Delegator(nameof(Length3D))]
        public double Length3DM => Length3D / 1000;

        public PointD GetNearestPointTo(PointD pt)
        {
            // Builds a LineD for each consecutive pair of points, picks the one closest to pt and
            // projects pt onto it. With no bends, this is the single From-To segment.
            var nearestSegment = Points.Pairwise((p1, p2) => new LineD(p1, p2)).MinBy(l => l.DistToLineSegment(pt));
            return nearestSegment.MapPointToLineSegment(pt);
        }

        [Delegator(nameof(Points))]
        public double Length => Points.Pairwise((p1, p2) => p1.Distance(p2)).Sum();

        [Delegator(nameof(Shape3D))]
        public double Length3D => Shape3D.Pairwise<Point3D, double>((p1, p2) => p1.Distance(p2)).Sum();  // must done this way because of the complilation error message

        public double PE { get => Get<double>(); set => Set(value); }

        public bool IsManual { get => Get<bool>(); set => Set(value); }

        public PipeType PipeType { get => Get<PipeType>(); set => Set(value); }

        public DiameterSet Diameter { get => Get<DiameterSet>(); set => Set(value); }

        public bool IterateDimension { get => Get<bool>(); set => Set(value); }

        IRunningNetwork IEdge.RunningNetwork => RunningNetwork;


        public double InverseGradient { get => Get<double>(); set => Set(value); }

        public bool IterateGradient { get => Get<bool>(); set => Set(value); } // indicates if we want to maintain gradient while iterate the network.

        public PolyLineD PolyLines => new PolyLineD(Points.ToList());

        public bool ReverseLabeling { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Depth in metres from ground at the start node down to the start invert, e.g. a ground
        /// level of 12.5 and an invert of 10.0 give 2.5.
        /// </summary>
        [Delegator(nameof(From),nameof(Node.GroundLevel))]
        [Delegator(nameof(StartInvertLevel))]
        public double StartNodeDepth => From.GroundLevel - StartInvertLevel;

        [Delegator(nameof(To),nameof(Node.GroundLevel))]
        [Delegator(nameof(EndInvertLevel))]
        public double EndNodeDepth => To.GroundLevel - EndInvertLevel;

        public SewerTypes SewerType { get => Get<SewerTypes>(); set => Set(value); }

        public ForceMainSewerProperties ForceMainPropreties { get; set; }

        uint IMESSerializable.Version => 7;

        public IDictionary<OtherSoftwareType, long> XData { get; private set; }

        /// <summary>
        /// Writes the version 7 layout. Deserialize must read these fields in exactly this order,
        /// and older layouts correspond to prefixes of this sequence.
        /// </summary>
        void IMESSerializable.Serialize (IMESSerializer writer)
        {
            if (IntermediatePoints == null)
                IntermediatePoints = new List<PointD>();

            writer.Write(Mark);
            writer.Write(From);
            writer.Write(To);
            writer.Write(PE);
            writer.Write(PEInputs);
            writer.Write(PipeType);
            writer.Write(Diameter);
            writer.Write(IterateDimension);
            writer.Write(InverseGradient);
            writer.Write(IterateGradient);
            writer.Write(ReverseLabeling);
            writer.Write(SewerType);

            LegacySerialization.Write(writer, ForceMainPropreties);

            writer.Write(XData);
            writer.Write(StartInvertLevel);
            writer.Write(IterateStartIL);
            writer.Write(EndInvertLevel);
            writer.Write(IterateEndIL);
            writer.Write(Constraint);
            writer.Write(ConstraintType);
            LegacySerialization.WriteLst(writer, IntermediatePoints.ToList());
            writer.Write(RunningNetwork);
            writer.Write(IsManual);
        }

        void IMESSerializable.Deserialize (IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            From = reader.ReadObject<Node>();
            To = reader.ReadObject<Node>();
            PE = reader.ReadDouble();
            // PEInputs has no setter, so the stored list is read into the existing collection
            // instead of replacing it.
            reader.ReadListIntoCollection(PEInputs);
            PipeType = reader.ReadObject<PipeType>();
            Diameter = reader.ReadObject<DiameterSet>();
            IterateDimension = reader.ReadBoolean();
            InverseGradient = reader.ReadDouble();
            IterateGradient = reader.ReadBoolean();
            ReverseLabeling = reader.ReadBoolean();
            SewerType = reader.ReadEnum<SewerTypes>();
            // A stored default enum value is read back as a gravity main.
            if (SewerType == default(SewerTypes))
                SewerType = SewerTypes.Gravity;

            ForceMainPropreties = LegacySerialization.Read<ForceMainSewerProperties>(reader);

            // Every layout shares the fields up to ForceMainPropreties, and a version 1 layout
            // ends there. Each later version adds one group: 2 XData, 3 the invert levels and
            // their iterate flags, 4 the constraint, 5 the bends, 6 the running network, and 7 and
            // above IsManual. Fields that are absent from the stored layout keep the values they
            // had before the call.
            switch (version)
            {
                case 1:
                    break;
                default:
                    XData = reader.ReadDictionary<OtherSoftwareType, long>();
                    if (version == 2)
                        break;
                    StartInvertLevel = reader.ReadDouble();
                    IterateStartIL = reader.ReadBoolean();
                    EndInvertLevel = reader.ReadDouble();
                    IterateEndIL = reader.ReadBoolean();
                    if (version == 3)
                        break;

                    Constraint = reader.ReadObject<SewerConstraint>();
                    ConstraintType = reader.ReadEnum<ConstraintType>();
                    if (version == 4)
                        break;

                    IntermediatePoints = LegacySerialization.ReadLst<PointD>(reader);
                    if (version == 5)
                        break;

                    RunningNetwork = reader.ReadObject<RunningNetwork>();
                    if (version == 6)
                        break;

                    IsManual = reader.ReadBoolean();

                    break;
            }

            

        }

        public Node StartNode => From;

        public Node EndNode => To;

        public Node GetNextNode(Node oneNode)
        {
            // Returns To when given From. Any other node gets From, including one that is not on
            // this sewer.
            return oneNode == From ? To : From;
        }

        DALSARIO.NodeBranchCompute.Data.INode IBranch.StartNode => StartNode;
    }
}
