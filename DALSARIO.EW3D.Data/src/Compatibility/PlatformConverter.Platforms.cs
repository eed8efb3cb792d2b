using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public static partial class PlatformConverter
    {
        /// <summary>
        /// The platforms in the old format, in the same order, held by a collection that belongs
        /// to no project.
        /// </summary>
        public static Platforms Convert(IEnumerable<Entities.Platform> platforms)
        {
            return new Platforms(null) { List = platforms.Select(Convert).ToList() };
        }
    }
}
