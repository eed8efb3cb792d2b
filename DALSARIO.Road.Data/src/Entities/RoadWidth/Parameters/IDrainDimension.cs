using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    /// <summary>
    /// Represents a set of dimensions used in the calculation of a drain on the RHS of a road. This differs from the
    /// <see cref="IKerbDimension"/> parameter set because the drain is stored independently of the <see cref="IRoadOffsetEntry"/>
    /// definition. The separations of these definitions is a legacy of older road project definitions.
    /// </summary>
    public interface IDrainDimension : IMESSerializable
    {
        /// <summary>
        /// The width of drain to create, in metres.
        /// </summary>
        double Width { get; }
    }
}
