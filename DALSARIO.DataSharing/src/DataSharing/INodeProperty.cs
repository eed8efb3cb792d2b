/*
 * Read-only ground level and mark of a network node.
 */
namespace DataSharing
{
    public interface INodeProperty
    {
        double GroundLevel { get; }
        string Mark { get; }

    }
}
