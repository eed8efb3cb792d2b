/*
 * Pairs platform lines with terrain lines by index and classifies each pair as cut, fill or
 * neither. It adds up the areas of the four-sided shapes between the lines of each pair.
 * Serialization writes version 1, then the name, lot number and both line lists. MetaData,
 * PlatformLineSegment and the two line points are not written.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;

using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWReport.CutSection;

public class PlatformTerrainSection : IMESSerialize
{
	/// <summary>
	/// These First and Last shortcuts throw on an empty list.
	/// </summary>
	public Line3D FirstPlatformLine => PlatformLines.First();

	public Line3D FirstTerrianLine => TerrainLines.First();

	public Line3D LastPlatformLine => PlatformLines.Last();

	public Line3D LastTerrianLine => TerrainLines.Last();

    public List<Line3D> PlatformLines { get; private set; }

	public SortedDictionary<int, PlatformSegmentInfo> MetaData { get; }

	public List<int> PlatformLineSegment { get; }
	public List<Line3D> TerrainLines { get; private set; }

	/// <summary>
	/// Indexes PlatformLines with each TerrainLines index, so the platform list needs at least as
	/// many lines. Vertices go terrain start, terrain end, platform end, platform start, which
	/// walks the shape's outline without crossing. Abs removes the sign that the winding direction
	/// gives.
	/// </summary>
	public double TotalFillArea()
	{
		double num = 0.0;
		for (int i = 0; i < TerrainLines.Count; i++)
		{
			if (CutOrFill(i) == CutFillEnum.Fill)
			{
				Polygon3D polygon3D = new Polygon3D(new Point3D[4]
				{
					TerrainLines[i].StartPoint,
					TerrainLines[i].EndPoint,
					PlatformLines[i].EndPoint,
					PlatformLines[i].StartPoint
				});
				num += Math.Abs(polygon3D.Area());
			}
		}
		return num;
	}

	/// <summary>
	/// Same shape and summing as TotalFillArea, but it keeps only the pairs classed as cut.
	/// </summary>
	public double TotalCutArea()
	{
		double num = 0.0;
		for (int i = 0; i < TerrainLines.Count; i++)
		{
			if (CutOrFill(i) == CutFillEnum.Cut)
			{
				Polygon3D polygon3D = new Polygon3D(new Point3D[4]
				{
					TerrainLines[i].StartPoint,
					TerrainLines[i].EndPoint,
					PlatformLines[i].EndPoint,
					PlatformLines[i].StartPoint
				});
				num += Math.Abs(polygon3D.Area());
			}
		}
		return num;
	}

	public CutFillEnum CutOrFill(int index)
	{
		if (TerrainLines[index].IsLineOverlap(PlatformLines[index]))
		{
			return CutFillEnum.NoCutNoFill;
		}
		// Only the midpoint heights decide the result. Terrain mid Z 5 against platform mid Z 3
		// gives Cut, and equal heights give Fill.
		return (!(TerrainLines[index].MidPoint.Z > PlatformLines[index].MidPoint.Z)) ? CutFillEnum.Fill : CutFillEnum.Cut;
	}

	public Line3D GetHigherLine(int lineIndex)
	{
		// Only start heights are compared. On a tie both GetHigherLine and GetLowerLine return the
		// platform line.
		if (!(PlatformLines[lineIndex].StartPoint.Z < TerrainLines[lineIndex].StartPoint.Z))
		{
            return PlatformLines[lineIndex];
		}
		return TerrainLines[lineIndex];
	}

	public Line3D GetLowerLine(int lineIndex)
	{
		if (!(PlatformLines[lineIndex].StartPoint.Z > TerrainLines[lineIndex].StartPoint.Z))
        {
            return PlatformLines[lineIndex];
		}
		return TerrainLines[lineIndex];
	}

	public string PlatformName { get; set; }
	public string LotNumber { get; set; }
	public PointD? FirstLinePoint { get;  internal set; }
    public PointD? LastLinePoint { get;  internal set; }

	public PlatformTerrainSection()
	{
		PlatformName = "";
		LotNumber = "";
		PlatformLines = new List<Line3D>();
		TerrainLines = new List<Line3D>();
		PlatformLineSegment = new List<int>();
		MetaData = new SortedDictionary<int, PlatformSegmentInfo>();
    }
    public void Serialize(BinaryWriter writer)
	{
		// The version number leads the stream so that Deserialize can pick the matching reader.
		int value = 1;
		writer.Write(value);
		writer.Write(PlatformName);
		writer.Write(LotNumber);
		PlatformLines.SerializeWithTypes(writer);
		TerrainLines.SerializeWithTypes(writer);
	}

	public void Deserialize(BinaryReader reader)
	{
		int num = reader.ReadInt32();
		if (num == 1)
		{
			dserialize1(reader);
			return;
		}
		// Any version other than 1 is rejected with an exception.
		throw new SerializeVersionNotFound(num);
	}
	private void dserialize1(BinaryReader reader)
	{
		PlatformName = reader.ReadString();
		LotNumber = reader.ReadString();
		// The lists are replaced, not merged. MetaData and PlatformLineSegment keep whatever they
		// held before.
		PlatformLines = reader.DeserializeListWithTypes<Line3D>();
		TerrainLines = reader.DeserializeListWithTypes<Line3D>();
	}
}
