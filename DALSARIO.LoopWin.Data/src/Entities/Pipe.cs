/*
 * Models a pipe as an observable edge from one node to another, with optional bend points between
 * them, invert levels at both ends, and a pipe type, diameter and category. Most geometry is
 * derived on each read from Points, which yields From's position, then the bend points, then To's
 * position. Lengths, segments, angles and the 3D shape all walk these points as consecutive pairs,
 * and invert levels are interpolated linearly by distance along that path. Serialize writes the
 * version-5 layout, and Deserialize reads older versions by stopping early.
 */
using System;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Networks.Parameters;
using DALSARIO.Utilities.Extension;
using System.Linq;

namespace DALSARIO.LoopWin.Data.Entities
{
	public class Pipe : ObservableObject, IEdge<INode>, IBranch<INode>
	{
		/// <summary>
		/// The defaults are a RegularPipe category, an empty ids dictionary, a fresh RunningPipe
		/// and all iteration flags on. Data older than version 3 keeps this XData, and data older
		/// than version 5 keeps this RunningPipe.
		/// </summary>
		public Pipe()
		{
			IterateDimension = true;
			Category = new RegularPipe();
            XData = new Dictionary<OtherSoftwareType, long>();
            IterateStartIL = true;
            IterateEndIL = true;
            RunningPipe = new RunningPipe();
		}

        public RunningPipe RunningPipe { get => Get<RunningPipe>(); set => Set(value); }

		/// <summary>
		/// Turns the pipe around in place so every end-bound value follows its end: the nodes, the
		/// invert levels, the bend-point order and the two invert-level iteration flags.
		/// ReverseLabeling is toggled.
		/// </summary>
		public void Reverse()
		{
			// The old start values are held in locals because From and StartInvertLevel are
			// overwritten before they are given to the other end.
			var oldStartNode = From;
			var oldStartIL = StartInvertLevel;

			From = To;
			To = oldStartNode;
			StartInvertLevel = EndInvertLevel;
			EndInvertLevel = oldStartIL;

			// A null IntermediatePoints is treated as empty here; Serialize replaces null with an
			// empty list.
			IntermediatePoints = (IntermediatePoints ?? Enumerable.Empty<PointD>()).Reverse().ToArray();

			ReverseLabeling = !ReverseLabeling;

			var oldbool = IterateEndIL; 
			IterateEndIL = IterateStartIL; 
			IterateStartIL = oldbool;
		}

        /// <summary>
        /// These are plain auto-properties, not stored through Get/Set and not serialized. Reverse
        /// swaps them.
        /// </summary>
        public bool IterateStartIL { get; set; }
        public bool IterateEndIL { get; set; }

        /// <summary>
        /// IBranch's node members route to StartNode and EndNode, which are From and To.
        /// </summary>
        DALSARIO.NodeBranchCompute.Data.INode IBranch.EndNode => this.EndNode;

		public string Mark { get => Get<string>(); set => Set(value); }

		public INode From { get => Get<INode>(); set => Set(value); }
		public INode To { get => Get<INode>(); set => Set(value); }

		public IEnumerable<PointD> IntermediatePoints { get => Get<IEnumerable<PointD>>(); set => Set(value); }

        [Delegator(nameof(From), nameof(INode.Position))]
        [Delegator(nameof(To), nameof(INode.Position))]
        [Delegator(nameof(IntermediatePoints))]
        public IEnumerable<PointD> Points
		{
			get
			{
		        // Each enumeration re-reads From, To and IntermediatePoints, so it reflects their
		        // current values. A null IntermediatePoints yields just the two end positions, so
		        // there are at least two points.
		        yield return new PointD(From.X, From.Y);

				foreach (var intermediatePoint in IntermediatePoints ?? new List<PointD>())
				{
					yield return intermediatePoint;
				}

		        yield return new PointD(To.X, To.Y);
			}
		}

		public PolygonD Shape => new PolygonD(Points.ToList());

		public void InsertPoint(int index, PointD position) => EdgeHelper.InsertPoint<INode>(this, index, position);
		public void RemovePoint(int index) => EdgeHelper.RemovePoint<INode>(this, index);
	    public void MovePoint(int index, PointD to) => EdgeHelper.MovePoint<INode>(this, index, to);

		public double StartInvertLevel { get => Get<double>(); set => Set(value); }

		[Delegator(nameof(StartInvertLevel))]
        public double StartInvertLevelMM => StartInvertLevel * 1000;

		public double EndInvertLevel { get => Get<double>(); set => Set(value); }
		
		[Delegator(nameof(EndInvertLevel))]
        public double EndInvertLevelMM => EndInvertLevel * 1000;

