/*
 * Models post-development flow time as overland sheet flow (path length, slope, Manning roughness)
 * plus drain flow (drainage length and velocity), and RawTC is their sum. Each input setter calls
 * ResetOutput so earlier results are dropped once an input changes. The time values are recomputed
 * on every read by building OverlandFTC or PipeFTC calculators. Save and load use a version
 * number; versions 1 and 2 restore only stored results into backing fields, while 3 and 4 restore
 * inputs, areas, coefficients and IDF data.
 */
using System.IO;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project;

public sealed class OSDPostDevelopment_MSMA2 : BaseOSDDevelopment_MSMA2, IMESSerialize, IMESCopy<OSDPostDevelopment_MSMA2>
{
    #region Design Input

    #region inputs for time of concentration calculation

    private double n = 0.03;
    public double OverlandFlowPathLength
    {
        get => L;
        set
        {
            L = value;
            ResetOutput();
        }
    }

    private double L = 10;

    private double S = 2;
    public double OverlandSurfaceSlope
    {
        get => S;
        set
        {
            S = value;
            // Zero or negative slopes are stored as 0.001; for example, setting −5 keeps 0.001.
            if (S <= 0)
                S = 0.001;
            ResetOutput();
        }
    }

    public double ManningRoughness
    {
        get => n;
        set
        {
            n = value;
            ResetOutput();
        }
    }

    private double L1 = DefaultDrainageLength;

    public double DrainageLength
    {
        get => L1;
        set
        {
            L1 = value;
            ResetOutput();
        }
    }

    private double V = DefaultDrainVelocity;

    public double DrainVelocity
    {
        get => V;
        set
        {
            V = value;
            ResetOutput();
        }
    }

    private const double DefaultDrainVelocity = 1;
    private const double DefaultDrainageLength = 350;
    #endregion

    #endregion

    /// <summary>
    /// Areas are assigned and IncludeCCF is set before GetTimeConcentration runs, so that call sees
    /// them.
    /// </summary>
    public OSDPostDevelopment_MSMA2(IOSDProject_MSMA2 parent, double defaultImpArea, double defaultPervArea) : base(parent)
    {
        ImperviousCatchmentArea = defaultImpArea;
        PerviousCatchmentArea = defaultPervArea;
        this.IncludeCCF = true;
        GetTimeConcentration();
    }

    /// <summary>
    /// Provide area
    /// </summary>
    public bool InputEnabled { get; set; }

    /// <summary>
    /// Hides the base method and forwards to it; the input setters above call this method.
    /// </summary>
    public new void ResetOutput()
    {
        base.ResetOutput();
    }

    #region Output
    /// <summary>
    /// To
    /// </summary>
    public double To => OverlandSheetFlowTravelTime;

    /// <summary>
    /// OverlandFTC - based on length
    /// L = OverlandFlowPathLength
    /// S = OverlandSurfaceSlope
    /// n (for turfed surface) = ManningRoughness
    /// </summary>
    public double OverlandSheetFlowTravelTime
    {
        get
        {
            // Builds a new calculator on each read, so the value always reflects the current L, S
            // and n.
            ITimeFlowCalc to = new OverlandFTC
            {
                L = OverlandFlowPathLength, S = OverlandSurfaceSlope, n = ManningRoughness,
            };
            to.Calculate();
            return to.Value;
        }
    }

    /// <summary>
    /// Td
    /// </summary>
    public double Td => DrainTime;

    /// <summary>
    /// PipeFTC
    /// L = Length from upstream
    /// V = DrainVelocity
    /// </summary>
    public double DrainTime
    {
        get
        {
            // Unlike pre-development DrainTime, a NaN from PipeFTC is returned as it is and
            // carries into RawTC.
            ITimeFlowCalc drainTime = new PipeFTC
            {
                L = DrainageLength,
                V = DrainVelocity,
            };
            drainTime.Calculate();
            return drainTime.Value;
        }
    }

    public override double RawTC => DrainTime + OverlandSheetFlowTravelTime;
    #endregion

    #region Save & Load
    /// <summary>
    /// Always writes layout 4; the field order must match DeserializeVer4.
    /// </summary>
    public new void Serialize(BinaryWriter writer)
    {
        int ver = 4;
        writer.Write(ver);
        SerializeVer4(writer);
    }

    private void SerializeVer4(BinaryWriter writer)
    {
        writer.Write(OverlandFlowPathLength);
        writer.Write(OverlandSurfaceSlope);
        writer.Write(ManningRoughness);
        writer.Write(DrainageLength);
        writer.Write(DrainVelocity);

        writer.Write(tc);
        writer.Write(TimeOfConcentration);
        writer.Write((int)ARI);

        writer.Write(PerviousCatchmentArea);
        writer.Write(RunoffCoeff_Perv);
        writer.Write(IsCustomRunoffCoeff_Pre);

        writer.Write(ImperviousCatchmentArea);
        writer.Write(RunoffCoeff_Impv);
        writer.Write(IsCustomRunoffCoeff_Impv);

        IMESSerializeHelper.Write(writer, IDFCoefficient);
        // The two runoff coefficients are written a second time here, and the reader consumes both
        // copies to stay aligned; the later read sets the final value.
        writer.Write(RunoffCoeff_Impv);
        writer.Write(RunoffCoeff_Perv);
        writer.Write(RunoffImpervStatusText);
        writer.Write(RunoffPervStatusText);

        SerializeHelper.Serialize(writer, userIntensity);
        writer.Write(InputEnabled);
    }

