using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Result.Volume
{
    /// <summary>
    /// A volume result computed over the terrain model: the design surface against the base
    /// surface (DtmResult) or an as-built survey against the base surface (AsBuiltResult).
    /// </summary>
    public interface IDtmResult : IMESSerializable
    {
    }
}
