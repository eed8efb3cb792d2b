namespace DALSARIO.MiTS.Common.Data.Entities;

/// <summary>
/// The other programs that an entity can be linked to.
/// </summary>
public enum OtherSoftwareType
{
    CAD,
    // The Civil 3D plug-in (008) keeps the drawing handle under all three names: one key.
    AutoCAD = CAD,
    Civil3D = CAD,
    EMiTS
}

/// <summary>
/// An entity that keeps, for each other program it was exchanged with, the handle of its copy there.
/// </summary>
public interface IExData
{
    IDictionary<OtherSoftwareType, long> XData { get; }
}
