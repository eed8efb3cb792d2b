/*
 * Represents one superelevation value at a chainage, with its type and an optional curve mark, and
 * supports binary round-tripping and conversion to a plotting point.
 */
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine.Superelevation;

[System.Diagnostics.DebuggerDisplay("{Chainage}:({SuperE})", Name = "{Type}")]
public class SuperElevationItem : IMESSerialize
{
    public SuperElevationItem()
    {
    }

    public SuperElevationItem(double chainage, double supere, SuperEType type, string curveMark = null)
    {
        Type = type;
        Chainage = chainage;
        SuperE = supere;
        CurveMark = curveMark;
    }

    public string CurveMark { get; private set; }

    public SuperEType Type { get; set; }

    public double Chainage { get; set; }

    public double SuperE { get; set; }

    public override string ToString()
    {
        return string.Format("[{0}]-{1}:{{{2}}}", Type, Chainage.ToString("N3"), SuperE);
    }

    public PointD ToPointD()
    {
        // Scales the rate by 1000 for the y value; for example, 0.025 becomes 25.
        return new PointD(Chainage, SuperE * 1000);
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(((int)Type));
        writer.Write(Chainage);
        writer.Write(SuperE);
        // A presence flag is written before the optional string so Deserialize knows whether to
        // read it.
        writer.Write(CurveMark != null);
        if (CurveMark != null)
        {
            writer.Write(CurveMark);
        }
    }

    public void Deserialize(BinaryReader reader)
    {
        Type = (SuperEType)reader.ReadInt32();
        Chainage = reader.ReadDouble();
        SuperE = reader.ReadDouble();
        // When the flag is false, CurveMark keeps whatever it held before, which is null for a
        // newly constructed item.
        if (reader.ReadBoolean())
        {
            CurveMark = reader.ReadString();
        }
    }
}
