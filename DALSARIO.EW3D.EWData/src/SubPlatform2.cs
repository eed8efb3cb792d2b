/*
 * Models one layer in a stack of slopes and berms: its outline points, platform and slope start
 * edges, ratios, height limits, berm length, small-slope size and layer index. SubPlatformType is
 * derived from the layer index and the cut or fill condition unless it is set, and the result is
 * cached after the first read. MaxPlanValue turns the height limit for the current direction and
 * condition into a horizontal width r, which GenerateArc and GetKDist use to space arcs along an
 * offset of the slope start edge. Serialize always writes version 10 through a chain of writers;
 * the readers cover versions 1 to 10, and versions 5 and 6 share one layout.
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
	public class SubPlatform2 : ISubPlatform, IMESSerialize, IMESCopy<SubPlatform2>
	{
		public SubPlatform2()
		{
			Name = "";
			PtList = new List<Point3D>();
			GenerateExtras = false;
		}

		public bool GenerateExtras { get; set; }
		public string XProp { get; set; }

		public SubPlatform2(PlatFormCondition condition) : this()
		{
			PlatformCondition = condition;
		}

		internal int Version => 10;

		public string GetName() => Name;

		public Direction SlopeOutOrIn { get; set; }

		public PlatformType PlatformType => PlatformType.Slope;

		public string Name { get; set; }

		public List<Point3D> PtList { get; set; }

		public Line3D PlatformEdge { get; set; }

		/// <summary>
		/// Shifts every outline point and both edges by the same offset; a cached SubPlatformType
		/// is not affected.
		/// </summary>
		public void Move(Point3D offset)
		{
			for (int i = 0; i < PtList.Count; i++) PtList[i] += offset;
			PlatformEdge = new Line3D(PlatformEdge.StartPoint + offset, PlatformEdge.EndPoint + offset);
			SlopeStartEdge = new Line3D(SlopeStartEdge.StartPoint + offset, SlopeStartEdge.EndPoint + offset);
		}

		/// <summary>
		/// Stays null until the type is set or first derived, then sticks; later changes to
		/// WhichLayer, SmallSlope or PlatformCondition do not change the reported type.
		/// SerializeVer4 writes -1 while it is null.
		/// </summary>
		SubPlatformType? type;
		public SubPlatformType SubPlatformType
		{
			get
			{
				if (type != null)
				{
					return type.Value;
				}
				else
				{
					// The reference condition is cut when the slope start edge equals the platform
					// edge, and fill otherwise.
					var platformCondition_ = SlopeStartEdge.Equals(PlatformEdge) ? PlatFormCondition.CutType : PlatFormCondition.FillType;
					// With small slopes, layers repeat in cycles of 4: remainder 0 is a slope, and
					// 1 and 2 are the berm and its drain, in an order that depends on whether the
					// condition matches. Without them the cycle is 2: slope, then berm.
					if (SmallSlope != 0)
					{
						var remain = WhichLayer % 4;
						if (remain == 0)
						{
							type = SubPlatformType.Slope;
						}
						else
						{
							if (PlatformCondition == platformCondition_)
							{
								// A remainder of 3 falls into this branch just like 2; for
								// example, with a matching condition, WhichLayer 3 and 6 both give
								// BermDrain.
								type = remain == 1 ? SubPlatformType.Berm : SubPlatformType.BermDrain;
							}
							else
							{
								type = remain == 1 ? SubPlatformType.BermDrain : SubPlatformType.Berm;
							}

						}

					}
					else
					{
						// For example, layer 4 gives Slope and layer 5 gives Berm.
						var remain = WhichLayer % 2;
						type = remain == 0 ? SubPlatformType.Slope : SubPlatformType.Berm;
					}
					return type.Value;
				}
			}

			set { type = value; }
		}

		public Line3D SlopeStartEdge { get; set; }

		public CutFillRatio CutFillOption { get; set; }

		#region slope height range
		public double CutMaxH { get; set; }
		public double FillMaxH { get; set; }
		public double SlopeInMaxH { get; set; }
		#endregion


		public double BermLength { get; set; }

		public double SmallSlope { get; set; }

		public int WhichLayer { get; set; }

		public double GetZ(PointD pt2D)
		{
			return new Polygon3D(PtList.Where(pt => pt.Z != double.MaxValue && pt.Z != double.MinValue && !double.IsInfinity(pt.Z))
				.ToList()).GetZ(pt2D);
		}

		/// <summary>
		/// Only layers whose index is a multiple of 3 get arcs, so remain below is always 0 and
		/// GetKDist takes its first branch. For example, WhichLayer 6, r = 4, BermLength 2 and
		/// SmallSlope 1 give k = 2 and kDist = 14.
		/// </summary>
		public List<Arc> GenerateArc()
		{
			if (WhichLayer % 3 != 0)
				return new List<Arc>();

			var k = WhichLayer / 3;
			var remain = WhichLayer % 3;
			var r = MaxPlanValue();

			if (PlatformCondition == PlatFormCondition.CutType)
			{
				var arcs = new List<Arc>();
				var kDist = GetKDist(remain, k, r);
				var line = (LineD)SlopeStartEdge;
				var arcLine = line.ParallelLine(kDist);
				// The arc line is cut into 2r-long spans, each spanning one arc from 2ir to
				// 2(i+1)r, with its middle point r off the line at the span's centre. For example,
				// a length of 16 with r = 4 gives 2 arcs.
				var count = (int)Math.Ceiling(arcLine.Length / (2 * r));
				for (int i = 0; i < count; i++)
				{
					var l1 = arcLine.Interpolate_Abs(2 * i * r);
					var l1Onto = (r + 2 * i * r) / arcLine.Length;

					var l2 = arcLine.GetPerpPoint(r, l1Onto);

					var l3 = arcLine.Interpolate_Abs(2 * r * (i + 1));

					arcs.Add(Arc.CreateArc(l1, l2, l3));
				}

				return arcs;
			}
			else
			{
				var arcs = new List<Arc>();


				// Fill arcs sit one extra r further from the slope start edge than cut arcs, and
				// their middle points use -r, so they bulge to the opposite side.
				var kDist = GetKDist(remain, k, r) + r;
				var line = (LineD)SlopeStartEdge;
				var arcLine = line.ParallelLine(kDist);
				var count = (int)Math.Ceiling(arcLine.Length / (2 * r));
				for (int i = 0; i < count; i++)
				{
					var l1 = arcLine.Interpolate_Abs(2 * i * r);
					var l1Onto = (r + 2 * i * r) / arcLine.Length;

					var l2 = arcLine.GetPerpPoint(-r, l1Onto);

					var l3 = arcLine.Interpolate_Abs(2 * r * (i + 1));

					arcs.Add(Arc.CreateArc(l1, l2, l3));
				}
				return arcs;
			}
		}



		/// <summary>
		/// Returns the offset from the slope start edge. Each full cycle adds r + BermLength +
		/// SmallSlope, remainder 1 adds one slope width r, remainder 2 adds r + BermLength, and any
		/// other remainder gives 0. For example, cycleCount 2, r = 4, berm 2 and small slope 1 give
		/// 14, 18 or 20 for remainders 0, 1 and 2.
		/// </summary>
		private double GetKDist(int cycleRemain, int cycleCount, double r)
		{
			double kDist = 0;
			if (cycleRemain == 0)
			{
				kDist = cycleCount * (r + BermLength + SmallSlope);
			}
			else if (cycleRemain == 1)
			{
				kDist = cycleCount * (r + BermLength + SmallSlope) + r;
			}
			else if (cycleRemain == 2)
			{
				kDist = cycleCount * (r + BermLength + SmallSlope) + r + BermLength;
			}
			return kDist;
		}

		public PlatFormCondition PlatformCondition { get; set; }

		/// <summary>
		/// Out and Boundary use the cut or fill limit with its ratio, and every other direction
		/// uses the slope-in limit. For example, CutMaxH 6 with CutRatio 1.5 gives 9.
		/// </summary>
		public double MaxPlanValue()
		{
			if (SlopeOutOrIn == Direction.Out || SlopeOutOrIn == Direction.Boundary)
			{
				if (PlatformCondition == PlatFormCondition.CutType)
				{
					return CutMaxH * CutFillOption.CutRatio;
				}
				else
				{
					return FillMaxH * CutFillOption.FillRatio;
				}
			}
			else
			{
				return SlopeInMaxH * CutFillOption.SlopeInRatio;
			}
		}

		public PolygonD PolyBound()
		{
			return new PolygonD(PtList.ConvertTo2D());
		}

		public Plane3D GetPlan()
		{
			// The plane comes from Polygon3D over all outline points rather than from the first
			// three.
			return new Polygon3D(PtList).Plane();
		}
		public IPlatform PavementOffsetPlatform() => this;

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			// Because Version is fixed at 10, only the last case runs from here. Case 6 reuses the
			// version 5 writer, matching Deserialize, which reads 5 and 6 alike.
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
					this.SerializeVer5(writer);
					break;
				case 7:
					this.SerializeVer7(writer);
					break;
				case 8:
					this.SerializeVer8(writer);
					break;
				case 9:
					this.SerializeVer9(writer);
					break;
				case 10:
					this.SerializeVer10(writer);
					break;
				default:
					throw new SerializeVersionNotFound(Version);
			}
		}

		private void SerializeVer10(BinaryWriter writer)
		{
			SerializeVer9(writer);
			writer.Write(GenerateExtras);
			// A presence flag goes before the string because BinaryWriter.Write(string) rejects
			// null; DeserializeVer10 reads the string only when the flag is true.
			writer.Write(XProp != null);
			if (XProp != null)
			{
				writer.Write(XProp);
			}
		}

		private void SerializeVer7(BinaryWriter writer)
		{
			SerializeVer5(writer);
			writer.Write((int)SlopeOutOrIn);
		}

		private void SerializeVer9(BinaryWriter writer)
		{
			SerializeVer8(writer);
			writer.Write(CutMaxH);
			writer.Write(FillMaxH);
		}

		private void SerializeVer8(BinaryWriter writer)
		{
			SerializeVer7(writer);
			writer.Write(SlopeInMaxH);
		}

		private void SerializeVer5(BinaryWriter writer)
		{
			this.SerializeVer4(writer);
			writer.Write((int)PlatformCondition);
		}

		private void SerializeVer4(BinaryWriter writer)
		{
			SerializeVer2(writer);
			if (type != null)
			{
				writer.Write((int)type.Value);
			}
			else
			{
				// -1 means there is no explicit or cached type; DeserializeVer4 skips it, so the
				// type is derived again after loading.
				writer.Write(-1);
			}
		}

		private void SerializeVer2(BinaryWriter writer)
		{
			SerializeVer1(writer);
			SlopeStartEdge.Serialize(writer);
		}

		/// <summary>
		/// Version 3 sits off the main chain, which runs 10, 9, 8, 7, 5, 4, 2, 1; version 9 later
		/// appends the cut and fill limits at the end instead.
		/// </summary>
		private void SerializeVer3(BinaryWriter writer)
		{
			SerializeVer2(writer);
			writer.Write(CutMaxH);
			writer.Write(FillMaxH);
		}

		private void SerializeVer1(BinaryWriter writer)
		{
			writer.Write(Name);
			PtList.SerializeWithTypes(writer);
			PlatformEdge.Serialize(writer);


			CutFillOption.Serialize(writer);

			// A zero fills the slot that DeserializeVer1 reads as the shared max height. Versions
			// 3, 9 and 10 overwrite both limits afterwards, while data read as version 2 or
			// versions 4 to 8 keeps the stored value.
			double height = 0;
			writer.Write(height);
			writer.Write(BermLength);
			writer.Write(SmallSlope);
			writer.Write(WhichLayer);
		}

		private void DeserializeVer10(BinaryReader reader)
		{
			DeserializeVer9(reader);
			GenerateExtras = reader.ReadBoolean();
			if (reader.ReadBoolean())
			{
				XProp = reader.ReadString();
			}
		}

		private void DeserializeVer9(BinaryReader reader)
		{
			DeserializeVer8(reader);
			CutMaxH = reader.ReadDouble();
			FillMaxH = reader.ReadDouble();
		}

		private void DeserializeVer8(BinaryReader reader)
		{
			DeserializeVer7(reader);
			SlopeInMaxH = reader.ReadDouble();
		}
		private void DeserializeVer7(BinaryReader reader)
		{
			this.DeserializeVer5(reader);
			SlopeOutOrIn = (Direction)reader.ReadInt32();
		}

		private void DeserializeVer5(BinaryReader reader)
		{
			DeserializeVer4(reader);
			var condition = (PlatFormCondition)reader.ReadInt32();
			// -1 leaves PlatformCondition as it was, for example the value set by the conditional
			// constructor.
			if (condition != (PlatFormCondition)(-1))
				PlatformCondition = condition;
		}

		private void DeserializeVer4(BinaryReader reader)
		{
			this.DeserializeVer2(reader);
			var subType = ((SubPlatformType)reader.ReadInt32());
			if (subType != (SubPlatformType)(-1))
				type = subType;
		}
		private void DeserializeVer2(BinaryReader reader)
		{
			this.DeserializeVer1(reader);
			var subLine = Line3D.Empty;
			subLine.Deserialize(reader);
			SlopeStartEdge = subLine;
		}

		private void DeserializeVer3(BinaryReader reader)
		{
			DeserializeVer2(reader);
			CutMaxH = reader.ReadDouble();
			FillMaxH = reader.ReadDouble();
		}
		private void DeserializeVer1(BinaryReader reader)
		{

			this.Name = reader.ReadString();
			this.PtList = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
			var platEdge = Line3D.Empty;
			platEdge.Deserialize(reader);
			PlatformEdge = platEdge;

			var cutFillOption = new CutFillRatio();
			cutFillOption.Deserialize(reader);
			CutFillOption = cutFillOption;

			var maxH = reader.ReadDouble();

			BermLength = reader.ReadDouble();

			SmallSlope = reader.ReadDouble();
			WhichLayer = reader.ReadInt32();

			// The version 1 layout has no separate slope start edge, so the platform edge is
			// copied into it; DeserializeVer2 replaces it for versions 2 and up.
			SlopeStartEdge = platEdge;
			this.CutMaxH = maxH;
			this.FillMaxH = maxH;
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
				// Versions 5 and 6 share one layout.
				case 6:
					this.DeserializeVer5(reader);
					break;
				case 7:
					this.DeserializeVer7(reader);
					break;
				case 8:
					this.DeserializeVer8(reader);
					break;
				case 9:
					this.DeserializeVer9(reader);
					break;
				case 10:
					this.DeserializeVer10(reader);
					break;
				default:
					throw new SerializeVersionNotFound(version);
			}
		}

		public void CopyTo(SubPlatform2 target)
		{
			Utilities.Interface.Copy.CopyObject(this, target);
		}

		public void CopyFrom(SubPlatform2 source)
		{
			Utilities.Interface.Copy.CopyObject(source, this);
		}
	}
}
