/*
 * A road offset item whose width defaults to 3.6 when none is given.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Shoulder : RoadOffsetItem
    {
        public Shoulder() : this(3.6) { }
        public Shoulder(double width) : base(width) { }
    }
}
