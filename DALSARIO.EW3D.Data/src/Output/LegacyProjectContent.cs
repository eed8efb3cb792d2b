using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Output
{
    /// <summary>The analysis data that an older project's report carried.</summary>
    public struct EngineData
    {
    }

    /// <summary>The report part of an older project; ReportData is its EngineData, or null before analysis.</summary>
    public class Report
    {
        public object ReportData { get; set; }
    }

    /// <summary>The cut/fill volumes of an older project, one a zone.</summary>
    public class VolumeResults
    {
        public List<double> Volumes { get; } = new List<double>();

        public List<double> GetVolumeList() => new List<double>(Volumes);
    }
}

namespace DALSARIO.EW3D.Data
{
    public partial class Project
    {
        public Output.Report Report { get; } = new Output.Report();
        public Output.VolumeResults VolumeResults { get; } = new Output.VolumeResults();
    }
}

namespace DALSARIO.EW3D.Data.Parameters
{
    /// <summary>
    /// What the older-project converter carries over beside the parameters (ProjectConverter);
    /// none of it is serialized.
    /// </summary>
    public partial class EW3DParameters
    {
        public Data.Output.EngineData? EngineData { get; set; }
        public PlatformDesign PlatformDesign { get; } = new PlatformDesign();
    }

    public class PlatformDesign
    {
        public List<Entities.Platform> Platforms { get; set; } = new List<Entities.Platform>();
    }

    public partial class Input
    {
        public List<Entities.Boundary> Boundaries { get; set; } = new List<Entities.Boundary>();
        public List<CutSection> CutLines { get; set; } = new List<CutSection>();
        public CutFillInformation CutFillInformation { get; } = new CutFillInformation();
        public List<SurveyorPoint> SurveyorPoints { get; set; } = new List<SurveyorPoint>();
    }

    public class CutFillInformation
    {
        public List<double> CutFillVolumes { get; set; } = new List<double>();
    }
}
