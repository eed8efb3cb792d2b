namespace DALSARIO.MiTS.Common.Data.Entities;

/// <summary>
/// How a BIM export went: all entities written, some left out, or none.
/// </summary>
public enum BIMExportedStatus
{
    Success,
    MixResult,
    FAILED,
}
