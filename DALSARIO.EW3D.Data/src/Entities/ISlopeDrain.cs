/*
 * Serializable entity that exposes a read-only total length along X.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public interface ISlopeDrain : IMESSerializable
    {
        double TotalXLength { get; }
    }
}
