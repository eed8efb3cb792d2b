using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters
{
    /// <summary>
    /// The rainfall location of one design manual: MSMA1Location or MSMA2Location, whichever
    /// Locations.Current points at.
    /// </summary>
    public interface ILocation : IMESSerializable
    {
    }
}
