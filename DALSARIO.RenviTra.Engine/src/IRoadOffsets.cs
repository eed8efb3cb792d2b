using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// The strips of one road, as a new strip checks itself against them before it is added
    /// (IRoadOffset.ValidatePreAdd); RoadOffsets is the collection that implements it.
    /// </summary>
    public interface IRoadOffsets : IEnumerable<IRoadOffset>
    {
    }
}