        [Delegator(nameof(Points))]
        [Delegator(nameof(StartInvertLevel))]
        [Delegator(nameof(EndInvertLevel))]
        public List<Point3D> Shape3D
		{
			get
			{
				// Pairwise yields consecutive pairs, so Item1 is each segment's start and Item2
				// its end.
				var PointsList = Points.Pairwise().ToList();
				var TotalDistance = Length;

                // A zero plan length would divide by zero in the slope, so the two end points are
                // returned directly.
                if (TotalDistance == 0)
                    return new List<Point3D>()
                    {
                      new Point3D(From.X, From.Y, StartInvertLevelMM), 
                      new Point3D(To.X, To.Y, EndInvertLevelMM),
                    };

                // The slope is the change in invert per unit of plan distance. For example,
                // segments of 30 and 70 with end levels 1000 and 2000 give 10 per unit and points
                // at 1000, 1300 and 2000.
                var invertSlope = (EndInvertLevelMM - StartInvertLevelMM) / TotalDistance;
				var DistRun = 0.0;
				var points = new List<Point3D>();

				foreach (var segment in PointsList)
				{
					var InvertLevel = StartInvertLevelMM + ((DistRun) * invertSlope);
					points.Add(new Point3D(segment.Item1, InvertLevel));
					DistRun += segment.Item2.Distance(segment.Item1);
				}
				// The loop adds only segment starts, so the final point is added here with the
				// exact end level.
				points.Add(new Point3D(To.Position, EndInvertLevelMM));

                return points;
			}
		}

		/// <summary>
		/// Picks the segment nearest to pt and projects pt onto it, so the result lies on the
		/// pipe's path.
		/// </summary>
		public PointD GetNearestPointTo(PointD pt) =>
			Points
				.Pairwise((p1,p2) => new LineD(p1,p2))
				.MinBy(l => l.DistToLineSegment(pt))
				.MapPointToLineSegment(pt);

		/// <summary>
		/// Returns the midpoint of the longest straight segment, not of the whole path. A later
		/// segment replaces the current one only when strictly longer, so ties keep the earlier
		/// one; segments of 30, 70 and 70 give the middle of the first 70.
		/// </summary>
		public PointD GetMidPoint()
		{
			// This always has two points to use, since Points yields at least From and To.
			var longestLine = new LineD(Points.First(), Points.Skip(1).First());

			// Skipping one point makes these pairs start at the second segment, because the first
			// segment is already the initial candidate.
			foreach (var segment in Points.Skip(1).Pairwise((p1,p2) => new LineD(p1,p2)))
			{
				if (segment.Length > longestLine.Length)
					longestLine = segment;
			}
			return longestLine.MidPoint;
		}
		
		public PointD PointAt(double offset) => Points.ToList().GetPointAt(offset);

		public Point3D Point3DAt(double offset)
		{
			// The level changes linearly with offset over the whole length. Offset 25 on a
			// 100-long pipe with levels 1000 and 2000 gives 1250.
			var z = StartInvertLevelMM + (EndInvertLevelMM - StartInvertLevelMM) * (offset / Length);
			return new Point3D(PointAt(offset), z);
		}

        /// <summary>
        /// Returns the angle of the segment containing offset, measured against a horizontal
        /// reference line that runs 1000 units in +X from the segment's start. It returns 0 when
        /// the offset lies beyond the pipe.
        /// </summary>
        public double LineAngleAt(double offset)
        {
            var line = LineAt(offset, out _);
            if (line == LineD.Empty) return 0.0;

            var stepLine = new LineD(line.StartPoint, new PointD(line.StartPoint.X + 1000.0, line.StartPoint.Y));

            return stepLine.AngleD(line);
        }

        /// <summary>
        /// Return pipe line where is the offset (from start) and NOT world coord of line 
        /// </summary>
        public LineD LineAt(double offset, out double localOffset)
        {
            // localOffset is the distance into the returned segment. With segments of 30 and 70
            // and offset 50, the search stops at the second segment (cumulative 100), giving 50 -
            // 100 + 70 = 20.
            localOffset = 0;
            // This is a lazy sequence, so Last() below walks the pairs again.
            var points = Points
                .Pairwise((p1, p2) => new LineD(p1, p2));

			var cumLenth = 0.0;
			foreach (var point in points)
			{
                cumLenth += point.Length;
                if (offset <= cumLenth)
                {
                    localOffset = offset - cumLenth + point.Length;
                    return point;
                }
			}

            // An offset past the summed length but within Length rounded to a whole unit still
            // maps to the end of the last segment; for example, 99.8 when Length is 99.6. Anything
            // further gives LineD.Empty.
            if (offset <= Math.Round(Length, 0))
            {
                localOffset = points.Last().Length;
                return points.Last();
            }
            else
                return LineD.Empty;
		}
        
		/// <summary>
		/// Sums the plan distances between consecutive points, and LengthM divides that sum by
		/// 1000.
		/// </summary>
		[Delegator(nameof(Points))]
		public double Length => Points.Pairwise((p1,p2) => p1.Distance(p2)).Sum();
	    
