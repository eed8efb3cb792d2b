/*
 * Holds the numbers of one overflow and discharge check. SumCA is computed on each read as C1·A1 +
 * C2·A2; for example, 0.5·2 + 0.9·1 = 1.9. The other values are set from outside and saved in a
 * fixed order.
 */
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project;

public sealed class SSROutput : IMESSerialize
{
    public double td { get; set; } //Pre Dev

    public double I { get; set; } //unchanged post dev

    public double C1 { get; set; }

    public double A1 { get; set; }

    public double C2 { get; set; }

    public double A2 { get; set; }

    public double SumCA => C1 * A1 + C2 * A2;

    public double Qoverflow { get; set; }

    public double Qd { get; set; }

    public double PSD { get; set; }

    public double c { get; set; }

    public double d { get; set; }

    public double SSR { get; set; }

    /// <summary>
    /// Not written by Serialize and not read by Deserialize, so it keeps its default after a load.
    /// </summary>
    public double Qpre70 { get; set; }
    public double QsecondaryOutletCapacity { get; set; }

    #region inter-operation

    public void Serialize(BinaryWriter writer)
    {
        int version = 1;
        writer.Write(version);

        writer.Write(td);
        writer.Write(I);
        writer.Write(C1);
        writer.Write(A1);
        writer.Write(C2);
        writer.Write(A2);
        writer.Write(Qoverflow);
        writer.Write(Qd);
        writer.Write(PSD);
        writer.Write(c);
        writer.Write(d);
        writer.Write(SSR);
        writer.Write(QsecondaryOutletCapacity);
    }

    public void Deserialize(BinaryReader reader)
    {
        // The version is read but not checked, so every file is read with the layout 1 order.
        int version = reader.ReadInt32();

        td = reader.ReadDouble();
        I = reader.ReadDouble();
        C1 = reader.ReadDouble();
        A1 = reader.ReadDouble();
        C2 = reader.ReadDouble();
        A2 = reader.ReadDouble();
        Qoverflow = reader.ReadDouble();
        Qd = reader.ReadDouble();
        PSD = reader.ReadDouble();
        c = reader.ReadDouble();
        d = reader.ReadDouble();
        SSR = reader.ReadDouble();
        QsecondaryOutletCapacity = reader.ReadDouble();
    }

    #endregion

}
