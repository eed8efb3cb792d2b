/*
 * A road width item whose width defaults to 3.6 when no width is given.
 */
namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Carriageway : RoadOffsetItem
    {
        public Carriageway() : this(3.6)
        {
        }

        public Carriageway(double width) : base(width)
        {
        }
    }
}
