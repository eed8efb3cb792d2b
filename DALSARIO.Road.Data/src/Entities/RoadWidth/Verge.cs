/*
 * A road offset item whose width defaults to 3.6 when none is given.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Verge : RoadOffsetItem
    {
        public Verge() : this(3.6) { }
        public Verge(double width) : base(width) { }
    }
}
