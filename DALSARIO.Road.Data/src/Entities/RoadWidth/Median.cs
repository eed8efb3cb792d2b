/*
 * Road offset item for a median, 3.6 wide by default.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Median : RoadOffsetItem
    {
        public Median() : this(3.6)
        { }

        public Median(double width) : base(width)
        { }
    }
}
