/*
 * Models pre-development time of concentration in one of two ways chosen by the parent's PreDevTc:
 * the natural-catchment formula, which uses the parent's catchment area and the flow path
 * converted from metres to kilometres, or overland sheet flow plus drain time. Tc is a stored
 * value, and TcComputed is worked out again on every read; ComputeTc copies the second into the
 * first and marks the parent as changed. Save and load use a version number, and layouts 4 and 5
 * differ only in how the IDF coefficients are stored.
 */
using System.IO;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project;

public sealed class OSDPreDevelopment_MSMA2 : BaseOSDDevelopment_MSMA2, IMESSerialize, IMESCopy<OSDPreDevelopment_MSMA2>
{
    #region Design Input

    // OSD pre dev is entirely pervious area

    #region inputs for time of concentration calculation
    
    private double L = 400;
    /// <summary>
    /// In metres; the natural-catchment formula converts it to kilometres.
    /// </summary>
    public double FlowPathLength
    {
        get => L;
        set
        {
            L = value;
            ResetOutput();
        }
    }

    /// <summary>
    /// DrainageLength, DrainVelocity and ManningRoughness are plain auto-properties, so changing
    /// them does not call ResetOutput. DrainageLength and DrainVelocity start at 0.
    /// </summary>
    public double DrainageLength { get; set; }

    public double DrainVelocity { get; set; }

    private double S = 2;
    public double FlowPathSlope
    {
        get => S;
        set
        {
            S = value;
            // Zero or negative slopes are stored as 0.01, ten times the post-development floor.
            if (S <= 0)
                S = 0.01;
            ResetOutput();
        }
    }

    /// <summary>
    /// Does not matter Natural catchment or not
    /// </summary>
    public bool InHectare { get; set; } = true;

    /// <summary>
    /// n
    /// </summary>
    public double ManningRoughness { get; set; } = 0.015;
    #endregion

    #endregion

    #region Design Output
    /// <summary>
    /// Compute time of concentration
    /// </summary>
    public void ComputeTc()
    {
        // This is the only place here where the computed value is copied into Tc, so Tc stays at
        // its previous value until this method runs.
        Tc = TcComputed;
        _parent.ProjectProgress = ProjectStateEnum.InputChanged;
    }

    /// <summary>
    /// Drain time
    /// L = Length from upstream
    /// </summary>
    public double DrainTime
    {
        get
        {
            ITimeFlowCalc drainTime = new PipeFTC
            {
                L = DrainageLength,
                V = DrainVelocity,
            };
            drainTime.Calculate();

            // A NaN from PipeFTC becomes 0, so the overland-plus-drain sum stays a number when no
            // drain is entered.
            return double.IsNaN(drainTime.Value) ? 0 : drainTime.Value;
        }
    }

