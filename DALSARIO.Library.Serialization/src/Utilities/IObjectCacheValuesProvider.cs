using System.Collections.Generic;

namespace DALSARIO.Library.Serialization.Utilities
{
    /// <summary>
    /// Gives the objects held by a cache.
    /// </summary>
    public interface IObjectCacheValuesProvider<TO>
    {
        IEnumerable<TO> Values { get; }
    }
}
