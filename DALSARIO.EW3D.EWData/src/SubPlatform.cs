/*
 * Models a sloped sub-platform from an outline of points, two polylines and a platform edge, and
 * derives whether it is cut or fill from their heights. PlatformCondition compares the mean start
 * height of Line1 and Line2 with the edge start and combines the result with the slope direction.
 * MaxPlanValue then scales Radius by the cut or fill ratio that this condition picks. Serialize
 * always writes version 8 through a chain in which each version's writer calls an earlier one and
 * appends its own fields. Deserialize mirrors that chain, so data in any version from 1 to 8 can
 * be read.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.EW3D.EWData
{
	[Obsolete("no more in used; transit to SubPlatform2 please")]
	public class SubPlatform : ISubPlatform, IMESSerialize, IMESCopy<SubPlatform>
	{
		/// <summary>
		/// Always returns an empty string; this class has nowhere to store an extra property.
		/// </summary>
		public string XProp => string.Empty;

		public bool GenerateExtras { get; set; }

		internal int Version => 8;

		public string Name { get; set; }

		public string GetName() => Name;

		public PlatformType PlatformType => PlatformType.Slope;

		public List<Point3D> PtList { get; set; }

		public List<Point3D> Line1 { get; set; }

		public List<Point3D> Line2 { get; set; }

		public SubPlatform() : this(new CutFillRatio(1, 2, 1, AutoSlope.No, Direction.Out))
		{ }

		public SubPlatform(CutFillRatio cutFillRatio)
		{
			CutFillOption = cutFillRatio;

			Name = "";
			KDistance = new List<double>();
			PlatformEdge = Line3D.Empty;
			PtList = new List<Point3D>();
			Line1 = new List<Point3D>();
			Line2 = new List<Point3D>();
		}

		/// <summary>
		/// Reading this property always throws.
		/// </summary>
		public Direction SlopeOutOrIn => throw new NotImplementedException();

		/// <summary>
		/// Points whose Z is double.MaxValue, double.MinValue or infinite are dropped before the
		/// polygon is built, so these marker heights do not enter the interpolation.
		/// </summary>
		public double GetZ(PointD pt2D)
		{
			return new Polygon3D(PtList.Where(pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsInfinity(pt.Z))
				.ToList()).GetZ(pt2D);
		}

		/// <summary>
		/// Returns whichever of Line1 and Line2 has the lower mean Z, and Line2 on a tie;
		/// Enumerable.Average throws if either list is empty.
		/// </summary>
		public List<Point3D> GetBaseLinePts()
		{
			var l1 = Line1.Average(pt => pt.Z);
			var l2 = Line2.Average(pt => pt.Z);
			if (l1 < l2)
				return Line1;

			return Line2;
		}
		/// <summary>
		/// This mirrors GetBaseLinePts with the higher mean winning; a tie also returns Line2, so
		/// for equal means the base and top lines are the same list.
		/// </summary>
		public List<Point3D> GetTopLinePts()
		{
			var l1 = Line1.Average(pt => pt.Z);
			var l2 = Line2.Average(pt => pt.Z);
			if (l1 > l2)
				return Line1;

			return Line2;
		}

		public List<Line3D> GetBaseLines() => ConstructLines(GetBaseLinePts());

		public List<Line3D> GetTopLines() => ConstructLines(GetTopLinePts());

		/// <summary>
		/// Joins consecutive points into segments, so n points give n - 1 lines and fewer than two
		/// points give an empty list.
		/// </summary>
		private static List<Line3D> ConstructLines(List<Point3D> baseLinePts)
		{
			var Lines = new List<Line3D>();
			for (int i = 0; i < baseLinePts.Count - 1; i++)
			{
				var line = new Line3D(baseLinePts[i], baseLinePts[i + 1]);
				Lines.Add(line);
			}

			return Lines;
		}

		public CutFillRatio CutFillOption { get; set; }

		public Line3D PlatformEdge { get; set; }

		public double Radius { get; set; }

		/// <summary>
		/// For example, Radius 3 gives 4.5 with cut ratio 1.5, and 6 with fill ratio 2.
		/// </summary>
		public double MaxPlanValue()
		{
			if (PlatformCondition == PlatFormCondition.CutType)
			{
				return Radius * CutFillOption.CutRatio;
			}
			else
			{
				return Radius * CutFillOption.FillRatio;
			}
		}

		public List<double> KDistance { get; set; }

		public PlatFormCondition PlatformCondition
		{
			get
			{
				// A zero radius returns fill before Line1 and Line2 are indexed, so those lists
				// may be empty in that case.
				if (Radius == 0)
				{
					return PlatFormCondition.FillType;
				}
				// Takes the sign of the mean of the first points of Line1 and Line2 minus the edge
				// start Z. Below the edge with Out gives fill, above with Out gives cut, and above
				// with In gives fill; every other case gives cut, including a level result, In
				// below the edge, and Boundary. For example, first Z values 10 and 12 against an
				// edge at 8 give a mean of 11 and a sign of +1, so Out gives cut.
				var sign = Math.Sign((Line1[0].Z + Line2[0].Z) / 2 - PlatformEdge.StartPoint.Z);
				if (sign < 0 && CutFillOption.SlopeDirection == Direction.Out)
					return PlatFormCondition.FillType;
				if (sign > 0 && CutFillOption.SlopeDirection == Direction.Out)
					return PlatFormCondition.CutType;
				if (sign > 0 && CutFillOption.SlopeDirection == Direction.In)
					return PlatFormCondition.FillType;
				else
					return PlatFormCondition.CutType;
			}
		}

		public PolygonD PolyBound()
		{
			return new PolygonD(PtList.ConvertTo2D());
		}

		public Plane3D GetPlan()
		{
			// The plane is built from the first three outline points, so the list needs at least
			// three.
			return new Plane3D(PtList[0], PtList[1], PtList[2]);
		}

		public IPlatform PavementOffsetPlatform() => this;

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			// Because Version is fixed at 8, only the last case runs from here; the lower writers
			// are reached through SerializeVer8 calling down the chain.
			switch (Version)
			{
				case 1:
					this.SerializeVer1(writer);
					break;
				case 2:
					this.SerializeVer2(writer);
					break;
				case 3:
					this.SerializeVer3(writer);
					break;
				case 4:
					this.SerializeVer4(writer);
					break;
				case 5:
					this.SerializeVer5(writer);
					break;
				case 6:
					this.SerializeVer6(writer);
					break;
				case 7:
					this.SerializeVer7(writer);
					break;
				case 8:
					this.SerializeVer8(writer);
					break;
				default:
					throw new SerializeVersionNotFound(Version);
			}
		}

		private void SerializeVer8(BinaryWriter writer)
		{
			SerializeVer7(writer);
			writer.Write(Radius);
		}


		private void SerializeVer7(BinaryWriter writer)
		{
			SerializeVer6(writer);
			this.Line1.SerializeWithTypes(writer);
			this.Line2.SerializeWithTypes(writer);
		}

		private void SerializeVer6(BinaryWriter writer)
		{
			SerializeVer5(writer);
			PlatformEdge.Serialize(writer);
		}

		/// <summary>
		/// Version 5 builds on version 3 and skips version 4: it writes the whole CutFillRatio
		/// block, while version 4 writes only the direction int. Versions 4 and 5 are therefore
		/// separate branches.
		/// </summary>
		private void SerializeVer5(BinaryWriter writer)
		{
			SerializeVer3(writer);
			CutFillOption.Serialize(writer);
		}

		private void SerializeVer4(BinaryWriter writer)
		{
			SerializeVer3(writer);
			writer.Write((int)CutFillOption.SlopeDirection);
		}

		private void SerializeVer3(BinaryWriter writer)
		{
			this.SerializeVer2(writer);
			// The count prefix tells DeserializeVer3 how many doubles follow.
			writer.Write(KDistance.Count);
			for (int i = 0; i < KDistance.Count; i++)
			{
				writer.Write(KDistance[i]);
			}
		}

		private void SerializeVer2(BinaryWriter writer)
		{
			this.SerializeVer1(writer);
			// The condition is computed from the current geometry when written, and
			// DeserializeVer2 discards it because the getter recomputes it.
			writer.Write((int)PlatformCondition);
		}

		private void SerializeVer1(BinaryWriter writer)
		{
			writer.Write(this.Name);
			this.PtList.SerializeWithTypes(writer);
		}

		public void Deserialize(BinaryReader reader)
		{
			var version = reader.ReadInt32();
			switch (version)
			{
				case 1:
					this.DeserializeVer1(reader);
					break;
				case 2:
					this.DeserializeVer2(reader);
					break;
				case 3:
					this.DeserializeVer3(reader);
					break;
				case 4:
					this.DeserializeVer4(reader);
					break;
				case 5:
					this.DeseializeVer5(reader);
					break;
				case 6:
					this.DeserializeVer6(reader);
					break;
				case 7:
					this.DeserializeVer7(reader);
					break;
				case 8:
					this.DeserializeVer8(reader);
					break;
				default:
					throw new SerializeVersionNotFound(version);
			}
		}

		private void DeserializeVer8(BinaryReader reader)
		{
			this.DeserializeVer7(reader);
			Radius = reader.ReadDouble();
		}

		private void DeserializeVer7(BinaryReader reader)
		{
			this.DeserializeVer6(reader);
			Line1 = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
			Line2 = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
		}

		private void DeserializeVer6(BinaryReader reader)
		{
			this.DeseializeVer5(reader);
			var line = Line3D.Empty;
			line.Deserialize(reader);
			PlatformEdge = line;
		}

		private void DeseializeVer5(BinaryReader reader)
		{
			this.DeserializeVer3(reader);
			CutFillRatio cutFillOption = new CutFillRatio();
			cutFillOption.Deserialize(reader);
			CutFillOption = cutFillOption;
		}

		private void DeserializeVer4(BinaryReader reader)
		{
			this.DeserializeVer3(reader);
			var direction = (Direction)reader.ReadInt32();
			// Version 4 stores only the direction, so the ratios are filled with cut 1, fill 2 and
			// slope-in 2, with auto slope off; the parameterless constructor uses slope-in 1
			// instead.
			CutFillOption = new CutFillRatio(1, 2, 2, AutoSlope.No, direction);
		}

		private void DeserializeVer3(BinaryReader reader)
		{
			this.DeserializeVer2(reader);
			// Starts a fresh list instead of appending to the existing one.
			KDistance = new List<double>();
			var count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				KDistance.Add(reader.ReadDouble());
			}
		}

		private void DeserializeVer2(BinaryReader reader)
		{
			this.DeserializeVer1(reader);
			// The stored condition is read only to advance the stream.
			reader.ReadInt32();
		}

		private void DeserializeVer1(BinaryReader reader)
		{
			this.Name = reader.ReadString();
			this.PtList = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
		}

		public void CopyTo(SubPlatform target)
		{
			Utilities.Interface.Copy.CopyObject(this, target);
		}

		public void CopyFrom(SubPlatform source)
		{
			Utilities.Interface.Copy.CopyObject(source, this);
		}
	}
}
