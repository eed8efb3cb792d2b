/*
 * Holds one OSD project: the site (state, location, coordinates), the catchment area, and five
 * calculation parts (pre- and post-development runoff, pond sizing, pond detailing, pipe
 * discharge) that each receive this object as their parent. Setters on area and location push
 * values into the pre- and post-development parts, mark the project as changed, and clear their
 * outputs. Derived values such as Tf, LocationIndex and NearestLocation are computed on every read
 * from the parts and from the shared FC4UrbanCentre list. Binary save and load write a version
 * number and then the fields and each part in a fixed order, and the reader must follow that same
 * order.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project;

[Description("OSD MSMA 2")]
public class BaseOSDProject_MSMA2 : IOSDProject_MSMA2, IPMProject, INotifyPropertyChanged, IMESSerialize, IMESCopy<BaseOSDProject_MSMA2>
{
    public ParaIDF ParaIDF { get; }

    public bool ProceedToOrificeDesign { get; set; } = true;

    public string Name { get; set; } = string.Empty;

    public bool GraphShowPoint { get; set; } = true;

    public string State { get; set; } = string.Empty;

    public string Location { get; set; } = string.Empty;

    /// <summary>
    /// Get-only static with no initializer, so it keeps the default false.
    /// </summary>
    public static bool IncludeArealReductor { get; }

    /// <summary>
    /// check list for graph display
    /// </summary>
    public int[] checkedList { get; set; } = [];

    /// <summary>
    /// PreDevTc and CatchmentArea are set before the development parts are built, because PreDev's
    /// Tc getters read both from this parent.
    /// </summary>
    public BaseOSDProject_MSMA2(ParaIDF paraIDF, ParaOSD osdParam)
    {
        ParaIDF = paraIDF;
        PreDevTc = TcCalculationMethod.BransbyWilliamEquation;
        CCFApplicability = paraIDF.CCFApplicability;

        Type                          = PondProject.BelowGround;
        // PreDev and PostDev are still null here, so the CatchmentArea setter skips them; the
        // constructors below receive the same area directly (pre-development all pervious,
        // post-development all impervious).
        CatchmentArea                 = 0.8;
        PreDev                        = new OSDPreDevelopment_MSMA2(this, 0.0, CatchmentArea);
        PostDev                       = new OSDPostDevelopment_MSMA2(this, CatchmentArea, 0.0);
        PondSizing                    = new(this, osdParam);
        PondDetailing                 = new(this);
        PipeDesign                    = new(this);
        ProjectProgress               = ProjectStateEnum.Initial;
    }

    public bool IsLegacyProject => true;

    public bool CanProceedToCalculation => true;

    public string? ToolTip => null;

    /// <summary>
    /// Tf = TC_post_dev + ((TC_post_dev / 3 – TC_post_dev) * (PSD / Qout))
    /// PSD -> FDIOutputD
    /// Qout -> FDIQoutput
    /// TcPostDev -> FDITC
    /// </summary>
    public double Tf
    {
        // Computes Tf = Tc + (Tc/3 − Tc)·(PSD/Qout) on every read; for example, Tc = 30, PSD = 1
        // and Qout = 2 give (10 − 30)·0.5 + 30 = 20. A zero Discharge makes the double division
        // give infinity or NaN.
        get
        {
            var tf       = PostDev.TimeOfConcentration / 3;
            var tcPostDev = PostDev.TimeOfConcentration;
            var qout     = PostDev.Discharge;
            var psd      = PondSizing.PSD;
            return ((tf - tcPostDev) * (psd / qout)) + tcPostDev;
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new(propertyName));
    }

    public bool GraphShowValue { get; set; }
    public ProjectStateEnum ProjectProgress { get; set; }

    public OSDGroundLevel Type { get; set; }

    /// <summary>
    /// Find location index
    /// </summary>
    public int LocationIndex
    {
        // Returns −1 when no FC4UrbanCentre entry has this Location; otherwise returns the first
        // index that FindIndex yields, so with duplicate names the earliest entry wins.
        get
        {
            if (!FC4UrbanCentre.Instance.List.Any(fc => fc.Location == Location))
                return -1;
            return IEnumerableExtensions.FindIndex(FC4UrbanCentre.Instance.List, fc => fc.Location == Location)
                .First();
        }
    }

    #region Neraest location

    public double LatitudeDeg { get; set; }

    public double LatitudeMin { get; set; }

    public double LatitudeSec { get; set; }

    public double Latitude
    {
        get
        {
            // NaN in any part gives NaN; otherwise the result is degrees plus minutes/60 plus
            // seconds/3600, e.g. 3° 30′ 0″ gives 3.5. Negative degrees are first shifted by 360.
            if (!double.IsNaN(LatitudeDeg) && !double.IsNaN(LatitudeMin) && !double.IsNaN(LatitudeSec))
            {
                double LatDeg;
                if (LatitudeDeg >= 0)
                    LatDeg = LatitudeDeg;
                else
                    LatDeg = 360 + LatitudeDeg;

                return LatDeg + LatitudeMin / 60 + LatitudeSec / 3600;
            }
            else
                return double.NaN;
        }
    }

    public double LongitudeDeg { get; set; }

    public double LongitudeMin { get; set; }

    public double LongitudeSec { get; set; }

    public double Longitude
    {
        get
        {
            // Same conversion as Latitude: NaN in any part gives NaN, and negative degrees are
            // shifted by 360 before minutes/60 and seconds/3600 are added.
            if (!double.IsNaN(LongitudeDeg) && !double.IsNaN(LongitudeMin) && !double.IsNaN(LongitudeSec))
            {
                double LongDeg;
                if (LongitudeDeg >= 0)
                    LongDeg = LongitudeDeg;
                else
                    LongDeg = 360 + LongitudeDeg;
                return LongDeg + LongitudeMin / 60 + LongitudeSec / 3600;
            }
            else
                return double.NaN;
        }
    }

    /// <summary>
    /// Written only as a side effect of reading NearestLocation, so it is current only after that
    /// getter has run.
    /// </summary>
    public int NearestLocationIndex { get; set; }

    public string NearestLocation
    {
        get
        {
            // All six coordinate parts at zero count as "not entered", which gives an empty string
            // and NaN distance rather than a lookup at 0,0.
            if (!double.IsNaN(Latitude) && !double.IsNaN(Longitude) &&
                (LatitudeDeg != 0 || LatitudeSec != 0 || LatitudeMin != 0 ||
                 LongitudeDeg != 0 || LongitudeMin != 0 || LongitudeSec != 0))
            {
                NearestGaugeLocation nearestLocation = new(Latitude, Longitude);
                nearestLocation.calculate();
                // This getter updates NearestLocationIndex and distance each time it is read, so
                // reading it is what refreshes those two properties.
                NearestLocationIndex = nearestLocation.NearestLocation;
                distance = nearestLocation.distance;
                return
                    FC4UrbanCentre.Instance.List[nearestLocation.NearestLocation].State + " - " +
                    FC4UrbanCentre.Instance.List[nearestLocation.NearestLocation].Location;
            }
            else
            {
                distance = double.NaN;
                return String.Empty;
            }
        }
    }

    public double distance { get; set; }

    #endregion

    private double catchmentArea;

    public double CatchmentArea
    {
        get => catchmentArea;
        set
        {
            // An equal value returns early, so re-setting the same area neither rewrites the parts
            // nor marks the project as changed.
            if (catchmentArea != value)
            {
                catchmentArea            = value;
                // The null checks cover the constructor, which sets the area before PreDev and
                // PostDev exist.
                if (PreDev != null)
                {
                    // Pre-development gets the whole area as pervious and post-development gets it
                    // as impervious, which overwrites any split set earlier.
                    PreDev.PerviousCatchmentArea   = catchmentArea;
                    PreDev.ImperviousCatchmentArea = 0;
                }
                if (PostDev != null)
                {
                    PostDev.ImperviousCatchmentArea = catchmentArea;
                    PostDev.PerviousCatchmentArea   = 0;
                }
                ProjectProgress                = ProjectStateEnum.InputChanged;
            }
        }
    }

    public OSDPreDevelopment_MSMA2 PreDev { get; }
    public OSDPostDevelopment_MSMA2 PostDev { get; }
    public PondSizingDevelopment_MSMA2 PondSizing { get; }
    public PondDetailingDevelopment_MSMA2 PondDetailing { get; }
    public PipeDischargeDesign_MSMA2 PipeDesign { get; }
    public TcCalculationMethod PreDevTc { get; set; }
    public QComparison QComparison { get; set; }
    public CCFApplicabilityEnum CCFApplicability { get; set; }

    public void ResetGraphSetting()
    {
        GraphShowValue = false;
        GraphShowPoint = true;
    }

    public void SetLocation(string state, string loc)
    {
        State = state;
        Location = loc;

        ProjectProgress = ProjectStateEnum.InputChanged;
        // IDF recalculation runs only when both the state and the location are non-empty.
        // Coefficients and outputs of both developments are reset in every case.
        if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(Location))
        {
            PondSizing.updateIDFCalc();
        }


        PreDev.ResetCoefficients();
        PostDev.ResetCoefficients();

        // must reset output
        PreDev.ResetOutput();
        PostDev.ResetOutput();
    }

    #region Save & Load
    /// <summary>
    /// Always writes layout 5; Deserialize must accept it, and any change to the field order here
    /// needs a new version number and a matching reader.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        int ver = 5;
        writer.Write(ver);
        SerializeVer5(writer);
    }

    private void SerializeVer5(BinaryWriter writer)
    {
        writer.Write((int)Type.Type);
        writer.Write(GraphShowPoint);
        writer.Write(GraphShowValue);
        writer.Write((int)ProjectProgress);
        writer.Write(State);
        writer.Write(Location);

        writer.Write(LatitudeDeg);
        writer.Write(LatitudeMin);
        writer.Write(LatitudeSec);
        writer.Write(LongitudeDeg);
        writer.Write(LongitudeMin);
        writer.Write(LongitudeSec);

        writer.Write(catchmentArea);
        writer.Write(ProceedToOrificeDesign);
        PreDev.Serialize(writer);
        PostDev.Serialize(writer);
        PondSizing.Serialize(writer);
        PondDetailing.Serialize(writer);
        PipeDesign.Serialize(writer);
    }

    public void Deserialize(BinaryReader reader)
    {
        int ver = reader.ReadInt32();
        // Version 1 stored only pipe design, 2 stored the five parts, 3 added the orifice flag,
        // and 4 and 5 share one layout. Any other number reads nothing after the version.
        switch (ver)
        {
            case 1:
                PipeDesign.Deserialize(reader);
                break;

            case 2:
                DeserializeVer2(reader);
                break;

            case 3:
                DeserializeVer3(reader);
                break;

            case 4:
            case 5:
                DeserializeVer4_5(reader);
                break;
        }

        // Files up to version 4 get a CCF correction of both IDF coefficient sets after loading,
        // keyed by LocationIndex, which is −1 when the loaded Location is not in the list.
        if (ver <= 4)
        {
            CorrectionUtils.CCFCorrection(PreDev.IDFCoefficient, PreDev.ARI, LocationIndex);
            CorrectionUtils.CCFCorrection(PostDev.IDFCoefficient, PostDev.ARI, LocationIndex);
        }
    }

    private void DeserializeVer4_5(BinaryReader reader)
    {
        Type.Type = (OSDType)reader.ReadInt32();
        GraphShowPoint = reader.ReadBoolean();
        GraphShowValue = reader.ReadBoolean();
        // Progress is held in a local and assigned only after CatchmentArea, because that setter
        // forces InputChanged and would otherwise replace the saved state.
        var projectProgress = (ProjectStateEnum)reader.ReadInt32();
        State = reader.ReadString();
        Location = reader.ReadString();
        LatitudeDeg = reader.ReadDouble();
        LatitudeMin = reader.ReadDouble();
        LatitudeSec = reader.ReadDouble();
        LongitudeDeg = reader.ReadDouble();
        LongitudeMin = reader.ReadDouble();
        LongitudeSec = reader.ReadDouble();

        // The setter also overwrites the developments' areas, but PreDev and PostDev deserialize
        // their own areas afterwards.
        CatchmentArea = reader.ReadDouble();
        ProjectProgress = projectProgress;
        ProceedToOrificeDesign = reader.ReadBoolean();
        PreDev.Deserialize(reader);
        PostDev.Deserialize(reader);
        PondSizing.Deserialize(reader);
        PondDetailing.Deserialize(reader);
        PipeDesign.Deserialize(reader);
    }

    private void DeserializeVer3(BinaryReader reader)
    {
        DeserializeVer2(reader);
        ProceedToOrificeDesign = reader.ReadBoolean();
    }

    private void DeserializeVer2(BinaryReader reader)
    {
        PreDev.Deserialize(reader);
        PostDev.Deserialize(reader);
        PondSizing.Deserialize(reader);
        PondDetailing.Deserialize(reader);
        PipeDesign.Deserialize(reader);
    }
    #endregion

    public void CopyTo(BaseOSDProject_MSMA2 target)
    {
        this.CopyObject(target);
    }

    public void CopyFrom(BaseOSDProject_MSMA2 source)
    {
        source.CopyObject(this);
    }
}
