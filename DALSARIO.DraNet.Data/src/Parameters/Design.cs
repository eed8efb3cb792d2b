/*
 * Holds the drain design settings (velocity limits, flow and peak-flow methods, ARI, cascading
 * drains, depth limits and related switches) as observable properties, with nested culvert and
 * open-drain settings. The constructor builds the two nested objects and then calls LoadDefaults,
 * which resets them in place along with the scalar values. Serialize writes the fields in one
 * fixed order under version 9. Deserialize reads them back in that order and stops early for older
 * versions, so fields added later keep the values already held.
 */
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using System;

namespace DALSARIO.DraNet.Data.Parameters;

public class Design : ObservableObject, IMESSerializable
{
    /// <summary>
    /// Culvert and OpenDrain must be assigned before LoadDefaults runs, since LoadDefaults calls
    /// into both of them.
    /// </summary>
    public Design()
    {
        Culvert = new CulvertDesign();
        OpenDrain = new OpenDrainDesign();

        LoadDefaults();
    }

    /// <summary>
    /// Resets every setting except MinTC to its default. The nested designs are reset through their
    /// own LoadDefaults rather than replaced, so existing references to them stay valid.
    /// </summary>
    public void LoadDefaults()
    {
        Culvert.LoadDefaults();
        OpenDrain.LoadDefaults();

        MinVelocity = 0.8;
        MaxVelocity = 4;
        DrainFlowMethod = DrainFlowMethod.ConstantAverageVelocity;
        AverageDrainVelocity = 1;

        PeakFlowMethod = PeakFlowMethod.PeakFlows;
        ARI = ARIValues.TenYears;

        MaxGroundLevelGradient = 50;
        CascadingDrop = 150;
        UseCascadingDrains = CascadingDrainEnum.DontApply;

        IncludeWallHeight = false;

        MinDepth = 0;
        MaxDepth = 6;

        IncludeArealFactor = true;

        OptimizeDrainSize = true;

        IncludeCCF = DALSARIO.Parameters.PondCAD.CCFEnum.NotInclude;
    }

    public bool OptimizeDrainSize { get { return Get<bool>(); } set { Set(value); } }

    public CulvertDesign Culvert { get { return Get<CulvertDesign>(); } set { Set(value); } }

    public OpenDrainDesign OpenDrain { get { return Get<OpenDrainDesign>(); } set { Set(value); } }

    public double MinDepth { get { return Get<double>(); } set { Set(value); } }

    public double MaxDepth { get { return Get<double>(); } set { Set(value); } }

    public double MinVelocity { get { return Get<double>(); } set { Set(value); } }

    public double MaxVelocity { get { return Get<double>(); } set { Set(value); } }

    public DrainFlowMethod DrainFlowMethod { get { return Get<DrainFlowMethod>(); } set { Set(value); } }

    public double AverageDrainVelocity { get { return Get<double>(); } set { Set(value); } }

    /// <summary>
    /// Not touched by LoadDefaults, and only read back from files of version 8 or later.
    /// </summary>
    public double MinTC { get { return Get<double>(); } set { Set(value); } }
    public PeakFlowMethod PeakFlowMethod { get { return Get<PeakFlowMethod>(); } set { Set(value); } }

    public ARIValues ARI { get { return Get<ARIValues>(); } set { Set(value); } }

    public bool IncludeArealFactor { get { return Get<bool>(); } set { Set(value); } }

    public DALSARIO.Parameters.PondCAD.CCFEnum IncludeCCF { get { return Get<DALSARIO.Parameters.PondCAD.CCFEnum>(); } set { Set(value); } }

    public CascadingDrainEnum UseCascadingDrains { get { return Get<CascadingDrainEnum>(); } set { Set(value); } }

    public double MaxGroundLevelGradient { get { return Get<double>(); } set { Set(value); } }

    public double CascadingDrop { get { return Get<double>(); } set { Set(value); } }
    public bool IncludeWallHeight { get { return Get<bool>(); } set { Set(value); } }

    #region IMESSerializable Members

    /// <summary>
    /// Raise this when a field is appended to Serialize, and gate its read in Deserialize on the
    /// new number.
    /// </summary>
    uint IMESSerializable.Version
    {
        get { return 9; }
    }

    /// <summary>
    /// Field order here is the file format and must stay in step with the read order in
    /// Deserialize.
    /// </summary>
    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Culvert);
        writer.Write(OpenDrain);
        writer.Write(MinVelocity);
        writer.Write(MaxVelocity);
        writer.Write(DrainFlowMethod);
        writer.Write(AverageDrainVelocity);
        writer.Write(PeakFlowMethod);
        writer.Write(ARI);
        writer.Write(UseCascadingDrains);
        writer.Write(MaxGroundLevelGradient);
        writer.Write(CascadingDrop);
        writer.Write(IncludeWallHeight);
        writer.Write(MinDepth);
        writer.Write(MaxDepth);
        writer.Write(IncludeArealFactor);
        writer.Write(OptimizeDrainSize);
        writer.Write(MinTC);
        writer.Write(IncludeCCF);
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        // Files older than version 9 carry no CCF value, so they load as Include, not as the
        // NotInclude that LoadDefaults gives.
        IncludeCCF = DALSARIO.Parameters.PondCAD.CCFEnum.Include;
        Culvert = reader.ReadObject<CulvertDesign>();
        OpenDrain = reader.ReadObject<OpenDrainDesign>();
        MinVelocity = reader.ReadDouble();
        MaxVelocity = reader.ReadDouble();
        DrainFlowMethod = reader.ReadEnum<DrainFlowMethod>();
        AverageDrainVelocity = reader.ReadDouble();
        PeakFlowMethod = reader.ReadEnum<PeakFlowMethod>();
        // Each early return marks where an older format ended. A version 1 file stops after
        // PeakFlowMethod, and a version 5 file reads through MaxDepth and returns at the version 5
        // check.
        if (version == 1) return;
        ARI = reader.ReadEnum<ARIValues>();
        if (version == 2) return;
        // Up to version 3 this was stored as a bool: true reads as Auto, false as
        // DontApply.
        if (version <= 3)
        {
            bool useD50LinkedAsDrain = reader.ReadBoolean();
            UseCascadingDrains = useD50LinkedAsDrain ? CascadingDrainEnum.Auto : CascadingDrainEnum.DontApply;
        }
        else UseCascadingDrains = reader.ReadEnum<CascadingDrainEnum>();
        // These three fields follow the cascading setting in every format from version 3 up.
        MaxGroundLevelGradient = reader.ReadDouble();
        CascadingDrop = reader.ReadDouble();
        IncludeWallHeight = reader.ReadBoolean();
        if (version <= 4) return;
        MinDepth = reader.ReadDouble();
        MaxDepth = reader.ReadDouble();
        if (version <= 5) return;
        IncludeArealFactor = reader.ReadBoolean();
        if (version <= 6) return;
        OptimizeDrainSize = reader.ReadBoolean();
        if (version <= 7) return;
        // Read before IncludeCCF because Serialize writes MinTC first.
        MinTC = reader.ReadDouble();
        if (version <= 8) return;
        IncludeCCF = reader.ReadEnum<DALSARIO.Parameters.PondCAD.CCFEnum>();
    }

    #endregion IMESSerializable Members
}