    /// <summary>
    /// To OverlandSheetFlowTravelTime
    /// </summary>
    public double OverlandSheetFlowTravelTime
    {
        get
        {
            ITimeFlowCalc to = new OverlandFTC
            {
                L = FlowPathLength, S = FlowPathSlope, n = ManningRoughness,
            };
            to.Calculate();

            return to.Value;
        }
    }
    public double Tc { get; set; } = 25.585;
    public double TcComputed
    {
        get
        {
            // Any PreDevTc value other than BransbyWilliamEquation takes the overland-plus-drain
            // branch. AreaInKM2 is the inverse of InHectare, so the default true passes the area
            // as hectares.
            if (_parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
            {
                ITimeFlowCalc scstc = new NaturalCatchmentFTC
                {
                    AreaInKM2 = !InHectare,
                    Area = _parent.CatchmentArea,
                    L = UnitConverter.FromMToKm(FlowPathLength),
                    S = FlowPathSlope,
                };
                scstc.Calculate();
                return scstc.Value;
            }
            else //CADPIPE
                return OverlandSheetFlowTravelTime + DrainTime;
        }
    }
    #endregion

    /// <summary>
    /// The parent's PreDevTc and CatchmentArea must already be set, because the Tc getters read
    /// them.
    /// </summary>
    public OSDPreDevelopment_MSMA2(IOSDProject_MSMA2 parent, double defaultImpArea, double defaultPervArea) : base(parent)
    {
        ImperviousCatchmentArea = defaultImpArea;
        PerviousCatchmentArea = defaultPervArea;
        GetTimeConcentration();
    }

    public override double RawTC
    {
        get
        { 
            // Same branch and inputs as TcComputed, so the two return the same value for the same
            // state.
            if (_parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
            {
                ITimeFlowCalc scstc = new NaturalCatchmentFTC
                {
                    AreaInKM2 = !InHectare,
                    Area = _parent.CatchmentArea,
                    L = UnitConverter.FromMToKm(FlowPathLength),
                    S = FlowPathSlope,
                };
                scstc.Calculate();
                return scstc.Value;
            }
            else //CADPIPE
                return OverlandSheetFlowTravelTime + DrainTime;
        }
    }

    #region Save & Load

    /// <summary>
    /// Always writes layout 5. Of the Tc inputs, only FlowPathLength and FlowPathSlope are written,
    /// so InHectare, ManningRoughness, DrainageLength and DrainVelocity are not restored on load.
    /// </summary>
    public new void Serialize(BinaryWriter writer)
    {
        int ver = 5;
        writer.Write(ver);
        SerializeVer5(writer);
    }

    private void SerializeVer5(BinaryWriter writer)
    {
        writer.Write(FlowPathLength);
        writer.Write(FlowPathSlope);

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
        writer.Write(RunoffCoeff_Impv);
        writer.Write(RunoffCoeff_Perv);
        writer.Write(RunoffImpervStatusText);
        writer.Write(RunoffPervStatusText);
        SerializeHelper.Serialize(writer, userIntensity);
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
                dv3(reader);
                break;

            case 4:
                DeserializeVer4(reader);
                break;

            case 5:
                DeserializeVer5(reader);
                break;
        }
    }

    private void DeserializeVer5(BinaryReader reader)
    {
        // Going through the setters calls ResetOutput and clamps slopes of 0 or less before the
        // stored tc and TimeOfConcentration are read back.
        FlowPathLength = reader.ReadDouble();
        FlowPathSlope = reader.ReadDouble();

        tc = reader.ReadDouble();
        TimeOfConcentration = reader.ReadDouble();
        ARI = (ARIValues)reader.ReadInt32();

        PerviousCatchmentArea = reader.ReadDouble();

        RunoffCoeff_Perv = reader.ReadDouble();
        IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
        ImperviousCatchmentArea = reader.ReadDouble();
        RunoffCoeff_Impv = reader.ReadDouble();
        IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

        IDFCoefficient = IMESSerializeHelper.Read<IDFCoefficient>(reader);
        RunoffCoeff_Impv = reader.ReadDouble();
        RunoffCoeff_Perv = reader.ReadDouble();
        RunoffImpervStatusText = reader.ReadString();
        RunoffPervStatusText = reader.ReadString();

        userIntensity = SerializeHelper.DeserializeNullableDouble(reader);
    }

    private void DeserializeVer4(BinaryReader reader)
    {
        FlowPathLength = reader.ReadDouble();
        FlowPathSlope = reader.ReadDouble();

        tc = reader.ReadDouble();
        TimeOfConcentration = reader.ReadDouble();
        ARI = (ARIValues)reader.ReadInt32();

        PerviousCatchmentArea = reader.ReadDouble();

        RunoffCoeff_Perv = reader.ReadDouble();
        IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
        ImperviousCatchmentArea = reader.ReadDouble();
        RunoffCoeff_Impv = reader.ReadDouble();
        IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
        // Layout 4 holds the IDF data as four doubles and a boolean; the boolean is discarded, and
        // the doubles are rebuilt into Coefficients.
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
    }


    private void dv1(BinaryReader reader)
    {
        // Layouts 1 and 2 are the same: four doubles written straight into backing fields.
        runoffCImpv = reader.ReadDouble();
        runoffCPerv = reader.ReadDouble();
        discharge = reader.ReadDouble();
        calcIntensity = reader.ReadDouble();
    }

    private void dv2(BinaryReader reader)
    {
        runoffCImpv = reader.ReadDouble();
        runoffCPerv = reader.ReadDouble();
        discharge = reader.ReadDouble();
        calcIntensity = reader.ReadDouble();
    }

    private void dv3(BinaryReader reader)
    {
        runoffCImpv = reader.ReadDouble();
        runoffCPerv = reader.ReadDouble();
        discharge = reader.ReadDouble();
        calcIntensity = reader.ReadDouble();
        // Layout 3 adds the two status strings after the layout 1 fields.
        runoffImpervStatusText = reader.ReadString();
        runoffPervStatusText = reader.ReadString();
    }

    #endregion

    public void CopyTo(OSDPreDevelopment_MSMA2 target)
    {
        this.CopyObject(target);
    }

    public void CopyFrom(OSDPreDevelopment_MSMA2 source)
    {
        source.CopyObject(this);
    }
}
