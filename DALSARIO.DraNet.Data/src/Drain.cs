/*
 * Models a drainage edge between two nodes, with optional bend points, invert levels at each end,
 * a drain type and cross-section, catchments and design constraints, mostly held as observable
 * properties. Geometry is derived on demand: Points yields From's position, then any bend points,
 * then To's position, and Length, Shape3D, Length3D and VolumeM are all computed from that
 * sequence. Delegator attributes name the properties each derived value depends on. Serialize
 * writes fields in a fixed order at version 11, and Deserialize reads the same order but returns
 * early for older versions, leaving the constructor defaults in place. The constraint classes nest
 * under DrainConstraint, and each one writes and reads its own versioned fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Parameters;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// The explicitly implemented IBranch and IEdge members further down map those interfaces onto
    /// the public From, To and RunningNetwork members.
    /// </summary>
    public class Drain : 
        ObservableObject, 
        IEdge<INode>,
        IPolygonShape, 
        IBareLine2D, 
        IMarkedEntity,
        IExData,
        IMESSerializable
       
    {
        /// <summary>
        /// Each catchment's OverlandFlow feeds GetMaxOverlandFlow, and through it the computed
        /// OverlandFlowTime.
        /// </summary>
        public ObservableCollection<Catchment> Catchments { get;} = new ObservableCollection<Catchment>();


        /// <summary>
        /// Sets the defaults used for new drains and kept by older files: every Iterate flag is
        /// true, PrevFlowRatio is 1, and constraints follow the global settings. RainfallIntensity
        /// and ConcentrationTime are get-only, so the instances created here stay for the drain's
        /// lifetime.
        /// </summary>
        public Drain()
        {
            IterateDimension = true;
            IterateGradient = true;
            ConcentrationTime = new ConcentrationTime(this); 
            RainfallIntensity = new RainfallIntensity(this);
            PrevFlowRatio = 1;
            XData = new Dictionary<OtherSoftwareType, long>();
            IterateStartIL = true;
            IterateEndIL = true;
            Constraint = new DrainConstraint();
            ConstraintType = ConstraintType.UseGlobal;
            RunningNetwork = new RunningNetwork();
        }

        /// <summary>
        /// Swaps the two ends together with their invert levels and Iterate flags, so each level
        /// stays with its physical end. The bend points are reversed so Points still runs from From
        /// to To, and a null bend list stays null.
        /// </summary>
        public void Reverse()
        {
            var tempNode = From;
            var tempIL = StartInvertLevel;
            From = To;
            To = tempNode;
            StartInvertLevel = EndInvertLevel;
            EndInvertLevel = tempIL;
            IntermediatePoints = IntermediatePoints?.Reverse().ToArray();
            ReverseLabeling = !ReverseLabeling;
            var iterOne = IterateEndIL;
            var iterTwo = IterateStartIL;
            IterateStartIL = iterOne;
            IterateEndIL = iterTwo;
        }

        public RunningNetwork RunningNetwork
        {
            get => Get<RunningNetwork>();
            set => Set(value);
        }

        /// <summary>
        /// Multiplies the cross-section area by the 3D length in metres, then divides by 1,000,000.
        /// </summary>
        public double VolumeM => Dimension.CrossSectionArea * Length3DM / 1000000.0;
        public PolygonD Shape => new PolygonD(Points.ToList());


        public void InsertPoint(int index, PointD position)
        {
            EdgeHelper.InsertPoint<INode>(this, index, position);
        }

        public void RemovePoint(int index)
        {
           EdgeHelper.RemovePoint<INode>(this, index);
        }

        public void MovePoint(int index, PointD to)
        {
           EdgeHelper.MovePoint<INode>(this, index, to);
        }


        public ConstraintType ConstraintType
        {
            get => Get<ConstraintType>();
            set => Set(value);
        }

        public DrainConstraint Constraint
        {
            get => Get<DrainConstraint>();
            set => Set(value);
        }

        public double PrevFlowRatio
        {
            get => Get<double>();
            set => Set(value);
        }

        NodeBranchCompute.Data.INode IBranch.EndNode => EndNode;

        public string Mark
        {
            get => Get<string>();
            set => Set(value);
        }

        public INode From
        {
            get => Get<INode>();
            set => Set(value);
        }

        public INode To
        {
            get => Get<INode>();
            set => Set(value);
        }

        /// <summary>
        /// These two private properties only carry Delegator attributes that point at the
        /// GroundLevel of From and To.
        /// </summary>
        [Delegator(nameof(From), "GroundLevel")]
        private object GLMonitorStart { get; }

        [Delegator(nameof(To), "GroundLevel")]
        private object GLMonitorEnd { get; }

        public IEnumerable<PointD> IntermediatePoints
        {
            get => Get<IEnumerable<PointD>>();
            set => Set(value);
        }


        [Delegator(nameof(From), "Position")]
        [Delegator(nameof(To), "Position")]
        [Delegator(nameof(IntermediatePoints))]
        public IEnumerable<PointD> Points
        {
            // This is an iterator, so it is re-evaluated on every enumeration, and it dereferences
            // From and To, which must both be set. A null bend list counts as empty, so a straight
            // drain yields exactly two points.
            get
            {
                yield return new PointD(From.X, From.Y);

                foreach (var p in IntermediatePoints ?? new List<PointD>())
                {
                    yield return p;
                }

                yield return new PointD(To.X,To.Y);
            }
        }

        public double StartInvertLevel
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Converts by multiplying by 1000, so a level of 12.5 gives 12500.
        /// </summary>
        [Delegator(nameof(StartInvertLevel))]
        public double StartInvertLevelMM => StartInvertLevel * 1000.0;

        public bool IterateStartIL
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double EndInvertLevel
        {
            get => Get<double>();
            set => Set(value);
        }

        [Delegator(nameof(EndInvertLevel))]
        public double EndInvertLevelMM => EndInvertLevel * 1000.0;

        public bool IterateEndIL
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The result is positive when the invert lies below the node's ground level. For example,
        /// ground 15.0 and invert 12.5 give a depth of 2.5.
        /// </summary>
        [Delegator(nameof(From), "GroundLevel")]
        [Delegator(nameof(StartInvertLevel))]
        public double StartNodeDepth => From.GroundLevel - StartInvertLevel;

        [Delegator(nameof(To), "GroundLevel")]
        [Delegator(nameof(EndInvertLevel))]
        public double EndNodeDepth => To.GroundLevel - EndInvertLevel;

        [Delegator(nameof(Points))]
        [Delegator(nameof(StartInvertLevel))]
        [Delegator(nameof(EndInvertLevel))]
        public List<Point3D> Shape3D
        {
            // Gives each vertex an elevation that varies linearly with plan distance along the
            // polyline. Example: levels 10 and 9 become 10000 and 9000; with points (0,0),
            // (3000,0) and (3000,4000), the length is 7000 and the gradient is -1000/7000, so the
            // bend point gets about 9571.43 and the end gets 9000.
            get
            {
                var lstPairs = Points.Pairwise().ToList();
                var linelength = Length;
                // A zero plan length would make the gradient divide by zero, so this returns just
                // the two end points with their levels.
                if (linelength == 0)
                {
                    return new List<Point3D>{new Point3D(From.X, From.Y, StartInvertLevelMM), new Point3D(To.X, To.Y, EndInvertLevelMM) };
                }
                var gradient = (EndInvertLevelMM - StartInvertLevelMM) / linelength;
                var prevLength = 0.0;
                var retVal = new List<Point3D>();
                
                // Each pair adds its first point, which covers every vertex except the last one.
                // The last vertex is added after the loop with EndInvertLevelMM exactly, so the
                // end level carries no accumulated rounding.
                foreach (var lstP in lstPairs)
                {
                    var elev = StartInvertLevelMM + prevLength * gradient;
                    retVal.Add(new Point3D(lstP.Item1, elev));
                    prevLength += lstP.Item2.Distance(lstP.Item1);
                }
                retVal.Add(new Point3D(To.Position, EndInvertLevelMM));
                return retVal;
            }
        }

        public PointD GetNearestPointTo(PointD pt)
        {
            // Builds one segment per consecutive pair of points, picks the segment nearest to pt,
            // and projects pt onto that segment.
            return Points.Pairwise((p1, p2) => new LineD(p1, p2)).MinBy(l => l.DistToLineSegment(pt)).MapPointToLineSegment(pt);
        }

        public PointD GetMidPoint()
        {
            // Returns the midpoint of the longest segment, not the midpoint of the whole drain.
            // The search starts with the first segment, and the strict comparison keeps the
            // earlier of equal segments, so segment lengths 3, 5 and 5 pick the second segment.
            var longest = new LineD(Points.First(), Points.Skip(1).First());
            foreach (var line in Points.Skip(1).Pairwise((p1,p2)=>new LineD(p1,p2)))
            {
                if (line.Length > longest.Length)
                {
                    longest = line;
                }
            }

            return longest.MidPoint;
        }
  

        [Delegator(nameof(Points))]
        public double Length
        {
            get
            {
                // Plan length: the sum of the straight distances between consecutive points.
                return Points.Pairwise((p1, p2) => p1.Distance(p2)).Sum();
            }
        }

        [Delegator(nameof(Shape3D))]
        public double Length3D
        {
            get
            {  
                // Sums the distances along Shape3D, so the fall between the ends is included in
                // the length.
                return Shape3D.Pairwise((p1, p2) => p1.Distance(p2)).Sum();
            }
        }

        [Delegator(nameof(Length))]
        public double LengthM => Length / 1000.0;

        [Delegator(nameof(Length3D))]
        public double Length3DM => Length3D / 1000.0;
        private DrainType _drainType;
        /// <summary>
        /// The setter raises the change first, then resets Dimension to the type's first dimension.
        /// The value must therefore be non-null and have at least one dimension.
        /// </summary>
        public DrainType DrainType
        {
            get => _drainType;
            set
            {
                _drainType = value;
                RaisePropertyChanged(nameof(DrainType));
                Dimension = DrainType.Dimensions.First();
            }
        }

        /// <summary>
        /// Sets the type without raising a change and without resetting Dimension, so the current
        /// dimension is kept.
        /// </summary>
        public void SetDrainTypeSilent(DrainType dt)
        {
            _drainType = dt;
        }
        public string PartFamilyName => DrainType.PartFamilyName;

        public DimensionsBase Dimension
        {
            get => Get<DimensionsBase>();
            // Stores the result of CreateClone rather than the passed instance, and the value must
            // not be null.
            set => Set(value.CreateClone());
        }

        public bool IterateDimension
        {
            get => Get<bool>();
            set => Set(value);
        }

        IRunningNetwork IEdge.RunningNetwork => RunningNetwork;

        public double InverseGradient
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool IterateGradient
        {
            get => Get<bool>();
            set => Set(value);
        }


        public PolyLineD PolyLines => new PolyLineD(Points.ToList());
        


        public bool ReverseLabeling
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool CustomOverlandFlowTime
        {
            get => Get<bool>();
            set => Set(value);
        }

        public OverlandFlow GetMaxOverlandFlow()
        {
            // Catchments with a NaN time are ignored. If none remain, OverlandFlow.Empty is
            // returned; otherwise the flow with the greatest time wins, so times 5, NaN and 8 give
            // 8.
            var flows = Catchments.Select(c => c.OverlandFlow).Where(o => !double.IsNaN(o.Time));
            return !flows.Any() ? OverlandFlow.Empty : flows.MaxBy(c => c.Time);
        }
        
        [Delegator(nameof(CustomOverlandFlowTime))]
        [Delegator(nameof(Catchments), "**items**", nameof(OverlandFlow), nameof(OverlandFlow.Time))]
        public double OverlandFlowTime
        {
            // The stored value is returned only when CustomOverlandFlowTime is set. The setter
            // stores the value regardless of the flag, so a value set earlier takes effect once
            // the flag is turned on.
            get => CustomOverlandFlowTime ? Get<double>() : GetMaxOverlandFlow().Time;
            set => Set(value);
        }

        public RainfallIntensity RainfallIntensity { get; }

        public ConcentrationTime ConcentrationTime { get; }

        public OffsetDirection OffsetDirection
        {
            get => Get<OffsetDirection>();
            set => Set(value);
        }

        /// <summary>
        /// Deserialize checks this number field by field. Adding a field means writing it at the
        /// end of Serialize, raising this number, and reading it behind a matching version check.
        /// </summary>
        uint IMESSerializable.Version => 11;

        public IDictionary<OtherSoftwareType, long> XData { get; private set; }
        
        /// <summary>
        /// A null bend list is replaced with an empty list on the drain itself before writing. The
        /// write order must match Deserialize exactly.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            if (IntermediatePoints == null)
            {
                IntermediatePoints = new List<PointD>();
            }
            writer.Write(Mark);
            writer.Write(From);
            writer.Write(To);
            writer.WriteLst(IntermediatePoints.ToList());
            writer.Write(DrainType);
            writer.Write(Dimension);
            writer.Write(IterateDimension);
            writer.Write(InverseGradient);
            writer.Write(IterateGradient);
            writer.Write(ReverseLabeling);
            writer.Write(RainfallIntensity);
            writer.Write(CustomOverlandFlowTime);
            // Reads the stored value directly rather than through the property, so the computed
            // catchment maximum is not persisted.
            writer.Write(Get<double>(nameof(OverlandFlowTime)));
            writer.Write((int) OffsetDirection);
            writer.Write(PrevFlowRatio);
            writer.Write(XData);
            writer.Write(StartInvertLevel);
            writer.Write(IterateStartIL);
            writer.Write(EndInvertLevel);
            writer.Write(IterateEndIL);
            writer.Write(Constraint);
            writer.Write(ConstraintType);
            writer.Write(RunningNetwork);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();
            From = reader.ReadObject<INode>();
            To = reader.ReadObject<INode>();
            IntermediatePoints = reader.ReadLst<PointD>();
            // The DrainType setter resets Dimension, so the saved dimension has to be read after
            // it to overwrite that reset.
            DrainType = reader.ReadObject<DrainType>();
            Dimension = reader.ReadObject<DimensionsBase>();
            this.IterateDimension = reader.ReadBoolean();
            InverseGradient = reader.ReadDouble();
            IterateGradient = reader.ReadBoolean();
            // Files below version 4 hold an overland-flow value that is read and discarded: a
            // double in version 1, and an object in versions 2 and 3.
            if (version < 4)
            {
                if (version == 1)
                {
                    reader.ReadDouble();
                }
                else
                {
                    reader.ReadObject<OverlandFlow>();
                }
            }

            this.ReverseLabeling = reader.ReadBoolean();

            // Version 2 and earlier files end here, and the remaining fields keep their
            // constructor defaults.
            if (version <= 2) return;
            // RainfallIntensity is get-only, so the data is read into the existing instance.
            reader.ReadObject(RainfallIntensity);

            if (version < 5) return;
            this.CustomOverlandFlowTime = reader.ReadBoolean();
            // This goes through the setter, which stores the value whatever the custom flag is.
            OverlandFlowTime = reader.ReadDouble();

            if (version < 6) return;
            OffsetDirection = (OffsetDirection) reader.ReadInt32();

            if (version < 7) return;
            PrevFlowRatio = reader.ReadDouble();

            if (version < 8) return;
            XData = reader.ReadDictionary<OtherSoftwareType, long>();

            if (version < 9) return;
            StartInvertLevel = reader.ReadDouble();
            IterateStartIL = reader.ReadBoolean();
            EndInvertLevel = reader.ReadDouble();
            IterateEndIL = reader.ReadBoolean();

            if (version < 10) return;
            Constraint = reader.ReadObject<DrainConstraint>();
            ConstraintType = reader.ReadEnum<ConstraintType>();

            if (version < 11) return;
            RunningNetwork = reader.ReadObject<RunningNetwork>();
        }



        public INode StartNode => From;

        public INode EndNode => To;

        /// <summary>
        /// Returns the opposite end of the drain. Any argument that is not From, including a node
        /// that is not on this drain, returns From.
        /// </summary>
        public INode GetNextNode(INode oneNode)
        {
            if (oneNode == From)
            {
                return To;
            }
            else
            {
                return From;
            }
        }

        NodeBranchCompute.Data.INode IBranch.StartNode => StartNode;
    }

    /// <summary>
    /// Holds three settings that are written and read in the same order under version 1.
    /// </summary>
    public class CascadingDrainConstraint : IMESSerializable
    {
        public CascadingDrainEnum CascadingDrainOption { get; set; }

        public double CascadingDrop { get; set; }
        public double MaxGroundLevelGradient { get; set; }
        public uint Version => 1;

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            CascadingDrainOption = reader.ReadEnum<CascadingDrainEnum>();
            CascadingDrop = reader.ReadDouble();
            MaxGroundLevelGradient = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(CascadingDrainOption);
            writer.Write(CascadingDrop);
            writer.Write(MaxGroundLevelGradient);
        }
    }

    public class OpenDrainConstraint : IMESSerializable
    {
        public uint Version => 2;

        /// <summary>
        /// Writes nothing at version 2. Version 1 data held one double, which Deserialize reads and
        /// discards.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
           if (version == 1)
           {
               reader.ReadDouble(); // Obsolete MaxDifferenceMergedPipeWidth
           }
        }
    }

    public class CulvertConstraint : IMESSerializable
    {
        public double MinCover { get; set; }
        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            
            writer.Write(MinCover);
        }

        /// <summary>
        /// Version 1 data had an extra double before MinCover, which is skipped. Any other version
        /// reads no fields, so MinCover keeps its current value.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                reader.ReadDouble(); // Obsolete MinDifferenceMergedPipeWidth
                MinCover = reader.ReadDouble();
            }
            else if (version == 2)
            {
               MinCover= reader.ReadDouble();
            }
        }
    }
    public class DrainConstraint : IMESSerializable
    {
        public CascadingDrainConstraint CascadingConstraint { get; set; }
        public CulvertConstraint Culvert { get; set; }
        public OpenDrainConstraint OpenDrain { get; set; }

        /// <summary>
        /// Creates every sub-constraint, so a new instance has none of them null. Deserialize
        /// replaces them with the instances it reads.
        /// </summary>
        public DrainConstraint()
        {
            CascadingConstraint = new CascadingDrainConstraint();
            Culvert = new CulvertConstraint();
            OpenDrain = new OpenDrainConstraint();
        }

        public double MinVelocity { get; set; }
        public double MaxVelocity { get; set; }
        public double MinDepth { get; set; }
        public double MaxDepth { get; set; }
        public uint Version => 2;

        /// <summary>
        /// Cascading constraint, open drain, velocities, culvert, then depths; Deserialize must
        /// read in this same order.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(CascadingConstraint);
            writer.Write(OpenDrain);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(Culvert);
            writer.Write(MinDepth);
            writer.Write(MaxDepth);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            CascadingConstraint = reader.ReadObject<CascadingDrainConstraint>();
            OpenDrain = reader.ReadObject<OpenDrainConstraint>();
            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();
            Culvert = reader.ReadObject<CulvertConstraint>();
            // Version 1 data has no depth limits, so MinDepth and MaxDepth keep their current
            // values, which are zero on a new instance.
            if (version == 1) return;
            MinDepth = reader.ReadDouble();
            MaxDepth = reader.ReadDouble();
        }
    }
}
