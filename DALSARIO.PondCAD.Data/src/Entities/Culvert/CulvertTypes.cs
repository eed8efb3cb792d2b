using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    /// <summary>The end that controls the culvert flow; Unkown until a check passes.</summary>
    public enum GoverningEnd
    {
        Unkown,
        Inlet,
        Outlet
    }

    /// <summary>The barrel shape an inlet type or loss coefficient applies to.</summary>
    public enum ApplicableCulvertType
    {
        Pipe,
        Box
    }

    /// <summary>Whether the culvert is sized from the catalogue or a chosen one is checked.</summary>
    public enum CalcSettings
    {
        Design,
        Checking
    }

    /// <summary>The rainfall data of one design manual edition that a culvert design uses.</summary>
    public interface IIDFInfo : IMESSerializable
    {
        ARIValues ARI { get; }
        string State { get; set; }
        string Location { get; set; }
        int LocationIndex { get; }
        object Coefficient { get; }
    }
}
