namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    /// <summary>
    /// Represents a road width entry that sits between two others, so it is both an inner and an
    /// outer neighbour, e.g. a carriageway.
    /// </summary>
    public interface MiddleEntry : InnerEntry, OuterEntry
    {
    }

    /// <summary>
    /// Represents a middle entry whose item can move past empty neighbours of the same kind.
    /// </summary>
    public interface IMovableEntry : MiddleEntry
    {
    }
}