        [Delegator(nameof(Length))]
        public double LengthM => Length / 1000;
	    
        /// <summary>
        /// Measures along Shape3D, whose z values are the invert levels scaled by 1000, so those z
        /// values add to the plan distance.
        /// </summary>
        [Delegator(nameof(Shape3D))]
        public double Length3D => Shape3D.Pairwise<Point3D,double>((p1, p2) => p1.Distance(p2)).Sum();
	    
        [Delegator(nameof(Length3D))]
        public double Length3DM => Length3D / 1000;

        public DiameterSet Diameter { get => Get<DiameterSet>(); set => Set(value); }
		public bool IterateDimension { get => Get<bool>(); set => Set(value); }

		/// <summary>
		/// The running-network view is the RunningPipe instance itself.
		/// </summary>
		public IRunningNetwork RunningNetwork => RunningPipe;

		public PolyLineD PolyLines => new PolyLineD(Points.ToList());

		public bool ReverseLabeling { get => Get<bool>(); set => Set(value); }
        public PipeType PipeType { get => Get<PipeType>(); set => Set(value); } 

        /// <summary>
        /// This is ground minus invert at the start node; ground 100 and invert 98.5 give 1.5.
        /// EndNodeDepth does the same at To.
        /// </summary>
        [Delegator(nameof(From), nameof(INode.GroundLevel))]
		[Delegator(nameof(StartInvertLevel))]
        public double StartNodeDepth => From.GroundLevel - StartInvertLevel;

		[Delegator(nameof(To), nameof(INode.GroundLevel))]
        [Delegator(nameof(EndInvertLevel))]
		public double EndNodeDepth => To.GroundLevel - EndInvertLevel;

        /// <summary>
        /// Reads PipeType.Type, so PipeType must be set.
        /// </summary>
        public string PartFamilyName => PipeType.Type;

		public IPipeCategory Category { get => Get<IPipeCategory>(); set => Set(value); }

		uint IMESSerializable.Version => 5;
        public IDictionary<OtherSoftwareType, long> XData { get; private set; }

		/// <summary>
		/// Field order here must match Deserialize. A null IntermediatePoints is first replaced
		/// through its setter with an empty list.
		/// </summary>
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			if (IntermediatePoints == null) 
				IntermediatePoints = new List<PointD>();

			writer.Write(Mark);
			writer.Write(From);
			writer.Write(To);
			writer.WriteLst(IntermediatePoints.ToList());
			writer.Write(Diameter);
			writer.Write(IterateDimension);
			writer.Write(ReverseLabeling);
            writer.Write(PipeType);
			writer.Write(Category);
            writer.Write(XData);
            writer.Write(StartInvertLevel);
            writer.Write(EndInvertLevel);
            writer.Write(RunningPipe);
        }

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Mark = reader.ReadString();
			From = reader.ReadObject<INode>();
			To = reader.ReadObject<INode>();
			IntermediatePoints = reader.ReadLst<PointD>();
			// Version-1 data holds a single diameter value, which is used for both values of the
			// DiameterSet until the pipe type has been read.
			if (version == 1)
			{
				var od = reader.ReadDouble();
				Diameter = new DiameterSet(od, od);
			}
			else
			{
				Diameter = reader.ReadObject<DiameterSet>();
			}
			IterateDimension = reader.ReadBoolean();
			ReverseLabeling = reader.ReadBoolean();
            PipeType = reader.ReadObject<PipeType>();
			Category = reader.ReadObject<IPipeCategory>();

            // Now that PipeType is read, a version-1 pipe takes the type's diameter set whose
            // outer diameter matches exactly, if there is one. Otherwise the set built above
            // stays.
            if (version == 1)
            {
                var ct = PipeType.Diameters.FirstOrDefault(d => d.OuterDiameter == Diameter.OuterDiameter);
                if (ct != null) 
                    Diameter = ct;
            }
            

			// Older versions stop early. Below version 3, XData keeps its current dictionary;
			// below 4 the invert levels are not read; below 5 RunningPipe is not read.
			if (version < 3) 
				return;

            XData = reader.ReadDictionary<OtherSoftwareType, long>();

			if (version < 4) 
				return;

            StartInvertLevel = reader.ReadDouble();
            EndInvertLevel = reader.ReadDouble();

            if (version < 5) 
                return;
            RunningPipe = reader.ReadObject<RunningPipe>();
        }

		public INode StartNode => From;

		public INode EndNode => To;

		/// <summary>
		/// Compares by reference. Passing From returns To, and any other node, including To or a
		/// node not on this pipe, returns From.
		/// </summary>
		public INode GetNextNode(INode oneNode)
		{
			if (oneNode == From)
			{
				return To;
			}
			return From;
		}

		DALSARIO.NodeBranchCompute.Data.INode IBranch.StartNode => this.StartNode;

    }
}
