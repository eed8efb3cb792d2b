using System.Linq;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public partial class RoadOffsetsSide
    {
        /// <summary>
        /// The item next inside the given one (towards the median), or null for the innermost item
        /// or an item not on this side.
        /// </summary>
        public RoadOffsetItem ItemBefore(RoadOffsetItem item)
        {
            var items = this.ToList();
            var index = items.IndexOf(item);
            return index > 0 ? items[index - 1] : null;
        }

        /// <summary>
        /// The item next outside the given one, or null for the outermost item or an item not on
        /// this side.
        /// </summary>
        public RoadOffsetItem ItemAfter(RoadOffsetItem item)
        {
            var items = this.ToList();
            var index = items.IndexOf(item);
            return index >= 0 && index < items.Count - 1 ? items[index + 1] : null;
        }
    }
}