    public new void Deserialize(BinaryReader reader)
    {
        int ver = reader.ReadInt32();
        // An unknown version reads nothing more than the version number.
        switch (ver)
        {
            case 1:
                dv1(reader);
                break;

            case 2:
                dv2(reader);
                break;

            case 3:
                Deserializever3(reader);
                break;

            case 4:
                DeserializeVer4(reader);
                break;
        }
    }

    private void DeserializeVer4(BinaryReader reader)
    {
        // Inputs are assigned through their setters, so each one also calls ResetOutput, and
        // slopes of 0 or less are clamped.
        OverlandFlowPathLength = reader.ReadDouble();
        OverlandSurfaceSlope = reader.ReadDouble();
        ManningRoughness = reader.ReadDouble();

        DrainageLength = reader.ReadDouble();
        DrainVelocity = reader.ReadDouble();

        tc = reader.ReadDouble();
        TimeOfConcentration = reader.ReadDouble();
        ARI = (ARIValues)reader.ReadInt32();

        PerviousCatchmentArea = reader.ReadDouble();

        RunoffCoeff_Perv = reader.ReadDouble();
        IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
        ImperviousCatchmentArea = reader.ReadDouble();
        RunoffCoeff_Impv = reader.ReadDouble();
        IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

        // Layout 4 stores the IDF coefficient as a serialized object; layout 3 stores raw numbers
        // instead.
        IDFCoefficient = IMESSerializeHelper.Read<IDFCoefficient>(reader);
        RunoffCoeff_Impv = reader.ReadDouble();
        RunoffCoeff_Perv = reader.ReadDouble();
        RunoffImpervStatusText = reader.ReadString();
        RunoffPervStatusText = reader.ReadString();

        userIntensity = SerializeHelper.DeserializeNullableDouble(reader);
        InputEnabled = reader.ReadBoolean();
    }

    private void Deserializever3(BinaryReader reader)
    {
        OverlandFlowPathLength = reader.ReadDouble();
        OverlandSurfaceSlope = reader.ReadDouble();
        ManningRoughness = reader.ReadDouble();

        DrainageLength = reader.ReadDouble();
        DrainVelocity = reader.ReadDouble();

        tc = reader.ReadDouble();
        TimeOfConcentration = reader.ReadDouble();
        ARI = (ARIValues)reader.ReadInt32();

        PerviousCatchmentArea = reader.ReadDouble();

        RunoffCoeff_Perv = reader.ReadDouble();
        IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
        ImperviousCatchmentArea = reader.ReadDouble();
        RunoffCoeff_Impv = reader.ReadDouble();
        IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
        // Layout 3 holds the IDF data as four doubles and a boolean; the boolean is read only to
        // advance the stream, and the four doubles are rebuilt into Coefficients.
        double X1 = reader.ReadDouble();
        double X2 = reader.ReadDouble();
        double X3 = reader.ReadDouble();
        double e = reader.ReadDouble();
        reader.ReadBoolean();
        IDFCoefficient.Coefficients = new(X1, X2, X3, e, 1);
        RunoffCoeff_Impv = reader.ReadDouble();
        RunoffCoeff_Perv = reader.ReadDouble();
        RunoffImpervStatusText = reader.ReadString();
        RunoffPervStatusText = reader.ReadString();

        userIntensity = SerializeHelper.DeserializeNullableDouble(reader);
        InputEnabled = reader.ReadBoolean();
    }

    private void dv1(BinaryReader reader)
    {
        // The first two doubles of layout 1 are read and discarded; the remaining values go into
        // backing fields and bypass property setters.
        reader.ReadDouble();
        reader.ReadDouble();
        runoffCImpv = reader.ReadDouble();
        runoffCPerv = reader.ReadDouble();
        discharge = reader.ReadDouble();
        calcIntensity = reader.ReadDouble();
    }

    private void dv2(BinaryReader reader)
    {
        dv1(reader);
        // Layout 2 is layout 1 followed by the two status strings.
        runoffImpervStatusText = reader.ReadString();
        runoffPervStatusText = reader.ReadString();
    }
    #endregion

    public void CopyTo(OSDPostDevelopment_MSMA2 target)
    {
        this.CopyObject(target);
    }

    public void CopyFrom(OSDPostDevelopment_MSMA2 source)
    {
        source.CopyObject(this);
    }
}
