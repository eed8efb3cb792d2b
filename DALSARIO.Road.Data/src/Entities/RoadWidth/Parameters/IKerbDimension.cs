using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    /// <summary>
    /// Provides a container for the required dimensions of a kerb offset. These are useful bundled as parameters as they
    /// always go together.
    /// </summary>
    public interface IKerbDimension : IMESSerializable
    {
        /// <summary>
        /// The width of kerb to create, in metres.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// The height of kerb to create, in metres.
        /// </summary>
        double Height { get; }
    }
}
